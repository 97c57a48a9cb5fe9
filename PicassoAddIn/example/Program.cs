using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using PicassoAddIn;

namespace PicassoExample
{
    /// <summary>
    /// Does the host's part for the add-in, as Media Center would, and the remote-control sender's:
    /// delivers the messages named on the command line to the window titled "Contoso RC".
    /// Usage: PicassoExample.exe [--album title] [slideshow|visualization|stop]...
    /// </summary>
    public static class Program
    {
        private const int WM_USER = 0x400;
        private static readonly string[] MESSAGES = { "slideshow", "visualization", "stop" };

        [STAThread]
        static void Main(string[] args)
        {
            List<string> messages = new List<string>(args);
            MediaExperience music = null;
            if (messages.Count > 1 && messages[0] == "--album")
            {
                // Music plays while the metadata holds an album title.
                Dictionary<string, object> metadata = new Dictionary<string, object>();
                metadata["AlbumTitle"] = messages[1];
                music = new MediaExperience(metadata);
                messages.RemoveRange(0, 2);
            }
            Run(music, messages.ToArray());
        }

        /// <summary>
        /// Loads the add-in with the given media playing, delivers the named messages to its
        /// window in order, then closes the window and unloads the add-in.
        /// </summary>
        public static void Run(MediaExperience playing, string[] messages)
        {
            RemoteControlModule module = new RemoteControlModule();
            module.Initialize(new Dictionary<string, object>(), new Dictionary<string, object>());
            // The timer fires inside Launch's message loop, once the window is shown.
            Timer sender = new Timer();
            sender.Tick += delegate
            {
                sender.Stop();
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Text == "Contoso RC")
                    {
                        // The sender's SendMessage, made here by calling the window procedure.
                        MethodInfo wndProc = typeof(Form).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                        foreach (string message in messages)
                        {
                            int msg = WM_USER + 1 + Array.IndexOf(MESSAGES, message);
                            wndProc.Invoke(form, new object[] { Message.Create(form.Handle, msg, IntPtr.Zero, IntPtr.Zero) });
                        }
                        form.Close();
                        break;
                    }
                }
            };
            sender.Start();
            module.Launch(new AddInHost(new MediaCenterEnvironment(playing)));
            module.Uninitialize();
        }
    }
}
