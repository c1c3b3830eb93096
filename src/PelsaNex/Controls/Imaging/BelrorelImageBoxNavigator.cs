using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Globalization;
using PelsaNex.Classes.Util;

namespace PelsaNex.Controls.Imaging
{

    /// <summary>
    /// Navigator with preview panner, zoom track bar and zoom buttons for the BelrorelImageBox.
    /// </summary>
    [ToolboxItem(false)]
    public class BelrorelImageBoxNavigator : System.Windows.Forms.UserControl
    {
        /// <summary>Required designer variable</summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Preview box; its size is changed in SetPreviewImage to match the aspect ratio of the
        /// full image.
        /// </summary>
        private System.Windows.Forms.PictureBox pbPreview;
        private System.Windows.Forms.TrackBar trackbarZoom;
        private System.Windows.Forms.Button btnFitToScreen;
        private System.Windows.Forms.Button btnOriginalSize;
        private System.Windows.Forms.Button btn50Percent;
        private System.Windows.Forms.Button btn400Percent;
        private System.Windows.Forms.Button btn200Percent;
        private System.Windows.Forms.Label lblDynZoom;

        /// <summary>
        /// Must be assigned through AssignBelrorelImageBox before any zoom or hover handler runs;
        /// those handlers dereference it without a check (panning waits for it).
        /// </summary>
        private BelrorelImageBox iImageBox = null;

        #region NAVIGATOR-PANNER WORKING MEMBERS
        /// <summary>Indicates that Left mouse button is pressed toupon the Panner control
        /// (there is highlighted the video mode area)</summary>
        bool iPanning = false;
        /// <summary>
        /// Preview and original sizes stored by UpdateState, used by the mouse handlers to convert
        /// preview pixels to image pixels.
        /// </summary>
        int iPreviewImageWidth;
        int iPreviewImageHeight;
        int iOriginalImageWidth;
        int iOriginalImageHeight;
        /// <summary>
        /// Viewport outline in preview coordinates, drawn in light grey by pbPreview_Paint.
        /// </summary>
        Rectangle iPreviewRect = new Rectangle();
        #endregion IMAGE NAVIGATOR WORKING MEMBERS

        #region PROPERTIES
        /// <summary>Gets width of the preview-box</summary>
        public int PreviewBoxWidth { get { return this.pbPreview.Width; } }

        /// <summary>Gets height of the preview-box</summary>
        public int PreviewBoxHeight { get { return this.pbPreview.Height; } }

        /// <summary>Hold value of Enabled property</summary>
        private bool fEnabled = false;
        /// <summary>Gets and sets whether control is enabled</summary>
        public new bool Enabled
        {
            // Hides Control.Enabled; only the flag is stored, and child controls stay enabled
            // whatever value it holds.
            get { return this.fEnabled; }
            set { this.fEnabled = value; }
        }
        #endregion PROPERTIES

        /// <summary>Suspends handling of the zoom track bar ValueChanged event</summary>
        private bool iSuspendTrackBarZoomEvent = false;

        #region Component Designer generated code
        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Required method for Designer support - do not modify
        /// the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this.pbPreview = new System.Windows.Forms.PictureBox();
            this.trackbarZoom = new System.Windows.Forms.TrackBar();
            this.btnFitToScreen = new System.Windows.Forms.Button();
            this.btnOriginalSize = new System.Windows.Forms.Button();
            this.btn50Percent = new System.Windows.Forms.Button();
            this.btn200Percent = new System.Windows.Forms.Button();
            this.btn400Percent = new System.Windows.Forms.Button();
            this.lblDynZoom = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackbarZoom)).BeginInit();
            this.SuspendLayout();
            // 
            // pbPreview
            // 
            this.pbPreview.Location = new System.Drawing.Point(4, 4);
            this.pbPreview.Name = "pbPreview";
            this.pbPreview.Size = new System.Drawing.Size(160, 120);
            this.pbPreview.TabIndex = 0;
            this.pbPreview.TabStop = false;
            this.pbPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pbPreview_Paint);
            this.pbPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbPreview_MouseDown);
            this.pbPreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbPreview_MouseMove);
            this.pbPreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbPreview_MouseUp);
            this.pbPreview.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            // 
            // lblDynZoom
            // 
            this.lblDynZoom.AutoSize = true;
            this.lblDynZoom.Location = new System.Drawing.Point(4, 132);
            this.lblDynZoom.Name = "lblDynZoom";
            this.lblDynZoom.Size = new System.Drawing.Size(34, 13);
            this.lblDynZoom.TabIndex = 1;
            this.lblDynZoom.Text = "Zoom";
            this.lblDynZoom.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            // 
            // trackbarZoom
            // 
            this.trackbarZoom.Location = new System.Drawing.Point(40, 128);
            this.trackbarZoom.Maximum = 400;
            this.trackbarZoom.Minimum = 10;
            this.trackbarZoom.Name = "trackbarZoom";
            this.trackbarZoom.Size = new System.Drawing.Size(124, 45);
            this.trackbarZoom.TabIndex = 2;
            this.trackbarZoom.TickFrequency = 10;
            this.trackbarZoom.Value = 100;
            this.trackbarZoom.ValueChanged += new System.EventHandler(this.trackbarZoom_ValueChanged);
            this.trackbarZoom.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            // 
            // btnFitToScreen
            // 
            this.btnFitToScreen.Location = new System.Drawing.Point(4, 176);
            this.btnFitToScreen.Name = "btnFitToScreen";
            this.btnFitToScreen.Size = new System.Drawing.Size(52, 23);
            this.btnFitToScreen.TabIndex = 3;
            this.btnFitToScreen.Text = "Fit";
            this.btnFitToScreen.Click += new System.EventHandler(this.btnFitToScreen_Click);
            this.btnFitToScreen.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            // 
            // btnOriginalSize
            // 
            this.btnOriginalSize.Location = new System.Drawing.Point(60, 176);
            this.btnOriginalSize.Name = "btnOriginalSize";
            this.btnOriginalSize.Size = new System.Drawing.Size(52, 23);
            this.btnOriginalSize.TabIndex = 4;
            this.btnOriginalSize.Text = "1:1";
            this.btnOriginalSize.Click += new System.EventHandler(this.btnOriginalSize_Click);
            this.btnOriginalSize.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            // 
            // btn50Percent
            // 
            this.btn50Percent.Location = new System.Drawing.Point(4, 204);
            this.btn50Percent.Name = "btn50Percent";
            this.btn50Percent.Size = new System.Drawing.Size(52, 23);
            this.btn50Percent.TabIndex = 5;
            this.btn50Percent.Text = "50%";
            this.btn50Percent.Click += new System.EventHandler(this.btn50Percent_Click);
            this.btn50Percent.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            // 
            // btn200Percent
            // 
            this.btn200Percent.Location = new System.Drawing.Point(60, 204);
            this.btn200Percent.Name = "btn200Percent";
            this.btn200Percent.Size = new System.Drawing.Size(52, 23);
            this.btn200Percent.TabIndex = 6;
            this.btn200Percent.Text = "200%";
            this.btn200Percent.Click += new System.EventHandler(this.btn200Percent_Click);
            this.btn200Percent.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            // 
            // btn400Percent
            // 
            this.btn400Percent.Location = new System.Drawing.Point(116, 204);
            this.btn400Percent.Name = "btn400Percent";
            this.btn400Percent.Size = new System.Drawing.Size(52, 23);
            this.btn400Percent.TabIndex = 7;
            this.btn400Percent.Text = "400%";
            this.btn400Percent.Click += new System.EventHandler(this.btn400Percent_Click);
            this.btn400Percent.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            // 
            // BelrorelImageBoxNavigator
            // 
            this.Controls.Add(this.pbPreview);
            this.Controls.Add(this.lblDynZoom);
            this.Controls.Add(this.trackbarZoom);
            this.Controls.Add(this.btnFitToScreen);
            this.Controls.Add(this.btnOriginalSize);
            this.Controls.Add(this.btn50Percent);
            this.Controls.Add(this.btn200Percent);
            this.Controls.Add(this.btn400Percent);
            this.Name = "BelrorelImageBoxNavigator";
            this.Size = new System.Drawing.Size(172, 232);
            this.MouseHover += new System.EventHandler(this.AnyControl_MouseHover);
            ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackbarZoom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region public SetPreviewImage
        /// <summary>MSDN:
        /// <remarks>
        /// Draws the bitmap on the NAVIGATOR PANNER and adjusts the preview box
        /// to have the same aspect ratio as the full image has.
        /// </remarks>
        ///</summary>
        /// <param name="img">image</param>
        /// <param name="fullW">Full image width</param>
        /// <param name="fullH">Full image height</param>
        public void SetPreviewImage(System.Drawing.Image img, int fullW, int fullH)
        {
            // Verify
            if (img == null)
                return;
            // Assign the preview image
            this.pbPreview.Image = img;
            // Redraw the preview box
            this.pbPreview.Refresh();
            // Adjust preview box size to proper aspect-retio
            // Calculate original aspect ratio ( for instance 1.33, if fullW=20 and fullH=15 )
            double originalAspectRatio = Convert.ToDouble((double)fullW / fullH);
            // Calculate the current preview box aspect ratio
            double currentAspectRatio = Convert.ToDouble((double)this.pbPreview.Image.Width / this.pbPreview.Image.Height);
            // Compare them
            if ((float)originalAspectRatio == (float)currentAspectRatio)
                return; // no work to be done
            // If image is landscaped
            if (pbPreview.Image.Width > pbPreview.Image.Height)
            {
                // Accord width
                double newHeight = 0;
                // Landscape: the preview keeps its width and the height follows the full ratio,
                // for example width 160 and ratio 1.5 gives height 107.
                if (this.pbPreview.Image.Width != 0)
                    newHeight = pbPreview.Image.Width / originalAspectRatio;
                this.pbPreview.Width = pbPreview.Image.Width;
                this.pbPreview.Height = (int)Math.Round(newHeight, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Image is portrait - accord height
                double newWidth = 0;
                // Portrait: the preview keeps its height and the width follows the full ratio, for
                // example height 120 and ratio 0.75 gives width 90.
                if (this.pbPreview.Image.Height != 0)
                    newWidth = pbPreview.Image.Height * originalAspectRatio;
                // Calculate
                this.pbPreview.Height = pbPreview.Image.Height;
                this.pbPreview.Width = (int)Math.Round(newWidth, 0, MidpointRounding.AwayFromZero);
            }
            // Redraw the panner controls here
            this.pbPreview.Refresh();
        }
        #endregion public SetPreviewImage

        #region public UpdateState
        /// <summary>MSDN:
        /// <remarks>
        /// Updates the Image Navigator State, and shows proper navigation box in the Panner:
        /// updates the view-point area (what is currently VISIBLE inside the VIEWPORT area
        /// of the Video-Mode) and the status info control.
        /// </remarks>
        /// <param name="imgW">Width of the Image</param>
        /// <param name="imgH">Height of the Image</param>
        /// <param name="boxW">Width of the part of the Image the ImageBox shows, in image pixels</param>
        /// <param name="boxH">Height of the part of the Image the ImageBox shows, in image pixels</param>
        /// <param name="origX">X location of the Image on ImageBox, in preview pixels. and value is usually negative</param>
        /// <param name="origY">Y location of the Image on ImageBox, in preview pixels. and value is usually negative</param>
        ///</summary>
        public void UpdateState(int imgW, int imgH, int boxW, int boxH, float origX, float origY)
        {// --
            // Chained assignment saves the image size in the fields and also as doubles for the
            // ratio maths.
            double originalImageSizeW =
                this.iOriginalImageWidth = imgW;
            double originalImageSizeH =
                this.iOriginalImageHeight = imgH;
            this.iPreviewImageWidth = this.PreviewBoxWidth;
            this.iPreviewImageHeight = this.PreviewBoxHeight;
            double videoBoxSizeW = boxW;
            double videoBoxSizeH = boxH;
            // A zero image size gives ratio 1.0 instead of dividing by zero.
            double videoBoxSizeToOriginalImageSizeXRatio =
                (originalImageSizeW != 0 ? videoBoxSizeW / originalImageSizeW : 1.0);
            double videoBoxSizeToOriginalImageSizeYRatio =
                (originalImageSizeH != 0 ? videoBoxSizeH / originalImageSizeH : 1.0);
            // Width uses the X ratio and height the Y ratio; the result is then capped at the
            // preview size less one.
            double maxX = Convert.ToDouble(this.PreviewBoxWidth * videoBoxSizeToOriginalImageSizeXRatio - 1);
            double maxY = Convert.ToDouble(this.PreviewBoxHeight * videoBoxSizeToOriginalImageSizeYRatio - 1);
            // Abs and Min keep the outline inside the preview; for example a 0.5 ratio on a 160
            // wide preview gives w = 79.
            int w = (int)Math.Round(Math.Min(Math.Abs(maxX), PreviewBoxWidth - 1), 0, MidpointRounding.AwayFromZero);
            int h = (int)Math.Round(Math.Min(Math.Abs(maxY), PreviewBoxHeight - 1), 0, MidpointRounding.AwayFromZero);
            // Only negative origins (image scrolled past the top-left) move the outline; the -0.5
            // then truncation rounds the magnitude to the nearest whole number.
            this.iPreviewRect = new Rectangle((int)(-0.5 + Math.Min(0.0, origX) * (-1.0)),
                (int)(-0.5 + Math.Min(0.0, origY) * (-1.0)), w, h);
            // The zoom track bar follows the box's zoom without zooming it again.
            if (this.iImageBox != null)
            {
                this.iSuspendTrackBarZoomEvent = true;
                this.trackbarZoom.Value = Math.Max(this.trackbarZoom.Minimum, Math.Min(this.trackbarZoom.Maximum, (int)this.iImageBox.ZoomPercent));
                this.lblDynZoom.Text = new UtilZoom().ToPercent(this.iImageBox.ZoomPercent / 100.0f);
                this.iSuspendTrackBarZoomEvent = false;
            }
            // Update next control - mode information
            if (this.iStatusInfoControl != null)
            {
                // Relies on iImageBox, its Image and ImgSrc being set whenever a status control is
                // assigned.
                UtilZoom zoom = new UtilZoom();
                string percent = zoom.ToPercent(
                    iImageBox.ZoomPercent / 100.0f);
                // **
                // For now i allow only for assigning the Control with "Text" property
                // This may be remade with type-casting and calling any type property, step by step
                // until  reaching the end type of said property. (ie lblMyPanel.Controls[0].Text)
                this.iStatusInfoControl.Text = string.Format(
                        CultureInfo.CurrentCulture, "{3} {4} {0} x {1}{2}", imgW, imgH,
                        (this.iImageBox.Image.Metadata.Exists("CategoryName") == true) ? " " +
                        this.iImageBox.Image.Metadata.GetValueOf("CategoryName") : "",
                        percent, iImageBox.ImgSrc.ImgType);
            }
            // Invalidate alone is enough; the outline is drawn from iPreviewRect in the Paint
            // handler.
            this.pbPreview.Invalidate();
        }
        #endregion UpdateState

        #region public Constructor
        /// <summary>Constructor</summary>
        public BelrorelImageBoxNavigator()
        {
            // Required designer variable.
            InitializeComponent();
        }// ** end of constructor **
        #endregion public Constructor

        #region public AssignBelrorelImageBox
        /// <summary>Assigns BelrorelImageBox</summary>
        public void AssignBelrorelImageBox(BelrorelImageBox imgBox)
        {
            // Not checked for null, although the zoom buttons and hover handler use it directly.
            this.iImageBox = imgBox;
        }
        #endregion public AssignBelrorelImageBox

        #region private HANDLERS FOR USER-CONTROL EVENTS
        /// <summary>MSDN: Event handler for TrackBarZoom ValueChanged event.
        /// Custom event code</summary>
        private void trackbarZoom_ValueChanged(object sender, System.EventArgs e)
        {
            // Zoom-level ValueChanged event handler
            if (iSuspendTrackBarZoomEvent == true)
                return; // just return to the caller function leaving view as-is.
            // Zoom range 10 to 400 comes from the track bar limits set in InitializeComponent.
            this.iImageBox.ZoomInZoomOut(trackbarZoom.Value);
        }
        #endregion private Event handler for TrackBarZoom ValueChanged event

        #region private FIT TO SCREEN
        /// <summary>MSDN: Event handler for FitToScreen button click event.
        /// Custom event code</summary>
        private void btnFitToScreen_Click(object sender, System.EventArgs e)
        {
            // Fit to screen the current image (Fit it inside the visible Viewport Display Area)
            iImageBox.FitToScreen();
        }
        #endregion private FitToScreen

        #region private ORIGINAL SIZE
        /// <summary>MSDN: Event handler for Original Size button click event
        /// Custom event code</summary>
        private void btnOriginalSize_Click(object sender, System.EventArgs e)
        {
            // imeplementation of the 'Original size' button
            iImageBox.ViewOriginalSize();
        }//end btnOriginalSize_Click()
        #endregion private ORIGINAL SIZE

        #region private SETS ZOOM LEVEL TO 50%
        /// <summary>MSDN: Event handler for Set to 50% button click event</summary>
        private void btn50Percent_Click(object sender, System.EventArgs e)
        {
            // The fixed zoom buttons bypass the track bar; its position stays where it was until
            // something else moves it.
            iImageBox.ZoomInZoomOut(50);
        }
        #endregion private SETS ZOOM LEVEL TO 50%

        #region private SETS ZOOM LEVEL TO 200%
        /// <summary>
        /// Doubles the zoom through the same path as the track bar.
        /// </summary>
        private void btn200Percent_Click(object sender, System.EventArgs e)
        {
            iImageBox.ZoomInZoomOut(200);
        }
        #endregion private SETS ZOOM LEVEL TO 200%

        #region private SETS ZOOM LEVEL TO 400%
        /// <summary>
        /// Fixed 400% zoom, the track bar maximum.
        /// </summary>
        private void btn400Percent_Click(object sender, System.EventArgs e)
        {
            iImageBox.ZoomInZoomOut(400);
        }
        #endregion private SETS ZOOM LEVEL TO 400%

        #region private EVENT HANDLERS FOR NAVIGATOR PANNER IN BOTTOM-RIGHT CORNER

        #region private MOUSE EVENT HANDLERS PBPREVIEW
        /// <summary>PBPANNER PAINT EVENT HANDLER</summary>
        private void pbPreview_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Nothing is drawn, not even the border, until SetPreviewImage has supplied an image.
            if (pbPreview.Image == null)
                return;
            // Width-1 and Height-1 keep the right and bottom border lines inside the client area.
            Rectangle border = new Rectangle(0, 0, this.pbPreview.Width - 1, this.pbPreview.Height - 1);
            Pen blackPen = Pens.Black;
            e.Graphics.DrawImage(pbPreview.Image, border);
            e.Graphics.DrawRectangle(blackPen, border);
            // The two diagonals form an X across the preview; the second rectangle has zero
            // height, so its line runs from bottom-right to bottom-left minus zero, i.e. along the
            // bottom edge.
            Rectangle cross1 = new Rectangle(0, 0, this.pbPreview.Width - 1, this.pbPreview.Height - 1);
            Rectangle cross2 = new Rectangle(0, this.pbPreview.Height - 1, this.pbPreview.Width - 1, 0);
            Pen crossPen = Pens.LightGray;
            e.Graphics.DrawLine(crossPen, cross1.X, cross1.Y, cross1.X + cross1.Width, cross1.Y + cross1.Height);
            e.Graphics.DrawLine(crossPen, cross2.X + cross2.Width, cross2.Y, cross2.X, cross2.Y - cross2.Height);
            e.Graphics.DrawRectangle(Pens.LightGray, this.iPreviewRect.X, this.iPreviewRect.Y,
                this.iPreviewRect.Width, this.iPreviewRect.Height);
        }// ** end of event handler pbPanner_Paint() **
        #endregion private MOUSE EVENT HANDLERS PBPREVIEW

        #region private MOUSE EVENT HANDLERS PBPREVIEW
        /// <summary>MSDN:
        /// <remarks>
        /// MSDN:
        /// The control allow mouse navigation when the left mouse button is down or when the user moves the mouse
        /// while pressing the left mouse button: When the left button is down the flag indPanning is set. 
        /// When the mouse is moved or the flag indPanning is set the postion of the video mode area in the 
        /// panner is updated as well as the view into the image.
        /// </remarks>
        /// </summary>
        private void pbPreview_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Reacts only while dragging or while the left button is held, so plain hover does not
            // pan.
            if ((!this.iPanning) && (e.Button != MouseButtons.Left))
                return;
            // Ensure cursor is in field of view of panner
            int mouseX = e.X; int mouseY = e.Y;
            // The outline is centred on the cursor by taking off half its size.
            int hw = iPreviewRect.Width / 2; int hh = iPreviewRect.Height / 2;
            // The cursor is clamped to the preview, because captured mouse moves can report points
            // outside it.
            if (mouseX < 0) mouseX = 0; if (mouseY < 0) mouseY = 0;
            if (mouseX > (pbPreview.Width - 0)) mouseX = pbPreview.Width - 0;
            if (mouseY > (pbPreview.Height - 0)) mouseY = pbPreview.Height - 0;
            // Nothing is panned until UpdateState has given the sizes and an image box is assigned.
            if (this.iImageBox == null || this.PreviewBoxWidth == 0
                || this.PreviewBoxHeight == 0 || this.iOriginalImageWidth == 0
                || this.iOriginalImageHeight == 0)
                return;
            // Calculate new origin
            float x = (float)(mouseX - hw) / ((float)this.iPreviewImageWidth /
                                    (float)this.iOriginalImageWidth);
            // Preview pixels become image pixels by dividing by preview/original.
            float y = (float)(mouseY - hh) / ((float)this.iPreviewImageHeight /
                                     (float)this.iOriginalImageHeight);
            // Set the top left corner of the image view to the new origin
            iImageBox.SetViewOrigin(-x, -y);
            // Update preview window
            // After moving the view, UpdateState is called with the part of the image the box
            // shows (image pixels) and the image's place on the box in preview pixels, so the
            // outline is recalculated from the new origin.
            int viewWidth = (int)(this.iImageBox.Width * 100.0f / this.iImageBox.ZoomPercent);
            int viewHeight = (int)(this.iImageBox.Height * 100.0f / this.iImageBox.ZoomPercent);
            this.UpdateState(
                this.iOriginalImageWidth,                      // original full width
                this.iOriginalImageHeight,                     // original full height
                viewWidth,
                viewHeight,
                this.iImageBox.ViewOriginX * this.PreviewBoxWidth / this.iOriginalImageWidth,    // image x on the image box
                this.iImageBox.ViewOriginY * this.PreviewBoxHeight / this.iOriginalImageHeight   // image y on the image box
            );
        }// ** end of event handler pbPanner_MouseMove() **
        #endregion private MOUSE EVENT HANDLERS PBPREVIEW

        #region private MOUSE DOWN PBPREVIEW
        /// <summary>
        /// Capture keeps MouseMove events coming while the drag leaves the preview box.
        /// </summary>
        private void pbPreview_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // start indicating panning
            this.iPanning = true;
            //Grab mouse
            this.pbPreview.Capture = true;
            // Call Move event handler
            pbPreview_MouseMove(sender, e);
        }// **end of event handler pbpanner_MouseDown
        #endregion private MOUSE DOWN PBPREVIEW

        #region private MOUSE UP PBPREVIEW
        /// <summary>
        /// Ends panning; later moves are ignored unless the left button is down.
        /// </summary>
        private void pbPreview_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.iPanning = false;
            this.pbPreview.Capture = false;
        }// ** end of event handler pbPanner_MouseUp() **
        #endregion private MOUSE UP PBPREVIEW
        #endregion private MOUSE EVENT HANDLERS

        #region public SetStatusInfoControl
        /// <summary>MSDN:
        /// <remarks>
        /// Assigns a control which shows the Nav- info about the Displayed Image
        /// such as values for Zoom, Type of Image, Image Size, Image Category etc
        /// </remarks>
        /// </summary>
        /// <param name="ctrl">Label</param>
        public void SetStatusInfoControl(Control ctrl)
        {
            // Null turns status text off; a non-null control only has its Text property set.
            this.iStatusInfoControl = ctrl;
        }
        #endregion public SetStatusInfoControl

        #region private MOUSE ENTER ON ANY CONTROL
        /// <summary>MSDN:
        /// <remarks>Actual mouse handler foro this control</remarks>
        /// </summary>
        private void AnyControl_MouseHover(object sender, EventArgs e)
        {
            // gives the focus to the assigned image box
            this.iImageBox.SetFocus();
        }
        #endregion private MOUSE ENTER ON ANY CONTROL

        #region HOLD-STATE FIELDS
        /// <summary>Status info control (ie a label where the info shall be written)
        /// to; when kept null, there will be no write in. When non-null, the Text
        /// property of the control will be used for writing the video-image data, such
        /// as Format, Bit-depth, Mode, Size etc.</summary>
        private Control iStatusInfoControl = null;
        #endregion HOLD-STATE FIELDS
    }
}
