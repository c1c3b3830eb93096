/*
 * A progress dialog that writes each page of the album as a plain file into a destination folder
 * on a BackgroundWorker. When the form is shown, it starts the worker. The worker waits for the
 * album file, tries to take the shared GlobalConstants.SyncRoot, and walks the album with
 * SingleStrip. For each page it loads the image, saves it, and reports a thumbnail and file name.
 * A one-second timer turns the first button into Abort. Abort only sets iAbortWorker, which the
 * loop checks between pages. Closing is refused while the worker is busy. When the work ends, both
 * buttons are re-enabled.
 */
using PelsaNex.Utils.FormExtenders;

namespace EventAlbumMaker
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Threading;
    using System.Windows.Forms;

    using PelsaNex.ImageProcessor.Bitmaps;
    using PelsaNex.Lng;
    using PelsaNex.Utils;

    using PelsaNex.Controls.Containers;
    using PelsaNex.Controls.DataGridViews;

    /// <summary>
    /// Unlock form.
    /// </summary>
    public class FormUnlockProject : System.Windows.Forms.Form
    {
        #region Class Variables

        /// <summary>
        /// Link to the mainform::benchmain control, where the work is being done.
        /// </summary>
        protected CoreControl iCoreControlMain = null;

        /// <summary>
        /// BtnExportAbortClick decides the button's mode by comparing its text with this value, so
        /// LangInit must fill it before the timer renames the button.
        /// </summary>
        private string iUnlockBtnText = string.Empty;
        private string iAbortBtnText = string.Empty;
        /// <summary>
        /// Sent as the progress state when the worker starts with the abort flag already set.
        /// ProgressChanged only updates the title for such a state.
        /// </summary>
        protected string iFinishedText = "Finished";
        protected string iAbortedText = "Aborted";
        /// <summary>
        /// Used as the prefix of the window title in every progress update.
        /// </summary>
        protected string iUnlockingText = "Please wait for exit...";

        /// <summary>
        /// Where do I find image files that have to be processed?
        /// </summary>
        protected string iSourceDirectory = string.Empty; // Same as Environment.CurrentDirectory

        /// <summary>
        /// The thread that runs the unlocking process. Sets to true to abort.
        /// </summary>
        protected bool iAbortWorker = false;

        /// <summary>
        /// Where to put my event image files?
        /// </summary>
        protected string iDestinationDirectory = string.Empty;

        /// <summary>
        /// Jpg quality (0..100)
        /// </summary>
        protected int iSaveQuality = 95;

        protected bool iOverwriteExistingFiles = false;

        /// <summary>
        /// Evaluated for each new form. It is null when no installed encoder has the "image/jpeg"
        /// MIME type.
        /// </summary>
        protected ImageCodecInfo iDotNetJPGCodec = GetImageCodec("image/jpeg");

        #endregion Class Vars

        #region Constructor & GUI

        /// <summary>
        /// Default constructor for the unlock form.
        /// </summary>
        public FormUnlockProject()
        {
            this.InitializeComponent();
            // Called after InitializeComponent because Lng.AutoTranslate works on the controls it
            // creates.
            LangInit();

            // Add event handler
            var formExtender = new ManageFormClosing();
            // Only this constructor attaches the ManageFormClosing handler. The CoreControl
            // constructor does not.
            this.FormClosing += new FormClosingEventHandler(formExtender.OnControlBoxMenuExitClick);

            return;
        }

	    /// <summary>
	    /// <see cref="System.Windows.Forms.Form.OnShown"/>
	    /// </summary>
	    /// <param name="e"></param>
	    protected override void OnShown(EventArgs e)
	    {
		    base.OnShown(e);

            btnExportAbort.Focus();

		    // The worker starts only once the form is visible, so progress updates and the Invoke
		    // calls made from the worker have a window handle to use.
		    backgroundWorkerExporter.RunWorkerAsync();
	    }

	    #endregion

        /// <summary>
        /// Constructor with a link to the core control to work on.
        /// </summary>
        /// <param name="coreControl"></param>
        public FormUnlockProject(CoreControl coreControl)
        {
            this.InitializeComponent();
            LangInit();

            this.iCoreControlMain = coreControl;
            // The destination is taken from the last unlock path in GlobalConfiguration when the
            // form is created.
            this.iDestinationDirectory = GlobalConfiguration.UnlockProjectLastPath;
        }

        /// <summary>
        /// Sets the language dependent texts.
        /// </summary>
        private void LangInit()
        {
            Lng.AutoTranslate(this);
            iUnlockBtnText = Lng.GetLocalString(this, "UnlockButton", "Unlock");
            iAbortBtnText = Lng.GetLocalString(this, "AbortButton", CommonStringLiterals.ConstAbort);
            iUnlockingText = Lng.GetLocalString(this, "Unlocking", iUnlockingText);
        }

        /// <summary>
        /// A hook for derived forms: it runs when the button is not acting as Abort. The base class
        /// does nothing.
        /// </summary>
        protected virtual void ExportBtnVirtualClick()
        {
            return;
        }

        private void BtnExportAbortClick(object sender, EventArgs e)
        {
            // The comparison is a prefix match that ignores case. When the button reads Abort but
            // the worker is idle, the click falls through to ExportBtnVirtualClick.
            if (btnExportAbort.Text.StartsWith(iAbortBtnText, StringComparison.CurrentCultureIgnoreCase))
            {
                if (backgroundWorkerExporter.IsBusy)
                {
                    // The worker is not interrupted. It stops after the page it is working on,
                    // when the loop condition is checked again.
                    iAbortWorker = true;
                    return;
                }
            }

            ExportBtnVirtualClick();
        }

        private void TmrButtonToAbortTick(object sender, EventArgs e)
        {
            // The timer is enabled in InitializeComponent with a 1000 ms interval. Stopping it at
            // the first tick makes it fire once, about one second after the form is created.
            tmrButtonToAbort.Stop();
            btnExportAbort.Text = iAbortBtnText;
            btnExportAbort.Enabled = true;
            return;
        }

        /// <summary>
        /// The work done by the background worker.
        /// </summary>
        protected virtual void WorkerVirtualMethod()
        {
            // Formatting done on the worker thread from here on follows MakerGlobals.UsCulture.
            Thread.CurrentThread.CurrentCulture = MakerGlobals.UsCulture;

            if (!iAbortWorker)
            {
                if (iCoreControlMain != null)
                {
                    // The using block disposes the strip that SingleStrip returns when the block
                    // ends.
                    // The strip walks the album's pages; each is written out as a plain copy.
                    using (DGVAnim strip = this.iCoreControlMain.SingleStrip)
                    while (!iAbortWorker && strip.MoveNext())
                    {
                        // Each page gets its own state object because ReportProgress hands it to
                        // the UI thread asynchronously. A shared object could be overwritten by
                        // the next page before it is shown.
                        var state = new ProgressState();

                        // The output name is built from the page's source file and
                        // iDestinationDirectory. It also becomes the label text and the thumbnail
                        // source.
                        state.FileName = Exporter.ConstExportedFileName(strip.SourceFile, iDestinationDirectory);

                        try
                        {
                            using (BelrorelBitmap belrorelBmpTmp = ImageProcess.LoadPage(strip.SourceFile, iCoreControlMain, true))
                            {
                                // An Empty result ends the work early and skips EnsureLoaded.
                                // RunWorkerCompleted still runs afterwards.
                                if (belrorelBmpTmp == BelrorelBitmap.Empty)
                                    return;

                                belrorelBmpTmp.EnsureLoaded();
                                // The bitmap is disposed as the using block ends, right after the
                                // save. The thumbnail below reads the saved file again.
                                belrorelBmpTmp.SaveToFile(state.FileName);
                            }
                            // The progress carries the thumbnail of the written copy and its file
                            // name to the UI thread through ProgressState.
                            state.Thumbnail = new BelrorelThumbnail(state.FileName, ColorFormatHelper.MaxResizeQuality);
                            // Position is zero-based, and integer division truncates the result.
                            // For example, Position 2 of 8 gives 3 * 100 / 8 = 37.
                            backgroundWorkerExporter.ReportProgress((strip.Position + 1) * 100 / strip.Count, state);
                        }
                        catch (OutOfMemoryException exc)
                        {
                            // Invoke blocks the worker until the message box is closed, and then
                            // the loop moves on to the next page. The label still holds the last
                            // name that was reported, which need not be the page that failed.
                            this.Invoke(new MethodInvoker(delegate { MessageBox.Show(this, this.lblDynExportedFileName.Text + Environment.NewLine + exc.Message, "Out of memory with source nehez"); }));
                        }
                    }
                }
            }
            else
            {
                backgroundWorkerExporter.ReportProgress(100, iAbortedText);
            }

            return;
        }

        private void BackgroundWorkerExporterDoWork(object sender, DoWorkEventArgs e)
        {
            Thread workerThread = Thread.CurrentThread;
            // As a foreground thread, the worker keeps the process alive until it finishes, even
            // if other threads end.
            workerThread.IsBackground = false;

            // Suspend this thread until the file is opened:
            SafeFileAccess.WaitForFile(this.iCoreControlMain.FileName);

            bool locked = false;

            // Up to NrOfCPUs attempts, each waiting up to 2000 ms, with a 1000 ms sleep after each
            // failure. For example, with 4 attempts the worker can wait about 12 s in all. If
            // NrOfCPUs is zero or less, no attempt is made.
            for (int i = 0; i < GlobalConstants.NrOfCPUs; i++)
            {
                // Attempt to lock the queue:
                locked = Monitor.TryEnter(GlobalConstants.SyncRoot, 2000);
                if (locked == false)
                {
                    // Could not lock the queue:
                    Thread.Sleep(1000);
                }
                else
                    break;
            }
            if (locked == false)
            {
                // This changes the shared global for the rest of the program. The work still runs
                // without the lock.
                GlobalConstants.NrOfCPUs = 1;
            }

            try
            {
                WorkerVirtualMethod();
            }
            finally
            {
                // Monitor.Exit is called only when TryEnter succeeded, since exiting a monitor the
                // thread does not own throws.
                if (locked)
                    // The action is over. Leave or unlock the object anyway.
                    Monitor.Exit(GlobalConstants.SyncRoot);
            }

            return;
        }

        /// <summary>
        /// Runs on the UI thread after the work ends, whether it finished, failed or was aborted. It
        /// re-enables both buttons and fills the progress bar, unless the work failed: then the
        /// error is shown.
        /// </summary>
        private void BackgroundWorkerExporterRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread in every outcome. After this, Exit can be used and the form
            // can close.
            btnExportAbort.Enabled = true;
            btnExportAbort.Text = iAbortBtnText;
            btnExit.Enabled = true;

            // Abort is checked before the error, so an aborted run fills the bar even if an
            // exception also occurred. The flag is cleared so that a later run is not stopped at
            // once.
            if (iAbortWorker)
            {
                this.progressMain.Value = this.progressMain.Maximum;
                iAbortWorker = false;
            }
            else if (e.Error != null)
            {
                // When the work failed, the file name label is replaced by the error message and
                // the bar stays where it was.
                this.lblDynExportedFileName.Text = e.Error.Message;
            }
            else
            {
                if (progressMain.Value < progressMain.Maximum)
                {
                    progressMain.Value = progressMain.Maximum;
                }
            }

            backgroundWorkerExporter.Dispose();
            LoadingOperators.ForceGarbageCollect();
        }

        private void BackgroundWorkerExporterProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            double percent = e.ProgressPercentage;

            // The N format gives two decimals in US culture. For example, 37 with the default
            // prefix gives "Please wait for exit...... 37.00%".
            this.Text = string.Format("{0}... {1}%",
                this.iUnlockingText,
                string.Format(MakerGlobals.UsCulture, "{0:N}", percent));

            // Pumps pending window messages so the new title paints. Other UI events, such as
            // button clicks, can also run inside this call.
            Application.DoEvents();

            // Only per-page states carry a thumbnail and name. The abort string state changes just
            // the title.
            if (e.UserState is ProgressState)
            {
                var state = (ProgressState)e.UserState;
                if (state.Thumbnail != null && state.Thumbnail != BelrorelThumbnail.Empty)
                    pbExportedMiniature.BackgroundImage = state.Thumbnail;
                if (!string.IsNullOrEmpty(state.FileName))
                    this.lblDynExportedFileName.Text = state.FileName;
            }
        }

        private void BtnExitClick(object sender, EventArgs e)
        {
            if (iCoreControlMain != null)
            {
                // Before closing, ExplodeAlbum is turned off and the bench grid's work is rerun on
                // the core control.
                if (iCoreControlMain.SingleStrip != null)
                {
                    iCoreControlMain.SingleStrip.ExplodeAlbum = false;
                    iCoreControlMain.BenchDGVDoWork();
                }
            }
            this.Close();
        }

        /// <summary>
        /// Called automatically by the framework when the form is about to close.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnlockProjectFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // Keeps the dialog open until RunWorkerCompleted has run. The Exit button stays
            // disabled until then as well.
            if (backgroundWorkerExporter.IsBusy)
            {
                e.Cancel = true;
            }
        }

        protected static ImageCodecInfo GetImageCodec(string mimeType)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            // Compares MIME types as exact, case-sensitive strings and returns the first match.
            for (int i = 0; i < encoders.Length; ++i)
            {
                if (encoders[i].MimeType == mimeType)
                    return encoders[i];
            }
            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer tmrButtonToAbort;
        private System.Windows.Forms.ProgressBar progressMain;
        private System.Windows.Forms.PictureBox pbExportedMiniature;
        protected System.ComponentModel.BackgroundWorker backgroundWorkerExporter;
        protected System.Windows.Forms.Button btnExportAbort;
        protected System.Windows.Forms.Button btnExit;
        protected System.Windows.Forms.Label lblDynExportedFileName;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tmrButtonToAbort = new System.Windows.Forms.Timer(this.components);
            this.progressMain = new System.Windows.Forms.ProgressBar();
            this.pbExportedMiniature = new System.Windows.Forms.PictureBox();
            this.backgroundWorkerExporter = new System.ComponentModel.BackgroundWorker();
            this.btnExportAbort = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.lblDynExportedFileName = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbExportedMiniature)).BeginInit();
            this.SuspendLayout();
            //
            // tmrButtonToAbort
            //
            this.tmrButtonToAbort.Enabled = true;
            this.tmrButtonToAbort.Interval = 1000;
            this.tmrButtonToAbort.Tick += new System.EventHandler(this.TmrButtonToAbortTick);
            //
            // progressMain
            //
            this.progressMain.Location = new System.Drawing.Point(12, 138);
            this.progressMain.Name = "progressMain";
            this.progressMain.Size = new System.Drawing.Size(360, 20);
            this.progressMain.TabIndex = 0;
            //
            // pbExportedMiniature
            //
            this.pbExportedMiniature.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbExportedMiniature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbExportedMiniature.Location = new System.Drawing.Point(12, 12);
            this.pbExportedMiniature.Name = "pbExportedMiniature";
            this.pbExportedMiniature.Size = new System.Drawing.Size(120, 120);
            this.pbExportedMiniature.TabIndex = 1;
            this.pbExportedMiniature.TabStop = false;
            //
            // backgroundWorkerExporter
            //
            this.backgroundWorkerExporter.WorkerReportsProgress = true;
            this.backgroundWorkerExporter.WorkerSupportsCancellation = true;
            this.backgroundWorkerExporter.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorkerExporterDoWork);
            this.backgroundWorkerExporter.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorkerExporterProgressChanged);
            this.backgroundWorkerExporter.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorkerExporterRunWorkerCompleted);
            //
            // btnExportAbort
            //
            this.btnExportAbort.Enabled = false;
            this.btnExportAbort.Location = new System.Drawing.Point(216, 170);
            this.btnExportAbort.Name = "btnExportAbort";
            this.btnExportAbort.Size = new System.Drawing.Size(75, 23);
            this.btnExportAbort.TabIndex = 2;
            this.btnExportAbort.Text = "Unlock";
            this.btnExportAbort.UseVisualStyleBackColor = true;
            this.btnExportAbort.Click += new System.EventHandler(this.BtnExportAbortClick);
            //
            // btnExit
            //
            this.btnExit.Enabled = false;
            this.btnExit.Location = new System.Drawing.Point(297, 170);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.BtnExitClick);
            //
            // lblDynExportedFileName
            //
            this.lblDynExportedFileName.AutoEllipsis = true;
            this.lblDynExportedFileName.Location = new System.Drawing.Point(138, 12);
            this.lblDynExportedFileName.Name = "lblDynExportedFileName";
            this.lblDynExportedFileName.Size = new System.Drawing.Size(234, 120);
            this.lblDynExportedFileName.TabIndex = 4;
            //
            // FormUnlockProject
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 205);
            this.Controls.Add(this.lblDynExportedFileName);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnExportAbort);
            this.Controls.Add(this.pbExportedMiniature);
            this.Controls.Add(this.progressMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUnlockProject";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Unlock project";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UnlockProjectFormFormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pbExportedMiniature)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Carries one page's output name and thumbnail from the worker to ProgressChanged. The
        /// class does not implement IDisposable, so using cannot release it; Dispose must be called
        /// directly.
        /// </summary>
        protected class ProgressState
        {
            public string FileName = null;
            public BelrorelThumbnail Thumbnail = null;

	        /// <summary>
	        /// Dispose object.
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
        }
    }
}
