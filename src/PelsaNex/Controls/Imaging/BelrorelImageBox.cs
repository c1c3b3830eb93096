using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PelsaNex.ImageProcessor.Bitmaps;

namespace PelsaNex.Controls.Imaging
{
    /// <summary>
    /// Shows a page at a zoom and lets the user pan it with the mouse; the navigator and the rulers
    /// follow it through ViewChanged.
    /// </summary>
    public class BelrorelImageBox : UserControl
    {
        /// <summary>Picture of the page as it is shown (all visible layers).</summary>
        private Bitmap fDisplayBitmap;
        private float fZoomPercent = 100.0f;
        /// <summary>Image pixel shown at the top-left of the box, negated (0 or less when scrolled).</summary>
        private float fViewOriginX;
        private float fViewOriginY;
        /// <summary>Screen point of the last panning step while the left button is held.</summary>
        private Point iPanStart;
        private bool iPanning;

        /// <summary>Raised after the view is drawn at a new zoom or origin.</summary>
        public event EventHandler ViewChanged;

        public BelrorelImageBox()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            this.BackColor = Color.DimGray;
        }

        /// <summary>Picture of the page to show; the view keeps its zoom and origin.</summary>
        public Bitmap DisplayBitmap
        {
            get { return fDisplayBitmap; }
            set { fDisplayBitmap = value; ClipOrigin(); Invalidate(); }
        }

        private BelrorelBitmap fBelrorelBitmap;
        private int fSelectedLayerIndex = -1;
        private LayerEditParams fLayerEditParams = new LayerEditParams();

        /// <summary>
        /// The page with its layers; the box shows its visible layers merged, with the edit of
        /// LayerEditParams on the selected layer, and follows its changes.
        /// </summary>
        public BelrorelBitmap BelrorelBitmap
        {
            get { return fBelrorelBitmap; }
            set
            {
                if (fBelrorelBitmap != null) fBelrorelBitmap.Changed -= BelrorelBitmap_Changed;
                fBelrorelBitmap = value;
                fSelectedLayerIndex = -1;
                fLayerEditParams.SetToZero();
                if (value != null) value.Changed += BelrorelBitmap_Changed;
                RefreshLayerEdit();
            }
        }

        /// <summary>The layer marked on the page (-1 for none); its edits are shown.</summary>
        public int SelectedLayerIndex
        {
            get { return fSelectedLayerIndex; }
            set { fSelectedLayerIndex = fBelrorelBitmap == null || value >= fBelrorelBitmap.LayerCount ? -1 : Math.Max(-1, value); Invalidate(); }
        }

        /// <summary>The edit (blending, photo corrections) of the selected layer, shown after RefreshLayerEdit.</summary>
        public LayerEditParams LayerEditParams { get { return fLayerEditParams; } }

        private void BelrorelBitmap_Changed(object sender, BelrorelImageChangeStateEventArgs e)
        {
            SelectedLayerIndex = fSelectedLayerIndex;
            RefreshLayerEdit();
        }

        /// <summary>Draws the page again with the edit of the selected layer.</summary>
        public void RefreshLayerEdit()
        {
            if (fBelrorelBitmap == null) return;
            DotNetBitmapWrapper page = new DotNetBitmapWrapper(fBelrorelBitmap.Width, fBelrorelBitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            if (fBelrorelBitmap.LayerCount > 0 && fSelectedLayerIndex >= 0)
                fBelrorelBitmap.Layers.MergeToDotNetBitmapWrapper(true, page, 0, 0, page.Width, page.Height, fSelectedLayerIndex, fLayerEditParams, true, MaskOversize.None);
            else
                page = fBelrorelBitmap.AsDotNetBitmapWrapper();
            Bitmap old = fDisplayBitmap;
            Bitmap shown = new Bitmap(page.WorkingBitmap);
            if (old != null && old.HorizontalResolution > 0) shown.SetResolution(old.HorizontalResolution, old.VerticalResolution);
            DisplayBitmap = shown;
        }

        /// <summary>Makes the edit of the selected layer part of the page and clears it.</summary>
        public void AcceptLayerEdit()
        {
            if (fSelectedLayerIndex >= 0 && !(fLayerEditParams.AreBlendingParamsZero() && fLayerEditParams.ArePhotoCorrectionsZero()))
                fBelrorelBitmap.Layers.AcceptEditChanges(fSelectedLayerIndex, fLayerEditParams);
            fLayerEditParams.SetToZero();
            RefreshLayerEdit();
        }

        /// <summary>The page shown: its file, type and metadata.</summary>
        public BelrorelImageBoxSource Image { get; set; }
        public BelrorelImageBoxSource ImgSrc { get { return Image; } }

        public float ZoomPercent { get { return fZoomPercent; } }
        public float ViewOriginX { get { return fViewOriginX; } }
        public float ViewOriginY { get { return fViewOriginY; } }

        /// <summary>Sets the zoom in percent, keeping the image point in the centre of the box.</summary>
        public void ZoomInZoomOut(int percent)
        {
            float cx = -fViewOriginX + Width * 50.0f / fZoomPercent;
            float cy = -fViewOriginY + Height * 50.0f / fZoomPercent;
            fZoomPercent = Math.Max(1, percent);
            SetViewOrigin(-(cx - Width * 50.0f / fZoomPercent), -(cy - Height * 50.0f / fZoomPercent));
        }

        /// <summary>Zooms so the whole page fits the box.</summary>
        public void FitToScreen()
        {
            if (fDisplayBitmap == null) return;
            fZoomPercent = Math.Max(1, 100.0f * Math.Min((float)Width / fDisplayBitmap.Width, (float)Height / fDisplayBitmap.Height));
            SetViewOrigin(0, 0);
        }

        public void ViewOriginalSize()
        {
            ZoomInZoomOut(100);
        }

        /// <summary>Sets the view origin in image pixels (0 or negative), kept inside the page.</summary>
        public void SetViewOrigin(float x, float y)
        {
            fViewOriginX = x;
            fViewOriginY = y;
            ClipOrigin();
            Invalidate();
        }

        public void SetFocus()
        {
            Focus();
        }

        private void ClipOrigin()
        {
            if (fDisplayBitmap == null) return;
            float maxX = Math.Max(0, fDisplayBitmap.Width - Width * 100.0f / fZoomPercent);
            float maxY = Math.Max(0, fDisplayBitmap.Height - Height * 100.0f / fZoomPercent);
            fViewOriginX = -Math.Min(maxX, Math.Max(0, -fViewOriginX));
            fViewOriginY = -Math.Min(maxY, Math.Max(0, -fViewOriginY));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (fDisplayBitmap == null) return;
            float z = fZoomPercent / 100.0f;
            e.Graphics.InterpolationMode = z < 1 ? InterpolationMode.HighQualityBilinear : InterpolationMode.NearestNeighbor;
            e.Graphics.DrawImage(fDisplayBitmap, fViewOriginX * z, fViewOriginY * z, fDisplayBitmap.Width * z, fDisplayBitmap.Height * z);
            if (fSelectedLayerIndex >= 0)
            {
                Rectangle r = fBelrorelBitmap.Layers[fSelectedLayerIndex].Rect;
                using (Pen pen = new Pen(Color.Red, 2) { DashStyle = DashStyle.Dash })
                    e.Graphics.DrawRectangle(pen, (fViewOriginX + r.X) * z, (fViewOriginY + r.Y) * z, r.Width * z, r.Height * z);
            }
            if (ViewChanged != null) ViewChanged(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            iPanning = e.Button == MouseButtons.Left;
            iPanStart = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (iPanning)
            {
                float z = fZoomPercent / 100.0f;
                SetViewOrigin(fViewOriginX + (e.X - iPanStart.X) / z, fViewOriginY + (e.Y - iPanStart.Y) / z);
                iPanStart = e.Location;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            iPanning = false;
            base.OnMouseUp(e);
        }

        protected override void OnResize(EventArgs e)
        {
            ClipOrigin();
            base.OnResize(e);
        }
    }

    /// <summary>The file a box shows: its path, type (extension) and metadata.</summary>
    public class BelrorelImageBoxSource
    {
        public BelrorelImageBoxSource(string filePath)
        {
            FilePath = filePath;
            ImgType = System.IO.Path.GetExtension(filePath).TrimStart('.').ToUpperInvariant();
            Metadata = new BelrorelImageMetadata();
        }

        public string FilePath { get; private set; }
        public string ImgType { get; private set; }
        public BelrorelImageMetadata Metadata { get; private set; }
    }

    /// <summary>Named values about an image, e.g. its "CategoryName".</summary>
    public class BelrorelImageMetadata : System.Collections.Generic.Dictionary<string, object>
    {
        public bool Exists(string name) { return ContainsKey(name); }
        public object GetValueOf(string name) { return this[name]; }
    }
}
