/*
 * Exports the main form's current bitmap scaled to fit within a maximum width and height, reusing
 * the base export form's worker and file dialog. The two limit boxes accept only digits, and each
 * positive value typed goes straight into GlobalConfiguration, so the limits are kept there as the
 * user types rather than when the export runs. WorkerVirtualMethod reads the limits back from
 * GlobalConfiguration and builds the scaled copy with MaxDimension from mainForm.BelrorelBitmap
 * before calling the base worker. ExportBtnVirtualClick hands fFileDialog.FileName to
 * WorkerAndBitmap.
 */
using System;
using System.Windows.Forms;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Controls.Imaging;
using PelsaNex.Utils;
using EventAlbumMaker;
using PelsaNex.Controls.Containers;
using PelsaNex.Lng;

namespace EventAlbumMaker
{
    public class FormExportAsJPGThumbnail : FormExportAsJPG
    {
        /// <summary>
        /// Both limits are also the out targets of TryParse in the TextChanged handlers, so they
        /// can hold 0 after bad text; WorkerVirtualMethod reloads them from GlobalConfiguration
        /// before use.
        /// </summary>
        private Int32 iMaxWidth;
        private Int32 iMaxHeight;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblConstMaxHeight;
        private System.Windows.Forms.Label lblConstMaxWidth;
        private System.Windows.Forms.TextBox tbThumbnailMaxWidth;
        private System.Windows.Forms.TextBox tbThumbnailMaxHeight;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblConstMaxHeight = new System.Windows.Forms.Label();
            this.lblConstMaxWidth = new System.Windows.Forms.Label();
            this.tbThumbnailMaxWidth = new System.Windows.Forms.TextBox();
            this.tbThumbnailMaxHeight = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblConstMaxWidth
            // 
            this.lblConstMaxWidth.AutoSize = true;
            this.lblConstMaxWidth.Location = new System.Drawing.Point(72, 15);
            this.lblConstMaxWidth.Name = "lblConstMaxWidth";
            this.lblConstMaxWidth.Size = new System.Drawing.Size(60, 13);
            this.lblConstMaxWidth.TabIndex = 1;
            this.lblConstMaxWidth.Text = "Max width:";
            // 
            // tbThumbnailMaxWidth
            // 
            this.tbThumbnailMaxWidth.Location = new System.Drawing.Point(150, 12);
            this.tbThumbnailMaxWidth.Name = "tbThumbnailMaxWidth";
            this.tbThumbnailMaxWidth.Size = new System.Drawing.Size(60, 20);
            this.tbThumbnailMaxWidth.TabIndex = 2;
            this.tbThumbnailMaxWidth.TextChanged += new System.EventHandler(this.tbThumbnailMaxWidth_TextChanged);
            this.tbThumbnailMaxWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbThumbnailMaxWidth_KeyPress);
            // 
            // lblConstMaxHeight
            // 
            this.lblConstMaxHeight.AutoSize = true;
            this.lblConstMaxHeight.Location = new System.Drawing.Point(72, 41);
            this.lblConstMaxHeight.Name = "lblConstMaxHeight";
            this.lblConstMaxHeight.Size = new System.Drawing.Size(64, 13);
            this.lblConstMaxHeight.TabIndex = 3;
            this.lblConstMaxHeight.Text = "Max height:";
            // 
            // tbThumbnailMaxHeight
            // 
            this.tbThumbnailMaxHeight.Location = new System.Drawing.Point(150, 38);
            this.tbThumbnailMaxHeight.Name = "tbThumbnailMaxHeight";
            this.tbThumbnailMaxHeight.Size = new System.Drawing.Size(60, 20);
            this.tbThumbnailMaxHeight.TabIndex = 4;
            this.tbThumbnailMaxHeight.TextChanged += new System.EventHandler(this.tbThumbnailMaxHeight_TextChanged);
            this.tbThumbnailMaxHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbThumbnailMaxHeight_KeyPress);
            // 
            // btnExportAbort
            // 
            this.btnExportAbort.Click += new System.EventHandler(this.btnExportAbort_Click);
            // 
            // FormExportAsJPGThumbnail
            // 
            this.Controls.Add(this.tbThumbnailMaxHeight);
            this.Controls.Add(this.lblConstMaxHeight);
            this.Controls.Add(this.tbThumbnailMaxWidth);
            this.Controls.Add(this.lblConstMaxWidth);
            this.Controls.Add(this.pictureBox1);
            this.Name = "FormExportAsJPGThumbnail";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// The target file is chosen before the form opens, so the base form's folder row is hidden.
        /// </summary>
        private void LangInit()
        {
            this.Text = "Export as JPG thumbnail";
            Lng.AutoTranslate(this);
            lblConstLocation.Visible = tbExportDirectory.Visible = btnBrowse.Visible = false;
            // Setting Text fires the TextChanged handlers wired in InitializeComponent, which
            // store the same values back.
            tbThumbnailMaxWidth.Text = GlobalConfiguration.ExportAsJPGThumbnailWidth.ToString();
            tbThumbnailMaxHeight.Text = GlobalConfiguration.ExportAsJPGThumbnailHeight.ToString();
        }

        public FormExportAsJPGThumbnail()
        {
            InitializeComponent();
            LangInit();
        }

        public FormExportAsJPGThumbnail(CoreControl coreControl) : base(coreControl)
        {
            InitializeComponent();
            LangInit();
            // The window icon is taken from the module data of the coreControl passed in.
            this.Icon = coreControl.ModuleData.Icon;
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }
        /// <summary>
        /// The limits are the ones the text boxes keep in the settings.
        /// </summary>
        protected override void WorkerVirtualMethod()
        {
            iMaxWidth = GlobalConfiguration.ExportAsJPGThumbnailWidth;
            iMaxHeight = GlobalConfiguration.ExportAsJPGThumbnailHeight;
            
            belrorelBitmapToSave = new BelrorelBitmap();


            // MaxDimension returns a new bitmap that replaces the empty one created just above.
            // The base worker then saves belrorelBitmapToSave.
            belrorelBitmapToSave = belrorelBitmapToSave.MaxDimension(this.mainForm.BelrorelBitmap, iMaxWidth, iMaxHeight);
            base.WorkerVirtualMethod();
        }

        private void tbThumbnailMaxWidth_TextChanged(object sender, EventArgs e)
        {
            // TryParse yields 0 for empty, non-numeric or out-of-range text, and the > 0 check
            // also drops a typed 0, so the setting keeps its last positive value; typing 120
            // stores 120.
            if (Int32.TryParse(tbThumbnailMaxWidth.Text, out iMaxWidth) && iMaxWidth > 0)
                GlobalConfiguration.ExportAsJPGThumbnailWidth = iMaxWidth;
        }

        private void tbThumbnailMaxWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            string keyText = e.KeyChar.ToString();

            // Only Backspace, Enter and the digits 0-9 get through, and any other key is marked
            // handled and dropped. Text set by other means is still checked by TryParse in
            // TextChanged.
            if (keyText != "\b" && keyText != "\r" && !(keyText == "0" || keyText == "1" || keyText == "2" || keyText == "3" || keyText == "4" || keyText == "5" || keyText == "6" || keyText == "7" || keyText == "8" || keyText == "9"))
            {
                e.Handled = true;
                return;
            }
        }

        private void tbThumbnailMaxHeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            string keyText = e.KeyChar.ToString();

            if (keyText != "\b" && keyText != "\r" && !(keyText == "0" || keyText == "1" || keyText == "2" || keyText == "3" || keyText == "4" || keyText == "5" || keyText == "6" || keyText == "7" || keyText == "8" || keyText == "9"))
            {
                e.Handled = true;
                return;
            }
        }

        private void tbThumbnailMaxHeight_TextChanged(object sender, EventArgs e)
        {
            // Same parsing rule as the width box: only a positive whole number reaches
            // ExportAsJPGThumbnailHeight.
            if (Int32.TryParse(tbThumbnailMaxHeight.Text, out iMaxHeight) && iMaxHeight > 0)
                GlobalConfiguration.ExportAsJPGThumbnailHeight = iMaxHeight;
        }

        protected override void ExportBtnVirtualClick()
        {
            WorkerAndBitmap(fFileDialog.FileName);
        }

        private void btnExportAbort_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
