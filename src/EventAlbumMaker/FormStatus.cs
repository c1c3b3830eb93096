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
            : this(false)
        {
        }

        /// <summary>
        /// Constructs the form
        /// </summary>
        public FormStatus(bool useProgress)
        {
            InitializeComponent();
            this.progressBarMain.Visible = useProgress;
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
                CreateParams cp = base.CreateParams;
                cp.Style = (cp.Style | WS_CLIPCHILDREN) & ~(WS_MINIMIZEBOX | WS_MAXIMIZEBOX | WS_SYSMENU);
                cp.ClassStyle |= CS_DBLCLKS;
                return cp;
            }
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawRectangle(System.Drawing.Pens.SteelBlue, 0, 0, this.Width - 1, this.Height - 1);
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            UpdateRegion();
        }

        /// <summary>
        /// Recomputes the window region; it must run again after a size change or the old outline
        /// remains.
        /// </summary>
        private void UpdateRegion()
        {
            this.Region = new System.Drawing.Region(new System.Drawing.Rectangle(0, 0, this.Width, this.Height));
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
                return label1.Text;
            }
            set
            {
                label1.Text = value;
                label1.Refresh();
            }
        }

        /// <summary>
        /// Expected range is 0 to 100, matching the progress bar's value range; values outside the
        /// bar's range make ProgressBar throw.
        /// </summary>
        public void ProcessProgress(int percent)
        {
            progressBarMain.Value = percent;
            progressBarMain.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new Label();
            this.progressBarMain = new ProgressBar();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Size = new System.Drawing.Size(296, 20);
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.Name = "label1";
            this.progressBarMain.Location = new System.Drawing.Point(12, 40);
            this.progressBarMain.Size = new System.Drawing.Size(296, 16);
            this.progressBarMain.Name = "progressBarMain";
            this.ClientSize = new System.Drawing.Size(320, 68);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBarMain);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Name = "FormStatus";
            this.ResumeLayout(false);
        }
	}
}
