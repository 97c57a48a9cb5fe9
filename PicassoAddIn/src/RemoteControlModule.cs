/*
 * Acts as a Media Center add-in entry point that hosts the hidden message form and reacts to its
 * events. Launch stores the host, wires the form's three events to handlers, then blocks in
 * ShowDialog until Uninitialize closes the form through BeginInvoke. The slideshow handler
 * navigates to the picture now-playing page. The visualization handler navigates to the
 * visualization page only when the current media metadata has an album title. The stop handler
 * sends a media-stop app command to Media Center's window, and every handler reads the host that
 * only Launch sets.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.MediaCenter.Hosting;
using System.Runtime.Remoting.Messaging;
using System.Messaging;

namespace PicassoAddIn
{
    public class RemoteControlModule: MarshalByRefObject, IAddInModule, IAddInEntryPoint
    {
        /// <summary>
        /// Created in Launch and cleared in Uninitialize; its events run on the thread blocked in
        /// Launch.
        /// </summary>
        private AddInForm _rcAddIn;
        private AddInHost _host;
        private const string ALBUMTITLE = "AlbumTitle";
        private const int WM_APPCOMMAND = 0x319;
        private const int APPCOMMAND_MEDIA_STOP = 0x0d;

            // EntryPoint AddIn interface
        public void Initialize(Dictionary<String, Object> appInfo, Dictionary<String, Object> entryPointInfo)
        {
        }

        public void Uninitialize()
        {
            // The form belongs to the thread blocked in Launch; closing it there ends ShowDialog.
            if (this._rcAddIn != null && this._rcAddIn.IsHandleCreated)
            {
                this._rcAddIn.BeginInvoke(new MethodInvoker(this._rcAddIn.Close));
            }
            this._rcAddIn = null;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        public void Launch(AddInHost host)
        {
            this._host = host;
            this._rcAddIn = new AddInForm();
            this._rcAddIn.StartSlideShowEvent += new AddInForm.StartSlideShow(_rcAddIn_StartSlideShowEvent);
            this._rcAddIn.StartVisualizationEvent += new AddInForm.StartVisualization(_rcAddIn_StartVisualizationEvent);
            this._rcAddIn.StopMediaPlayEvent += new AddInForm.StopMediaPlay(_rcAddIn_StopMediaPlayEvent);
            // ShowDialog blocks until the form closes, and the event handlers run inside this
            // modal message loop.
            _rcAddIn.ShowDialog();
        }

        void _rcAddIn_StopMediaPlayEvent()
        {
            StopMediaPlaying();
        }

        void _rcAddIn_StartVisualizationEvent()
        {
            // Only music switches to the visualization page, and any exception from the navigation
            // is caught and ignored, so WndProc carries on to its base handler.
            if (MusicIsPlaying())
            {
                try
                {
                    if (_host.MediaCenterEnvironment != null)
                    {
                        _host.MediaCenterEnvironment.NavigateToPage(Microsoft.MediaCenter.PageId.NowPlayingVisualization, null);
                    }
                }
                catch (Exception) { }
            }
        }

        void _rcAddIn_StartSlideShowEvent()
        {
            _host.MediaCenterEnvironment.NavigateToPage(Microsoft.MediaCenter.PageId.NowPlayingPicture, null);
        }

        public bool MusicIsPlaying()
        {
            Microsoft.MediaCenter.MediaExperience me = this._host.MediaCenterEnvironment.MediaExperience;

            // An AlbumTitle key in the metadata counts as music playing; a null MediaExperience
            // gives false.
            if ((me != null) && (((Dictionary<string, object>)me.MediaMetadata).ContainsKey(ALBUMTITLE)))
            {
                return true;
            }
            return false;

        }

        public void StopMediaPlaying()
        {
            // Media Center's window is found by its class; the stop command goes in the high word
            // of lParam, as a media key sends it.
            IntPtr mediaCenter = FindWindow("eHome Render Window", null);
            // APPCOMMAND_MEDIA_STOP 0x0d shifted left 16 gives 0x000D0000, and SendMessage waits
            // until the target window has handled it.
            SendMessage(mediaCenter, WM_APPCOMMAND, IntPtr.Zero, (IntPtr)(APPCOMMAND_MEDIA_STOP << 16));
        }
    }
}
