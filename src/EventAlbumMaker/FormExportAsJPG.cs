namespace EventAlbumMaker
{
    using System;
    using EventAlbumMaker.Forms.FormMisc;
    using EventAlbumMaker.ImageProcessor.FileHelpers;
    using PelsaNex.Controls.Containers;
    using PelsaNex.Controls.Imaging;
    using PelsaNex.ImageProcessor.Bitmaps;
    using PelsaNex.ImageProcessor.FileHelpers;
    using PelsaNex.ImageProcessor.ImageHelpers;
    using PelsaNex.ImageProcessor;
    using System.Drawing.Imaging;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using PelsaNex;

    /// <summary>
    /// Form for exporting images as JPG files
    /// </summary>
    public class FormExportAsJPG : Form
    {
        /// <summary>
        /// Disposes this form and all it's components
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
        }
        
        #region Windows Form Designer generated code

        /// <summary>
        /// Container for designer-created components; it is released together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TrackBar trackbarQuality;
        /// <summary>
        /// Timer that decides when the export button may change into an abort button, so that a
        /// click made just before the export starts is not taken as an abort.
        /// </summary>
        private System.Windows.Forms.Timer tmrButtonToAbort;
        private System.Windows.Forms.PictureBox pbExportedMiniature;
        /// <summary>
        /// Does the export work off the interface thread. Progress and completion events come back
        /// on the thread that started it, so controls may only be touched in those handlers.
        /// </summary>
        protected System.ComponentModel.BackgroundWorker backgroundWorkerExporter;
        protected System.Windows.Forms.GroupBox gbImageOptions;
        protected System.Windows.Forms.CheckBox chkOverwriteExistingFiles;
        protected System.Windows.Forms.Button btnExportAbort;
        protected System.Windows.Forms.Button btnExit;
        /// <summary>
        /// The quality combo box, text box and track bar show one shared value;
        /// iSuspendEventGeneration lets one of them update the others without their change events
        /// firing back in a loop.
        /// </summary>
        protected System.Windows.Forms.ComboBox cmbQuality;
        protected System.Windows.Forms.TextBox tbQuality;
        protected System.Windows.Forms.Label lblConstQuality;
        protected System.Windows.Forms.Label lblConstLargeFile;
        protected System.Windows.Forms.Label lblConstSmallFile;
        protected System.Windows.Forms.Button btnBrowse;
        protected System.Windows.Forms.Label lblDynExportedFileName;
        protected System.Windows.Forms.Label lblConstLocation;
        /// <summary>
        /// Public so that the owner can preset the destination folder before the form is shown.
        /// </summary>
        public System.Windows.Forms.TextBox tbExportDirectory;
        public System.Windows.Forms.ProgressBar progressMain;
        protected PelsaNex.Controls.Containers.CoreControl iCoreControlMain;

        private void InitializeComponent()
        {
        }
        #endregion

        /// <summary>
        /// Button captions are kept so the same button can switch between export and abort without
        /// reloading its text.
        /// </summary>
        private string iExportBtnText;
        private string iAbortBtnText;
        protected string iFinishedText;
        protected string iAbortedText;
        protected string iExportingText;
        /// <summary>
        /// Set while a handler updates the linked quality controls, so their change handlers return
        /// early instead of bouncing values between each other.
        /// </summary>
        private bool iSuspendEventGeneration;

        /// <summary>
        /// Source directory for files
        /// </summary>
        protected string iSourceDirectory;

        /// <summary>
        /// Abort flag
        /// </summary>
        protected bool iAbortWorker;

        /// <summary>
        /// Destination directory for files
        /// </summary>
        protected string iDestinationDirectory;

        /// <summary>
        /// Quality 1 to 100 used to store quality...
        /// </summary>
        protected int iSaveQuality;

        /// <summary>
        /// Flag for determing if existing files wil be overwritten...
        /// </summary>
        protected bool iOverwriteExistingFiles;

        /// <summary>
        /// Our JPG codec
        /// </summary>
        protected ImageCodecInfo iDotNetJPGCodec;

        /// <summary>
        /// Per-item payload passed through the background worker's progress report. It carries the
        /// thumbnail to preview and the target file name, and its Dispose frees what the item used.
        /// </summary>
        protected class ProgressState
        {
            /// <summary>
            /// Function that disposes all data used by process
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// Not actual use of image but use of it's thumb
            /// </summary>
            public BelrorelThumbnail Thumbnail;

            /// <summary>
            /// Where export will be done
            /// </summary>
            public string FileName;
        }

        /// <summary>
        /// Loads the localised captions; it must run before the button texts above are read.
        /// </summary>
        private void LangInit()
        {
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormExportAsJPG()
        {
        }

        /// <summary>
        /// Shortly after form is shown
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
        }
        
        /// <summary>
        /// Construct a form having parent core control reference
        /// </summary>
        /// <param name="coreControl">Reference to core control</param>
        public FormExportAsJPG(CoreControl coreControl)
        {
        }

        #region Event Handlers

        /// <summary>
        /// Filters keystrokes in the quality box so that only input able to form a 1 to 100 quality
        /// value is accepted.
        /// </summary>
        private void tbQuality_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Preset qualities from the combo box feed the same shared value as the text box and track
        /// bar.
        /// </summary>
        private void cmbQuality_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void tbQuality_TextChanged(object sender, EventArgs e)
        {
        }

        private void trackbarQuality_ValueChanged(object sender, EventArgs e)
        {
        }

        private void btnExportDirectory_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Virtual so derived forms can replace what the export button starts while keeping the
        /// abort handling here.
        /// </summary>
        protected virtual void ExportBtnVirtualClick()
        {
        }

        private void btnExportAbort_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Check if we're allowed to turn export button into abort button...
        /// </summary>
        private void tmrButtonToAbort_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Override point for the actual export loop, run on the worker thread. Overrides should
        /// check iAbortWorker between items and must not touch controls directly.
        /// </summary>
        protected virtual void WorkerVirtualMethod()
        {
        }

        /// <summary>
        /// Handles all thumbnails export
        /// </summary>
        private void backgroundWorkerExporter_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the interface thread once the worker ends, whether it finished, failed or was
        /// aborted, so the buttons are restored here.
        /// </summary>
        private void backgroundWorkerExporter_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void backgroundWorkerExporter_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closing during an export has to deal with the running worker, which may still be writing
        /// files.
        /// </summary>
        private void ExportAsJPGForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        #endregion
        #region Functions

        /// <summary>
        /// Gets image codec for given mime type
        /// </summary>
        /// <param name="mimeType">mime quality string (image/jpeg expected)</param>
        /// <returns></returns>
        protected ImageCodecInfo GetImageCodec(string mimeType)
        {
            // Looks up the installed encoder whose MIME type matches, such as "image/jpeg". The
            // caller must handle null when no encoder matches.
            return null;
        }
    }
        #endregion Functions
}
