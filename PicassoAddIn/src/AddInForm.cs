/*
 * Provides an invisible window that turns three custom window messages into parameterless events.
 * The constructor shrinks the form to one pixel, sets zero opacity and removes it from the
 * taskbar. WndProc maps each custom message to its own event and then hands every message, matched
 * or not, to the base handler.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PicassoAddIn
{
    public class AddInForm : Form
    {
        [DllImport("user32.dll")]
        public static extern bool InSendMessage();
        [DllImport("user32.dll")]
        public static extern bool ReplyMessage(int lResult);


	

        const int ERR_COMMAND_REMOVED_WITH_SPAD =  -2;

        const int ERR_NAVIGATION_FAILED      =  -3;
        private const int WM_USER = 0x400;
        /// <summary>
        /// WM_USER is 0x400, so these three messages are 0x401, 0x402 and 0x403, above the range
        /// the system reserves for its own messages.
        /// </summary>
        private const int WM_START_SLIDESHOW = WM_USER + 1;
        private const int WM_START_VISUALIZATION = WM_USER + 2;
        private const int WM_STOP_MEDIAPLAY = WM_USER + 3;
        public AddInForm()
        {
            this.Text = "Contoso RC";
            // Zero opacity, a 1x1 size and no taskbar entry keep the form out of sight while its
            // window handle can still receive messages.
            this.Opacity = 0;
            this.Width = 1;
            this.Height = 1;
            this.ShowInTaskbar = false;
            this.Visible = false;
        }

        public delegate void StartSlideShow();
        public event StartSlideShow StartSlideShowEvent;

        public delegate void StartVisualization();
        public event StartVisualization StartVisualizationEvent;

        public delegate void StopMediaPlay();
        public event StopMediaPlay StopMediaPlayEvent;


        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_START_SLIDESHOW:
                    this.StartSlideShowEvent();
                    break;
                case WM_START_VISUALIZATION:
                    this.StartVisualizationEvent();
                    break;
                case WM_STOP_MEDIAPLAY:
                    this.StopMediaPlayEvent();
                    break;
               }
            // The base handler runs for the three custom messages as well, so default processing
            // is never skipped.
            base.WndProc(ref m);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AddInForm
            // 
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddInForm";
            this.Opacity = 0;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
    }
}
