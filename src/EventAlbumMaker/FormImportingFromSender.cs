namespace EventAlbumMaker
{
    using System;
    using System.ComponentModel;
    using PelsaNex.ImageProcessor.FileHelpers;
    using PelsaNex.Tools;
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
		private Timer timerPhotoshopChecker;

        /// <summary>
        /// Only constructor
        /// </summary>
        #region Constructors

        public FormImportingFromSender()
        {
        }

        #endregion
        
        /// <summary>
        /// In special time timer check if the sender window was found
        /// </summary>
        private void timerPhotoshopChecker_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// You cannot stop the receiving process by closing this form
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
		}
		#endregion
	}
}
