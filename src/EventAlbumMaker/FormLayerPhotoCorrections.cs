namespace EventAlbumMaker
{
     using System;
     using System.Windows.Forms; // for border style etc
     using System.ComponentModel;
     using PelsaNex.Controls.Containers;
     using PelsaNex.Controls.Forms;
     using PelsaNex.Controls.Imaging;
     using PelsaNex.ImageProcessor.Bitmaps;

    /// <summary>
    /// Tool form for layer photo corrections easily as possible
    /// </summary>
    public class FormLayerPhotoCorrections : FloatingToolForm
    {
        /// <summary>
        /// Designer component container, released with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Discards layer edit...
        /// </summary>
        public System.Windows.Forms.Button btnDiscardLayerEdit;

        /// <summary>
        /// Accepts layer edit...
        /// </summary>
        public System.Windows.Forms.Button btnAcceptLayerEdit;

        /// <summary>
        /// Main object
        /// </summary>
        private BelrorelLayerPhotoCorrection fBelrorelLayerPhotoCorrectionsMain;

        /// <summary>
        /// Disposes this form and all it's components
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fBelrorelLayerPhotoCorrectionsMain = new BelrorelLayerPhotoCorrection { Location = new System.Drawing.Point(4, 20) };
            this.btnAcceptLayerEdit = new System.Windows.Forms.Button { Text = "Accept", Size = new System.Drawing.Size(80, 24) };
            this.btnDiscardLayerEdit = new System.Windows.Forms.Button { Text = "Discard", Size = new System.Drawing.Size(80, 24) };
            this.btnAcceptLayerEdit.Location = new System.Drawing.Point(40, fBelrorelLayerPhotoCorrectionsMain.Bottom + 4);
            this.btnDiscardLayerEdit.Location = new System.Drawing.Point(130, fBelrorelLayerPhotoCorrectionsMain.Bottom + 4);
            this.KeyPreview = true;
            this.KeyPress += new KeyPressEventHandler(this.LayerPhotoCorrectionsForm_KeyPress);
            this.ClientSize = new System.Drawing.Size(fBelrorelLayerPhotoCorrectionsMain.Right + 4, btnAcceptLayerEdit.Bottom + 8);
            this.Controls.AddRange(new Control[] { fBelrorelLayerPhotoCorrectionsMain, btnAcceptLayerEdit, btnDiscardLayerEdit });
            this.Caption = "Photo corrections";
        }
        #endregion

        /// <summary>
        /// Main Layer photo corrections object
        /// </summary>
        public BelrorelLayerPhotoCorrection BelrorelLayerPhotoCorrectionsMain
        {
            // Callers should not assume a non-null value before one has been assigned.
            get
            {
                return fBelrorelLayerPhotoCorrectionsMain;
            }
            // Assigning replaces the hosted correction object; the previous one is not kept by
            // this setter.
            set
            {
                fBelrorelLayerPhotoCorrectionsMain = value;
            }
        }

        /// <summary>
        /// Creates histogram for selected item...
        /// </summary>
        /// <param name="bmp"></param>
        public void CreateHisto(PelsaNex.ImageProcessor.Bitmaps.DotNetBitmapWrapper bmp)
        {
            fBelrorelLayerPhotoCorrectionsMain.SetHistogram(bmp);
        }

        /// <summary>
        /// Sets the title text of the tool window, so callers can name the layer being edited.
        /// </summary>
        public void SetCaption(string txt)
        {
            this.Caption = txt;
        }

        /// <summary>
        /// Shortly after form is shown
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            fBelrorelLayerPhotoCorrectionsMain.Focus();
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormLayerPhotoCorrections()
        {
            InitializeComponent();
        }

        #region Event Handlers
        /// <summary>
        /// Form-level key handling. It only sees keys when the form's key preview is on or the form
        /// itself has focus.
        /// </summary>
        private void LayerPhotoCorrectionsForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter) btnAcceptLayerEdit.PerformClick();
            else if (e.KeyChar == (char)Keys.Escape) btnDiscardLayerEdit.PerformClick();
        }
        #endregion
    }
}
