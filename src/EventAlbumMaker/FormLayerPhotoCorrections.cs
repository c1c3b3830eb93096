namespace EventAlbumMaker
{
     using System;
     using System.Windows.Forms; // for border style etc
     using System.ComponentModel;
     using EventAlbumMaker.Forms.FormMisc;
     using PelsaNex.Controls.Buttons;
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
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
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
                return null;
            }
            // Assigning replaces the hosted correction object; the previous one is not kept by
            // this setter.
            set
            {
            }
        }

        /// <summary>
        /// Creates histogram for selected item...
        /// </summary>
        /// <param name="bmp"></param>
        public void CreateHisto(PelsaNex.ImageProcessor.Bitmaps.DotNetBitmapWrapper bmp)
        {
        }

        /// <summary>
        /// Sets the title text of the tool window, so callers can name the layer being edited.
        /// </summary>
        public void SetCaption(string txt)
        {
        }

        /// <summary>
        /// Shortly after form is shown
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormLayerPhotoCorrections()
        {
        }

        #region Event Handlers
        /// <summary>
        /// Form-level key handling. It only sees keys when the form's key preview is on or the form
        /// itself has focus.
        /// </summary>
        private void LayerPhotoCorrectionsForm_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        #endregion
    }
}
