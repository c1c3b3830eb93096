namespace EventAlbumMaker
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using PelsaNex.Controls.Containers;
    using PelsaNex.ImageProcessor.Bitmaps;
    using PelsaNex.Utils;
    using System.Drawing.Imaging;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using PelsaNex;
    using PelsaNex.Lng;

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
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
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

        /// <summary>
        /// Set by the opener of a single-bitmap export: the main window, the chosen target file,
        /// and the bitmap the derived form's worker fills.
        /// </summary>
        public FormMain mainForm;
        public FileDialog fFileDialog;
        protected BelrorelBitmap belrorelBitmapToSave;
        protected string iTargetFileName;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.trackbarQuality = new System.Windows.Forms.TrackBar();
            this.tmrButtonToAbort = new System.Windows.Forms.Timer(this.components);
            this.pbExportedMiniature = new System.Windows.Forms.PictureBox();
            this.backgroundWorkerExporter = new System.ComponentModel.BackgroundWorker();
            this.gbImageOptions = new System.Windows.Forms.GroupBox();
            this.chkOverwriteExistingFiles = new System.Windows.Forms.CheckBox();
            this.btnExportAbort = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.cmbQuality = new System.Windows.Forms.ComboBox();
            this.tbQuality = new System.Windows.Forms.TextBox();
            this.lblConstQuality = new System.Windows.Forms.Label();
            this.lblConstLargeFile = new System.Windows.Forms.Label();
            this.lblConstSmallFile = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblDynExportedFileName = new System.Windows.Forms.Label();
            this.lblConstLocation = new System.Windows.Forms.Label();
            this.tbExportDirectory = new System.Windows.Forms.TextBox();
            this.progressMain = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.trackbarQuality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbExportedMiniature)).BeginInit();
            this.gbImageOptions.SuspendLayout();
            this.SuspendLayout();
            this.lblConstLocation.AutoSize = true;
            this.lblConstLocation.Name = "lblConstLocation";
            this.lblConstLocation.Location = new System.Drawing.Point(12, 12);
            this.lblConstLocation.Text = "Location:";
            this.tbExportDirectory.Location = new System.Drawing.Point(12, 30);
            this.tbExportDirectory.Size = new System.Drawing.Size(330, 20);
            this.btnBrowse.Location = new System.Drawing.Point(350, 28);
            this.btnBrowse.Size = new System.Drawing.Size(52, 23);
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnExportDirectory_Click);
            this.lblConstQuality.AutoSize = true;
            this.lblConstQuality.Name = "lblConstQuality";
            this.lblConstQuality.Location = new System.Drawing.Point(10, 24);
            this.lblConstQuality.Text = "Quality:";
            this.cmbQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbQuality.Items.AddRange(new object[] { "100", "95", "90", "80", "70", "50", "30" });
            this.cmbQuality.Location = new System.Drawing.Point(70, 20);
            this.cmbQuality.Size = new System.Drawing.Size(70, 21);
            this.cmbQuality.SelectedIndexChanged += new System.EventHandler(this.cmbQuality_SelectedIndexChanged);
            this.tbQuality.Location = new System.Drawing.Point(150, 20);
            this.tbQuality.MaxLength = 3;
            this.tbQuality.Size = new System.Drawing.Size(40, 20);
            this.tbQuality.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbQuality_KeyPress);
            this.tbQuality.TextChanged += new System.EventHandler(this.tbQuality_TextChanged);
            this.chkOverwriteExistingFiles.AutoSize = true;
            this.chkOverwriteExistingFiles.Name = "chkOverwriteExistingFiles";
            this.chkOverwriteExistingFiles.Location = new System.Drawing.Point(205, 22);
            this.chkOverwriteExistingFiles.Text = "Overwrite existing files";
            this.lblConstSmallFile.AutoSize = true;
            this.lblConstSmallFile.Name = "lblConstSmallFile";
            this.lblConstSmallFile.Location = new System.Drawing.Point(10, 58);
            this.lblConstSmallFile.Text = "Small file";
            this.trackbarQuality.Location = new System.Drawing.Point(70, 50);
            this.trackbarQuality.Maximum = 100;
            this.trackbarQuality.Minimum = 1;
            this.trackbarQuality.Size = new System.Drawing.Size(240, 45);
            this.trackbarQuality.TickFrequency = 10;
            this.trackbarQuality.Value = 90;
            this.trackbarQuality.ValueChanged += new System.EventHandler(this.trackbarQuality_ValueChanged);
            this.lblConstLargeFile.AutoSize = true;
            this.lblConstLargeFile.Name = "lblConstLargeFile";
            this.lblConstLargeFile.Location = new System.Drawing.Point(318, 58);
            this.lblConstLargeFile.Text = "Large file";
            this.gbImageOptions.Controls.Add(this.lblConstQuality);
            this.gbImageOptions.Controls.Add(this.cmbQuality);
            this.gbImageOptions.Controls.Add(this.tbQuality);
            this.gbImageOptions.Controls.Add(this.chkOverwriteExistingFiles);
            this.gbImageOptions.Controls.Add(this.lblConstSmallFile);
            this.gbImageOptions.Controls.Add(this.trackbarQuality);
            this.gbImageOptions.Controls.Add(this.lblConstLargeFile);
            this.gbImageOptions.Name = "gbImageOptions";
            this.gbImageOptions.Location = new System.Drawing.Point(12, 60);
            this.gbImageOptions.Size = new System.Drawing.Size(390, 100);
            this.gbImageOptions.Text = "Image options";
            this.pbExportedMiniature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbExportedMiniature.Location = new System.Drawing.Point(12, 170);
            this.pbExportedMiniature.Size = new System.Drawing.Size(64, 64);
            this.pbExportedMiniature.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.lblDynExportedFileName.AutoEllipsis = true;
            this.lblDynExportedFileName.Location = new System.Drawing.Point(84, 170);
            this.lblDynExportedFileName.Size = new System.Drawing.Size(318, 30);
            this.progressMain.Location = new System.Drawing.Point(84, 210);
            this.progressMain.Size = new System.Drawing.Size(318, 20);
            this.btnExportAbort.Location = new System.Drawing.Point(246, 245);
            this.btnExportAbort.Size = new System.Drawing.Size(75, 23);
            this.btnExportAbort.Click += new System.EventHandler(this.btnExportAbort_Click);
            this.btnExit.Name = "btnExit";
            this.btnExit.Location = new System.Drawing.Point(327, 245);
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            this.tmrButtonToAbort.Interval = 1000;
            this.tmrButtonToAbort.Tick += new System.EventHandler(this.tmrButtonToAbort_Tick);
            this.backgroundWorkerExporter.WorkerReportsProgress = true;
            this.backgroundWorkerExporter.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerExporter_DoWork);
            this.backgroundWorkerExporter.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerExporter_ProgressChanged);
            this.backgroundWorkerExporter.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerExporter_RunWorkerCompleted);
            this.ClientSize = new System.Drawing.Size(414, 280);
            this.Controls.Add(this.lblConstLocation);
            this.Controls.Add(this.tbExportDirectory);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.gbImageOptions);
            this.Controls.Add(this.pbExportedMiniature);
            this.Controls.Add(this.lblDynExportedFileName);
            this.Controls.Add(this.progressMain);
            this.Controls.Add(this.btnExportAbort);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Name = "FormExportAsJPG";
            this.Text = "Export as JPG";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportAsJPGForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.trackbarQuality)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbExportedMiniature)).EndInit();
            this.gbImageOptions.ResumeLayout(false);
            this.gbImageOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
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
                this.FileName = null;
                if (Thumbnail != null)
                {
                    this.Thumbnail.Dispose();
                    this.Thumbnail = null;
                }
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
            Lng.AutoTranslate(this);
            iExportBtnText = Lng.GetString(Name, "ExportButton", "Export");
            iAbortBtnText = Lng.GetString(Name, "AbortButton", CommonStringLiterals.ConstAbort);
            iFinishedText = Lng.GetString(Name, "Finished", "Finished");
            iAbortedText = Lng.GetString(Name, "Aborted", "Aborted");
            iExportingText = Lng.GetString(Name, "Exporting", "Exporting");
            btnExportAbort.Text = iExportBtnText;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormExportAsJPG()
        {
            InitializeComponent();
            LangInit();
            iDotNetJPGCodec = GetImageCodec("image/jpeg");
        }

        /// <summary>
        /// Shortly after form is shown
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            tbQuality.Text = GlobalConfiguration.ExportAsJPGLastQuality.ToString();
            chkOverwriteExistingFiles.Checked = GlobalConfiguration.ExportAsJPGLastOverwrite;
        }
        
        /// <summary>
        /// Construct a form having parent core control reference
        /// </summary>
        /// <param name="coreControl">Reference to core control</param>
        public FormExportAsJPG(CoreControl coreControl) : this()
        {
            iCoreControlMain = coreControl;
        }

        #region Event Handlers

        /// <summary>
        /// Filters keystrokes in the quality box so that only input able to form a 1 to 100 quality
        /// value is accepted.
        /// </summary>
        private void tbQuality_KeyPress(object sender, KeyPressEventArgs e)
        {
            int quality;
            string text = tbQuality.Text.Remove(tbQuality.SelectionStart, tbQuality.SelectionLength).Insert(tbQuality.SelectionStart, e.KeyChar.ToString());
            if (!char.IsControl(e.KeyChar))
                e.Handled = !char.IsDigit(e.KeyChar) || !int.TryParse(text, out quality) || quality < 1 || quality > 100;
        }

        /// <summary>
        /// Preset qualities from the combo box feed the same shared value as the text box and track
        /// bar.
        /// </summary>
        private void cmbQuality_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbQuality.SelectedIndex >= 0)
                SetQuality(int.Parse(cmbQuality.Text), cmbQuality);
        }

        private void tbQuality_TextChanged(object sender, EventArgs e)
        {
            int quality;
            if (int.TryParse(tbQuality.Text, out quality) && quality >= 1 && quality <= 100)
                SetQuality(quality, tbQuality);
        }

        private void trackbarQuality_ValueChanged(object sender, EventArgs e)
        {
            SetQuality(trackbarQuality.Value, trackbarQuality);
        }

        private void SetQuality(int quality, Control source)
        {
            if (iSuspendEventGeneration)
                return;
            iSuspendEventGeneration = true;
            iSaveQuality = quality;
            if (source != tbQuality) tbQuality.Text = quality.ToString();
            if (source != trackbarQuality) trackbarQuality.Value = quality;
            if (source != cmbQuality) cmbQuality.SelectedIndex = cmbQuality.Items.IndexOf(quality.ToString());
            iSuspendEventGeneration = false;
        }

        private void btnExportDirectory_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = tbExportDirectory.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    tbExportDirectory.Text = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// Virtual so derived forms can replace what the export button starts while keeping the
        /// abort handling here.
        /// </summary>
        protected virtual void ExportBtnVirtualClick()
        {
            int quality;
            if (!int.TryParse(tbQuality.Text, out quality) || quality < 1 || quality > 100)
            {
                MessageBox.Show(this, lblConstQuality.Text + " 1 - 100", this.Text);
                return;
            }
            if (!Directory.Exists(tbExportDirectory.Text))
            {
                MessageBox.Show(this, lblConstLocation.Text + " " + tbExportDirectory.Text, this.Text);
                return;
            }
            iSaveQuality = quality;
            iDestinationDirectory = tbExportDirectory.Text;
            iOverwriteExistingFiles = chkOverwriteExistingFiles.Checked;
            GlobalConfiguration.ExportAsJPGLastPath = iDestinationDirectory;
            GlobalConfiguration.ExportAsJPGLastQuality = quality;
            GlobalConfiguration.ExportAsJPGLastOverwrite = iOverwriteExistingFiles;
            iAbortWorker = false;
            btnExportAbort.Enabled = btnExit.Enabled = false;
            progressMain.Value = 0;
            tmrButtonToAbort.Start();
            backgroundWorkerExporter.RunWorkerAsync();
        }

        private void btnExportAbort_Click(object sender, EventArgs e)
        {
            if (backgroundWorkerExporter.IsBusy)
                iAbortWorker = true;
            else
                ExportBtnVirtualClick();
        }

        /// <summary>
        /// Check if we're allowed to turn export button into abort button...
        /// </summary>
        private void tmrButtonToAbort_Tick(object sender, EventArgs e)
        {
            tmrButtonToAbort.Stop();
            if (backgroundWorkerExporter.IsBusy)
            {
                btnExportAbort.Text = iAbortBtnText;
                btnExportAbort.Enabled = true;
            }
        }

        /// <summary>
        /// Override point for the actual export loop, run on the worker thread. Overrides should
        /// check iAbortWorker between items and must not touch controls directly.
        /// </summary>
        protected virtual void WorkerVirtualMethod()
        {
            if (belrorelBitmapToSave != null)
                SaveJpg(belrorelBitmapToSave, iTargetFileName);
            else
                ExportPages(iCoreControlMain.PageFiles);
        }

        /// <summary>
        /// Writes each page as a JPG named after it into the destination directory, reporting a
        /// miniature of each written file.
        /// </summary>
        protected void ExportPages(IList<string> pages)
        {
            for (int i = 0; i < pages.Count && !iAbortWorker; i++)
            {
                var state = new ProgressState();
                state.FileName = Path.ChangeExtension(Exporter.ConstExportedFileName(pages[i], iDestinationDirectory), ".jpg");
                if (iOverwriteExistingFiles || !File.Exists(state.FileName))
                {
                    using (BelrorelBitmap bmp = ImageProcess.LoadPage(pages[i], iCoreControlMain, true))
                        SaveJpg(bmp, state.FileName);
                    state.Thumbnail = new BelrorelThumbnail();
                    state.Thumbnail.LoadFromFile(state.FileName, pbExportedMiniature.Width, pbExportedMiniature.Height);
                }
                backgroundWorkerExporter.ReportProgress((i + 1) * 100 / pages.Count, state);
            }
        }

        /// <summary>
        /// Writes the flattened bitmap as a JPG of the chosen quality.
        /// </summary>
        protected void SaveJpg(BelrorelBitmap bmp, string fileName)
        {
            using (EncoderParameters encoderParams = new EncoderParameters(1))
            {
                encoderParams.Param[0] = new EncoderParameter(Encoder.Quality, (long)iSaveQuality);
                bmp.AsDotNetBitmapWrapper().Save(fileName, iDotNetJPGCodec, encoderParams);
            }
        }

        /// <summary>
        /// Writes belrorelBitmapToSave, made by WorkerVirtualMethod, into the given file at once.
        /// </summary>
        protected void WorkerAndBitmap(string fileName)
        {
            iTargetFileName = fileName;
            WorkerVirtualMethod();
            lblDynExportedFileName.Text = iFinishedText + " " + fileName;
        }

        /// <summary>
        /// Handles all thumbnails export
        /// </summary>
        private void backgroundWorkerExporter_DoWork(object sender, DoWorkEventArgs e)
        {
            WorkerVirtualMethod();
        }

        /// <summary>
        /// Runs on the interface thread once the worker ends, whether it finished, failed or was
        /// aborted, so the buttons are restored here.
        /// </summary>
        private void backgroundWorkerExporter_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            tmrButtonToAbort.Stop();
            btnExportAbort.Text = iExportBtnText;
            btnExportAbort.Enabled = btnExit.Enabled = true;
            lblDynExportedFileName.Text = e.Error != null ? e.Error.Message : (iAbortWorker ? iAbortedText : iFinishedText);
            if (e.Error == null && !iAbortWorker)
                progressMain.Value = progressMain.Maximum;
            iAbortWorker = false;
        }

        private void backgroundWorkerExporter_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressMain.Value = Math.Min(e.ProgressPercentage, progressMain.Maximum);
            var state = e.UserState as ProgressState;
            if (state == null)
                return;
            lblDynExportedFileName.Text = iExportingText + " " + state.FileName;
            if (state.Thumbnail != null)
            {
                System.Drawing.Image old = pbExportedMiniature.Image;
                pbExportedMiniature.Image = new System.Drawing.Bitmap(state.Thumbnail.AsDotNetBitmapWrapper().WrappedDotNetBitmap);
                if (old != null) old.Dispose();
            }
            state.Dispose();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closing during an export has to deal with the running worker, which may still be writing
        /// files.
        /// </summary>
        private void ExportAsJPGForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (backgroundWorkerExporter.IsBusy)
            {
                iAbortWorker = true;
                e.Cancel = true;
            }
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
            foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders())
                if (encoder.MimeType == mimeType)
                    return encoder;
            return null;
        }
    }
        #endregion Functions
}
