namespace EventAlbumMaker
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Description of FormImportingFromSender.
    /// </summary>
    public class FormImportingFromSender : FormStatus
    {
        /// <summary>
        /// Phase of Sender to update the progress pos because sender is allowed to modify transfered and lab filenames
        /// </summary>
        private int iPhase;
        
        /// <summary>
        /// Timeout for waiting for the sender window
        /// </summary>
        private int iTimeout;
        
        /// <summary>
        /// Flag that reporting sender window Found
        /// </summary>
        private static bool iFound;
        
        /// <summary>
        /// Allowing to close the form because it results only after end of receive process
        /// </summary>
        private bool iAllowClose;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Polls for the sender window; together with iTimeout it ends the wait when the sender
		/// never appears.
		/// </summary>
		private Timer timerSenderChecker;

        /// <summary>
        /// Only constructor
        /// </summary>
        #region Constructors

        public FormImportingFromSender() : base(true)
        {
            InitializeComponent();
            iTimeout = 10;
        }

        #endregion
        
        /// <summary>
        /// In special time timer check if the sender window was found
        /// </summary>
        private void timerSenderChecker_Tick(object sender, EventArgs e)
        {
            iFound = false;
            FormExportingToPhotoshop.EnumThreadWindows(0, new FormExportingToPhotoshop.EnumDelegate(FindSenderWindow), 0);
            if (iFound)
                ProcessProgress(iPhase = (iPhase + 10) % 100);
            // Ends once the sender window, seen before, is gone, or when it never came in time.
            else if (iPhase > 0 || --iTimeout <= 0)
            {
                iAllowClose = true;
                this.Close();
            }
        }

        private static bool FindSenderWindow(IntPtr hwnd, int lParam)
        {
            StringBuilder title = new StringBuilder(256);
            FormExportingToPhotoshop.GetWindowText((uint)hwnd, title, title.Capacity);
            if (title.ToString().Contains(Path.GetFileNameWithoutExtension(GlobalConfiguration.SenderPath)))
                iFound = true;
            return true;
        }

        /// <summary>
        /// You cannot stop the receiving process by closing this form
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !iAllowClose;
            base.OnClosing(e);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerSenderChecker = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			this.timerSenderChecker.Enabled = true;
			this.timerSenderChecker.Interval = 1000;
			this.timerSenderChecker.Tick += new System.EventHandler(this.timerSenderChecker_Tick);
			this.Name = "FormImportingFromSender";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
