namespace EventAlbumMaker
{
    using System.Windows.Forms;

    /// <summary>
    /// Top most form for displaying status, super-fast!
    /// </summary>
    public class FormStatus : Form
    {
        /// <summary>
        /// Constructs the form
        /// </summary>
        public FormStatus()
        {
        }

        /// <summary>
        /// Constructs the form
        /// </summary>
        public FormStatus(bool useProgress)
        {
        }

        #region "App API's"

        /// <summary>
        /// Win32 window style bits. WS_CLIPCHILDREN stops the parent from painting over child
        /// controls, which lowers flicker when the status is redrawn.
        /// </summary>
        const int WS_CLIPCHILDREN = 0x02000000;
        /// <summary>
        /// Minimize, maximize and system menu bits, used to adjust the window frame of this status
        /// popup.
        /// </summary>
        const int WS_MINIMIZEBOX = 0x00020000;
        const int WS_MAXIMIZEBOX = 0x00010000;
        const int WS_SYSMENU = 0x00080000;
        /// <summary>
        /// Window class style that lets the window receive double-click messages.
        /// </summary>
        const int CS_DBLCLKS = 8;

        /// <summary>
        /// Modify base creation params...
        /// </summary>
        protected override CreateParams CreateParams
        {
            // Read by Windows Forms when the native window is created, so changes here only apply
            // to windows created afterwards.
            get
            {
                return null;
            }
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Recomputes the window region; it must run again after a size change or the old outline
        /// remains.
        /// </summary>
        private void UpdateRegion()
        {
        }

        private System.ComponentModel.IContainer components;
        private Label label1;
        private ProgressBar progressBarMain;

        /// <summary>
        /// Text shown in the status label.
        /// </summary>
        public string StatusText
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Expected range is 0 to 100, matching the progress bar's value range; values outside the
        /// bar's range make ProgressBar throw.
        /// </summary>
        public void ProcessProgress(int percent)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }

        private void InitializeComponent()
        {
        }
	}
}
