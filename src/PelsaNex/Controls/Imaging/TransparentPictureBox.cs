using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Drawing.Design;

namespace PelsaNex.Controls.Imaging
{
    #region BelrorelTransparentPb - new way with transparency using image matrix

    /// <summary>Transparent, colored PictureBox</summary>
    [ToolboxBitmapAttribute(typeof(TransparentPictureBoxResFinder), "PelsaNex.Controls.Resources.Bitmaps.TransparentPictureBoxIcon.bmp")]
    [Designer(typeof(TransparentPictureBoxDesigner))]
    public class TransparentPictureBox : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Necessary designer Component</summary>
        private System.ComponentModel.IContainer components;
        /// <summary>Keeps track whether control is under initialization</summary>
        private bool iIsBeingInitialized;

        /// <summary>Transparent pixel handling modes</summary>
        public enum SizeModes
        {
            /// <summary>Stretch image to fit into UserControl area</summary>
            Normal,
            /// <summary>Resize Usercontrol to Image size</summary>
            AutoSize,
            /// <summary>Center image in UserControl area</summary>
            Center
        }

        /// <summary>
        /// Defaults to Normal, which stretches the image to the full client area in OnPaint.
        /// </summary>
        private SizeModes fSizeMode = SizeModes.Normal;

        /// <summary>Image displayed by the control</summary>
        private Image fImage = null;

        /// <summary>Transparent pixel handling modes</summary>
        public enum TransparentColorModes
        {
            /// <summary>No transparency, all pixels are rendered</summary>
            Disabled,
            /// <summary>TransparentColor property is used to set transparent color</summary>
            Property,
            /// <summary>Top-left pixel on the Image provides the transparent color
            /// (pixel in the coordynates [0,0])</summary>
            TopLeftPixel
        }

        /// <summary>Holds transparency mode</summary>
        private TransparentColorModes fTransparentColorMode = TransparentColorModes.Disabled;

        /// <summary>Holds transparent color in case the TransparentColorModes are
        /// set to Property mode.</summary>
        private Color fTransparentColor = Color.Blue;

        /// <summary>Enables Image transparency (alpha-blending)</summary>
        private bool fTransparencyEnabled = false;

        /// <summary>Image transparency (alpha-blend) value when fTransparencyEnabled</summary>
        private byte fTransparencyValue = 0;

        #region Component Designer generated code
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

        /// <summary>Required method for Designer support - 
        /// do not modify the contents of this method 
        /// with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container(); // does nothing just avoids compiler warning
        }
        #endregion

        #region SUPPORT INITIALIZE IMPLEMENTATION
        /// <summary>MSDN:</summary>
        /// <remarks>This method is part of the ISupportInitialize class and is not intended to be used
        /// from your application code. Instead, you use it when a control is used on a form or by
        /// another component in conjunction with additional components that also support initialization.
        /// 
        /// The process of initialization typically consists of setting property values at design time
        /// based on a set of interrelated values.This method signals the object that initialization
        /// is starting.To complete the initialization, call the EndInit method.While this method
        /// and the EndInit method are commonly used to initialize controls, the technique can be
        /// used for any complex custom component.</remarks>
        public void BeginInit()
        {
            // While this flag is set UpdateRegion returns at once, so AutoSize resizing is
            // deferred until EndInit.
            this.iIsBeingInitialized = true;
        }

        /// <summary>MSDN:</summary>
        /// <remarks>This method is part of the ISupportInitialize class and is not intended to be used
        /// from your application code. Instead, you use it when a control is used on a form or by
        /// another component in conjunction with additional components that also support initialization.
        /// 
        /// The process of initialization typically consists of setting property values at design time
        /// based on a set of interrelated values.This method is called after the BeginInit method and signals
        /// the object that initialization is complete. Call this method to finish initializing a control using
        /// the BeginInit method. While the BeginInit and EndInit method pair are commonly used to initialize
        /// controls, this technique can be used for any complex custom component.</remarks>
        public void EndInit()
        {
            // Cleared before UpdateRegion runs, otherwise the AutoSize pass would still be
            // skipped.
            this.iIsBeingInitialized = false;
            this.UpdateRegion();
            // Invalidates the matching area on the parent rather than only this control, so the
            // parent redraws the pixels that show through the transparent background.
            this.InvalidateEx();
        }
        #endregion SUPPORT INITIALIZE IMPLEMENTATION

        /// <summary>Overloaded Costructor</summary>
        public TransparentPictureBox()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Set that the control support double-buffering
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // With AllPaintingInWmPaint and UserPaint all drawing happens in OnPaint, and
            // OnPaintBackground is left empty on purpose.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            // Set that the control background is for transparency
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Needs SupportsTransparentBackColor set just above; without that style the Control
            // throws when given a transparent BackColor.
            this.BackColor = Color.Transparent;
            // Begin and immediately end initialization to assure that all internal variables
            // are initialized properly.
            this.BeginInit();
            // Runs EndInit once with no Parent, so InvalidateEx returns early and only
            // UpdateRegion has an effect, which also does nothing while Image is null.
            this.EndInit();
        }//end Constructor

        /// <summary>Overrides CreatePrams to allow extended window styles
        /// such as 'Transparent'</summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Get a reference to the base CreateParams and add ExStyle that make Transparency on GDI possible
                CreateParams result = base.CreateParams;
                // WS_EX_TRANSPARENT asks Windows to paint siblings underneath first, so the areas
                // this control leaves unpainted show what lies behind it.
                result.ExStyle |= (int)WindowStylesExtEnum.WS_EX_TRANSPARENT;
                return result;
            }
        }

        /// <summary>Overrides base paint event handler and does the magic here</summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            // We must change default painting behaviour when the 
            // Transparency is not Disabled.
            ColorMatrix clrMatrix = null;
            ImageAttributes imgAttributes = null;
            // Either a colour key or alpha blending sends drawing through the ImageAttributes
            // path; the plain DrawImage calls are used only when both are off.
            bool transparencyNotDisabled = this.fTransparentColorMode != TransparentColorModes.Disabled
                || this.fTransparencyEnabled;
            if (transparencyNotDisabled == true)
            {
                //Create the ColorMatrux
                clrMatrix = new ColorMatrix(new float[][]{
                            new float[]{1, 0, 0, 0, 0},
                            new float[]{0, 1, 0, 0, 0},
                            new float[]{0, 0, 1, 0, 0},
                            new float[]{0, 0, 0, this.fTransparencyEnabled ? 1-((float)TransparencyValue/255  ) : 1, 0},
                            new float[]{0, 0, 0, 0, 1},
                            });
                // The matrix keeps RGB as is and, while TransparencyEnabled, scales alpha by
                // 1 - value/255; for example TransparencyValue 51 gives 1 - 0.2 = 0.8, so the image
                // is drawn at 80% opacity.
                imgAttributes = new ImageAttributes();
                imgAttributes.SetColorMatrix(
                    clrMatrix, ColorMatrixFlag.Default
                    , ColorAdjustType.Bitmap);
                // Do we make TopLeftPixel the transparent one?
                if (this.fTransparentColorMode == TransparentColorModes.TopLeftPixel)
                {
                    try
                    {
                        // The cast throws for an Image that is not a Bitmap, such as a metafile,
                        // and GetPixel throws on an empty bitmap; the catch below then draws
                        // without a colour key.
                        Color clrTransparent = ((Bitmap)this.Image).GetPixel(0, 0);
                        // Color must be changed due to non-existing Color.Gray value
                        if (clrTransparent == Color.Gray)
                            clrTransparent = Color.FromArgb(clrTransparent.A, clrTransparent.R + 1,
                                                            clrTransparent.G, clrTransparent.B);
                        // Low and high key are the same colour, so only pixels that match it
                        // exactly become transparent.
                        imgAttributes.SetColorKey(
                            clrTransparent, clrTransparent, ColorAdjustType.Bitmap);
                    }
                    catch (Exception) { }
                }
                else if (this.fTransparentColorMode == TransparentColorModes.Property)
                {
                    // TransparentColor Property mode, so make the whole bitmap transparent
                    // against the System.Drawing.Color in the fTransparentColor
                    imgAttributes.SetColorKey(
                        fTransparentColor, fTransparentColor, ColorAdjustType.Bitmap);
                }
            }
            // Placement is worked out on every paint, so a change of SizeMode or Size takes effect
            // on the next repaint.
            switch (SizeMode)
            {
                case TransparentPictureBox.SizeModes.AutoSize:
                    // Setting Width or Height inside OnPaint causes another resize and repaint;
                    // the values repeat Image's size, so the second pass changes nothing. The image
                    // is drawn at its own size.
                    if (Image != null)
                    {
                        this.Width = Image.Width;
                        this.Height = Image.Height;
                        if (transparencyNotDisabled == false)
                            pe.Graphics.DrawImage(Image, 0, 0, Image.Width, Image.Height);
                        else
                            pe.Graphics.DrawImage(Image, new Rectangle(0, 0, Image.Width, Image.Height),
                                                  0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, imgAttributes);
                    }
                    else
                    {
                        // Without an image the size is assigned to itself and stays the same.
                        this.Width = this.Width;
                        this.Height = this.Height;
                    };
                    break;
                // Integer halves centre the image; an image larger than the control gets negative
                // offsets and is clipped evenly on both sides, for example a 300 wide image in a
                // 200 wide control starts at x = -50.
                case TransparentPictureBox.SizeModes.Center:
                    if (Image == null)
                        break;
                    // The plain overload draws at the image's own pixel size with no attributes.
                    if (transparencyNotDisabled == false)
                        pe.Graphics.DrawImage(Image,
                                              Width / 2 - Image.Width / 2, Height / 2 - Image.Height / 2,
                                              Image.Width, Image.Height);
                    else
                        pe.Graphics.DrawImage(Image,
                                              new Rectangle(Width / 2 - Image.Width / 2,
                                                Height / 2 - Image.Height / 2, Image.Width, Image.Height),
                                              0,0,Image.Width,Image.Height,GraphicsUnit.Pixel, imgAttributes);
                    break;
                // Normal stretches the whole source image to the client size, so the aspect ratio
                // is not kept.
                case TransparentPictureBox.SizeModes.Normal:
                    if (Image == null)
                        break;
                    if (transparencyNotDisabled == false)
                        pe.Graphics.DrawImage(this.Image, 0, 0, this.Width, this.Height);
                    else
                        pe.Graphics.DrawImage(Image,
                                              new Rectangle(0, 0, this.Width, this.Height),
                                              0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, imgAttributes);
                    break;
            }
            if (imgAttributes != null)
                imgAttributes.Dispose();
        }//end onpaint


        /// <summary>Overrides base OnPaintBackground event handler, handles
        /// Transparency</summary>
        /// <param name="pevent">PaintEventArgs</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Make the background transparent, we handle coloring in the OnPaint
        }

        /// <summary>Enumerates possible size-modes of the image</summary>
        [Category("Behavior")]
        [DefaultValue(typeof(TransparentPictureBox.SizeModes), "Normal")]
        [Description("Controls how the TransparentPictureBox will handle image placement and control sizing.")]
        public SizeModes SizeMode
        {
            get { return this.fSizeMode; }
            set
            {
                this.fSizeMode = value;
                // Invalidate only repaints this control; the AutoSize size change happens on the
                // next OnPaint.
                this.Invalidate();
            }
        }

        /// <summary>Gets and sets the image, which is displayed in the
        /// picture image</summary>
        [Category("Appearance")]
        [Description("The image displayed in TransparentPicturebox.")]
        public Image Image
        {
            get { return this.fImage; }
            set
            {
                // UpdateRegion runs before Invalidate, so AutoSize resizing is done before the
                // repaint.
                this.fImage = value; this.UpdateRegion(); this.Invalidate();
            }
        }

        /// <summary>Gets and sets transparent mode which should be used</summary>
        [Description("If set to Disabled all pixels will be rendered. If set to Property, TransparentColor color " +
         "will not be rendered. TopLeftPixel takes pixel from 0,0 position and makes it transparent for whole bitmap.")]
        [DefaultValue(typeof(TransparentPictureBox.TransparentColorModes), "Disabled")]
        [Category("Transparency")]
        public TransparentColorModes TransparentColorMode
        {
            get { return this.fTransparentColorMode; }
            // Takes effect on the next paint; switching to TopLeftPixel samples the image again
            // each time it paints.
            set { this.fTransparentColorMode = value; this.Invalidate(); }
        }

        /// <summary>Gets and sets the transparent color. This color is used to
        /// decide which pixels should always be transparent.</summary>
        [Description("All pixels with TransparentColor will not be rendered. TransparentColorMode must be set to Property for this to take effect..")]
        [Category("Transparency")]
        public Color TransparentColor
        {
            get { return this.fTransparentColor; }
            // Used only when TransparentColorMode is Property; in TopLeftPixel mode the sampled
            // colour is used instead.
            set { this.fTransparentColor = value; this.Invalidate(); }
        }

        /// <summary>Updates Region + Image area of this UserControl. Also handles differences
        /// in SizeModes.</summary>
        private void UpdateRegion()
        {
            // Skipped during BeginInit/EndInit so that designer-set properties are all applied
            // before resizing.
            if (this.iIsBeingInitialized == true)
                return;
            // A null image leaves the current size unchanged in every mode.
            if (this.Image == null)
                return;
            switch (this.SizeMode)
            {
                case SizeModes.Normal:
                    break;
                case SizeModes.AutoSize:
                    // AutoSize is the only mode that changes the control size here; Normal and
                    // Center leave it as it is.
                    this.Width = this.fImage.Width;
                    this.Height = this.fImage.Height;
                    break;
                case SizeModes.Center:
                    break;
            }//end switch
        }

       /// <summary>Gets and sets whether alpha blending is enabled.</summary>
        [Category("Transparency")]
        [DefaultValue(false)]
        [Description("If set to true, enables semitransparency. TransparencyValue controls level of Image transparency.")]
        public bool TransparencyEnabled
        {
            get
            { return this.fTransparencyEnabled; }
            // Turning alpha blending on also switches drawing to the ImageAttributes path, even
            // when the colour mode is Disabled.
            set
            { this.fTransparencyEnabled = value; this.Invalidate(); }
        }

        /// <summary>Gets and sets level of transparency - this
        /// is applied only when fTransparencyEnabled>true</summary>
        [Category("Transparency")]
        [Editor(typeof(TransparentPictureBoxTransparencyEditor), typeof(UITypeEditor))]
        [DefaultValue((byte)0)]
        [Description("If TransparencyEnabled is set to true this value controls level of Image transparency. "
         + "255 is full transparent, 0 fully opaque.")]
        public byte TransparencyValue
        {
            get
            { return fTransparencyValue; }
            set
            {
                // 0 is fully opaque and 255 fully transparent; with TransparencyEnabled false the
                // matrix leaves alpha as it is, also when a colour key is in use.
                fTransparencyValue = value;
                this.Invalidate();
            }
        }

        /// <summary> MSDN:
        /// <remarks>
        ///  The Invalidate method invalidates the entire surface of the control 
        ///  and causes the control to be redrawn.
        /// 
        ///  Note: Not all paint operations cause the OnPaint method to be called. If you think a bug
        /// exists in painting, please see HOW TO: Isolate Paint Problems in Windows Forms.
        /// (http://support.microsoft.com/default.aspx?scid=kb;en-us;813816)
        /// 
        /// Conceptually, an invalidated region is the area of the user interface that is marked
        /// as needing to be repainted.
        /// 
        /// Windows maintains this invalidated region as well as an update region.The update
        /// region, the locations of the invalidated region that need to be repainted, is passed
        /// to the Control by calling the OnPaint method.
        /// 
        /// Note:  Windows Forms runs on Windows message passing. Operations such as moving a
        /// form cause the form to draw incorrectly because the Windows message queue is dispatching
        /// the move message before allowing the Paint message to be processed.Perform a series
        /// of steps - call the Update method and pump the Windows message queue to ensure
        /// that there are no outstanding messages. Pump the Windows message queue by calling
        /// the Form.Refresh method. (Note: If there is an invalidated region of the control or form,
        /// the region will be painted when the message queue is pumped.)
        ///
        /// <seealso cref="http://msdn.microsoft.com/en-us/library/system.windows.forms.control.invalidate(VS.71).aspx"/>
        /// </remarks>
        /// </summary>
        protected void InvalidateEx()
        {
            // With no parent there is no surface behind the control to repaint, so nothing is
            // invalidated.
            if (this.Parent == null)
                return;
            Rectangle rc = new Rectangle(this.Location, this.Size);
            // The rectangle is in parent coordinates (Location plus Size), and true also
            // invalidates the parent's children, this control included.
            this.Parent.Invalidate(rc, true);
        }

    }//end class

    #endregion
} // ...End of NS PelsaNex.Controls.Imaging
