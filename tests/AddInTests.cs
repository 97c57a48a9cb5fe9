/*
 * Runs the example's Run in this process and reads what it writes on the console, where each page
 * the add-in asks for shows up as one "NavigateToPage: page" line. The last test instead starts
 * the built example under mono and searches its standard output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.MediaCenter;
using PicassoExample;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The add-in loaded and sent its messages by the example, which does Media Center's part; the
    /// stand-in Media Center writes each page it is asked for on the console.
    /// </summary>
    public class AddInTests
    {
        private static string Navigations(MediaExperience playing, params string[] messages)
        {
            // Console.Out is swapped for a StringWriter, so the result is everything Run writes,
            // or an empty string when no page is asked for.
            StringWriter console = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(console);
            try
            {
                Program.Run(playing, messages);
            }
            finally
            {
                // Restored in finally so that a throwing Run doesn't leave later tests writing
                // into this discarded writer.
                Console.SetOut(stdout);
            }
            return console.ToString();
        }

        [Fact]
        public void SlideshowShowsNowPlayingPicture()
        {
            Assert.Equal("NavigateToPage: NowPlayingPicture" + Environment.NewLine, Navigations(null, "slideshow"));
        }

        [Fact]
        public void VisualizationShowsOnlyWhileMusicPlays()
        {
            Dictionary<string, object> album = new Dictionary<string, object>();
            album["AlbumTitle"] = "Blue Train";
            Assert.Equal("NavigateToPage: NowPlayingVisualization" + Environment.NewLine, Navigations(new MediaExperience(album), "visualization"));
            // Metadata without an AlbumTitle counts as no music, so it gives the same empty result
            // as nothing playing.
            Assert.Equal("", Navigations(new MediaExperience(new Dictionary<string, object>()), "visualization"));
            Assert.Equal("", Navigations(null, "visualization"));
        }

        [Fact]
        public void StopSendsMediaStopToMediaCenterWindow()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "PicassoExample.exe stop");
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // ReadToEnd returns only once the example closes its output, and the expected text may
            // sit anywhere in it.
            using (Process example = Process.Start(start))
            {
                Assert.Contains("message 0x319, wParam 0x0, lParam 0xd0000", example.StandardOutput.ReadToEnd());
            }
        }
    }
}
