using System;
using System.Drawing;
using System.Windows.Forms;

namespace EventAlbumMaker
{
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using PelsaNex.Controls;
    using PelsaNex.Utils;

    public class RulerPanel : Panel
    {
        private double iUnitModifier = 1.00;
        private RulerUnits fRulerUnits = RulerUnits.Inches;
        private EventHandler fRulerUnitsChanged = null;

        private Font iNumbersFont;
        private double iPixelsOnText = 50.0f;
        /// <summary>
        /// My own orientation marker enum (<see cref="System.Windows.Forms.Orientation"/>).
        /// </summary>
        private RulerOrientation fOrientation = RulerOrientation.Horizontal;

        /// <summary>
        /// Zoom-Dependent.
        /// </summary>
        private int iZoom = 0;

        /// <summary>
        /// Zoom-Dependent.
        /// </summary>
        private float iOriginXOffset;

        /// <summary>
        /// Zoom-Dependent.
        /// </summary>
        private float iOriginYOffset;

        /// <summary>
        /// Zoom-Dependent.
        /// </summary>
        private int iScreenWidth;

        /// <summary>
        /// Zoom-Dependent.
        /// </summary>
        private int iScreenHeight;

        /// <summary>
        /// Image Width in pixels.
        /// </summary>
        private int iImageWidthInPixels = 0;

        /// <summary>
        /// Image Height in pixels.
        /// </summary>
        private int iImageHeightInPixels = 0;

        /// <summary>
        /// Mouse X pos on ruler in pixels.
        /// </summary>
        private int iMouseX = 0;

        /// <summary>
        /// Mouse Y pos on ruler in pixels.
        /// </summary>
        private int iMouseY = 0;

        /// <summary>
        /// Double buffer.
        /// </summary>
        private Bitmap iBmp = null;

        /// <summary>
        /// Called from external class, repaint only the background marker bars, 
        /// not the whole! control. Improves performance.
        /// </summary>
        /// <seealso cref="RulerPanel.DrawMouseMarkers"/>
        private bool iDrawOnlyMouseMarkers = false;

        /// <summary>
        /// Dots Per Inch rate.
        /// </summary>
        private int iDPI = 72;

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
                if (iNumbersFont != null)
                {
                    iNumbersFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemCentimeters;
        private System.Windows.Forms.ToolStripMenuItem menuItemInches;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemInches = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCentimeters = new System.Windows.Forms.ToolStripMenuItem();
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemInches,
            this.menuItemCentimeters});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(141, 48);
            //
            // menuItemInches
            //
            this.menuItemInches.Name = "menuItemInches";
            this.menuItemInches.Size = new System.Drawing.Size(140, 22);
            this.menuItemInches.Text = "Inches";
            this.menuItemInches.Click += new System.EventHandler(this.toolStripMenuItemInches_Click);
            //
            // menuItemCentimeters
            //
            this.menuItemCentimeters.Name = "menuItemCentimeters";
            this.menuItemCentimeters.Size = new System.Drawing.Size(140, 22);
            this.menuItemCentimeters.Text = "Centimeters";
            this.menuItemCentimeters.Click += new System.EventHandler(this.toolStripMenuItemCentimeters_Click);
        }

        #endregion



        /// <summary>
        /// Default constructor of RulerPanel class.
        /// </summary>
        public RulerPanel()
        {
            InitializeComponent();
            this.ContextMenuStrip = this.contextMenuStrip1;

            // Double buffering together with AllPaintingInWmPaint and UserPaint lets the ruler
            // paint without flicker, and ResizeRedraw repaints the whole control on every resize.
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }

        private void toolStripMenuItemInches_Click(object sender, EventArgs e)
        {
            this.RulerUnits = RulerUnits.Inches;
            if (fRulerUnitsChanged != null) fRulerUnitsChanged(this, EventArgs.Empty);
        }

        private void SetInches()
        {
            fRulerUnits = RulerUnits.Inches;
            iUnitModifier = fRulerUnits.NormalizationConstant(RulerUnits.Metric);
            // Inches use a quarter of the width per label step.
            iPixelsOnText = this.Width / 4.00;
            Invalidate();
            return;
        }

        private void toolStripMenuItemCentimeters_Click(object sender, EventArgs e)
        {
            this.RulerUnits = RulerUnits.Metric;
            if (fRulerUnitsChanged != null) fRulerUnitsChanged(this, EventArgs.Empty);
        }

        private void SetCentimeters()
        {
            fRulerUnits = RulerUnits.Metric;
            iUnitModifier = fRulerUnits.NormalizationConstant(RulerUnits.Metric);

            // Centimetres use the full width per step, or half the width when the ruler is
            // narrower than 18 pixels.
            if (this.Width >= 18)
                iPixelsOnText = this.Width / 1.00;
            else
                iPixelsOnText = this.Width / 2.00;

            Invalidate();
            return;
        }

        /// <summary>
        /// Units of the ruler; the context menu sets them too and then raises RulerUnitsChanged.
        /// </summary>
        public RulerUnits RulerUnits
        {
            get
            {
                return fRulerUnits;
            }
            set
            {
                if (value == RulerUnits.Inches) SetInches(); else SetCentimeters();
            }
        }

        /// <summary>
        /// The handlers are stored in fRulerUnitsChanged; raised when the user picks units from the context menu.
        /// </summary>
        public event System.EventHandler RulerUnitsChanged
        {
            add
            {
                fRulerUnitsChanged = (EventHandler)Delegate.Combine(fRulerUnitsChanged, value);
            }
            remove
            {
                fRulerUnitsChanged = (EventHandler)Delegate.Remove(fRulerUnitsChanged, value);
            }
        }

        /// <summary>
        /// Controls the way the ruler is drawn.
        /// </summary>
        /// <param name="pevent"></param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            Graphics gr = pevent.Graphics;

            if (iNumbersFont == null)
                iNumbersFont = new Font(FontFamily.GenericMonospace, 6.0f);

            Color color = Color.LightGoldenrodYellow;

            var center = new Point(fOrientation == RulerOrientation.Horizontal ? this.Width / 2 : this.Width - 4,
                                    fOrientation == RulerOrientation.Vertical ? this.Height / 2 : this.Height - 4);

            using (var br = new SolidBrush(color))
                gr.FillRectangle(br, 0, 0, this.Width, this.Height);

            if (fOrientation == RulerOrientation.Horizontal)
            {
                int max = this.Width;

                for (int i = 0; i <= max; ++i)
                {
                    int markHeight;
                    // A tick is drawn where the position passes a tenth of a unit.
                    double position = Math.Floor(this.CalcPositionInUnit(i) * 10) / 10;
                    if (i > 0 && position == Math.Floor(this.CalcPositionInUnit(i - 1) * 10) / 10) continue;

                    if (Math.IEEERemainder(position, 1) == 0)
                        markHeight = 4;
                    else if (Math.IEEERemainder(position, 0.5) == 0)
                        markHeight = 3;
                    else
                        markHeight = 2;

                    gr.DrawLine(Pens.Black, 0 + i, -1, 0 + i, 10 + markHeight);

                    if (!iDrawOnlyMouseMarkers)
                    {
                        // A label is drawn where the position passes a whole unit, and it is skipped
                        // entirely during a marker-only redraw.
                        if (markHeight == 4)
                        {
                            if (this.fRulerUnits != RulerUnits.Inches)
                            {
                                gr.DrawString(Math.Round(position).ToString("0 cm", MakerGlobals.UsCulture), iNumbersFont, Brushes.Black, i, 20);
                            }
                            else
                            {
                                using (Brush brush = new SolidBrush(Color.Black))
                                    using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
                                    {
                                        string label = Math.Round(position).ToString("F0", MakerGlobals.UsCulture);
                                        gr.DrawString(label, iNumbersFont, brush, i - 25, 20, format);
                                    }
                            }
                        }
                    }
                }

                // The red line marks the mouse position. DrawMouseMarkers clips that position to
                // the ruler's length.
                if (iMouseX >= 0)
                {
                    gr.DrawLine(Pens.Red, iMouseX, -1, iMouseX, this.Height);
                }
            }
            else
            {   // VERTICAL ORIENTATION
                
                int max = this.Height;

                for (int i = 0; i <= max; ++i)
                {
                    int markHeight;
                    double position = Math.Floor(this.CalcPositionInUnit(i) * 10) / 10;
                    if (i > 0 && position == Math.Floor(this.CalcPositionInUnit(i - 1) * 10) / 10) continue;

                    if (Math.IEEERemainder(position, 1) == 0)
                        markHeight = 4;
                    else if (Math.IEEERemainder(position, 0.5) == 0)
                        markHeight = 3;
                    else
                        markHeight = 2;

                    gr.DrawLine(Pens.Black, 11 - markHeight, i, 12 + 1, i);

                    if (!iDrawOnlyMouseMarkers)
                    {
                        if (markHeight == 4)
                        {
                            gr.DrawString(fRulerUnits.ToString(Math.Round(position)), iNumbersFont, Brushes.Black, 0.0f, i);
                        }
                    }
                }

                if (iMouseY >= 0)
                {
                    gr.DrawLine(Pens.Red, 0, iMouseY, this.Width, iMouseY);
                }
            }
            return;
        }
        
        /// <summary>
        /// Image pixel under a ruler pixel, from the zoom (percent) and view origin given to SetData.
        /// </summary>
        public int CalcPositionInPixels(int pointInPixels)
        {
            if (iZoom <= 0) return pointInPixels;
            float origin = fOrientation == RulerOrientation.Horizontal ? iOriginXOffset : iOriginYOffset;
            return (int)Math.Floor(pointInPixels * 100.0 / iZoom + origin);
        }

        /// <summary>
        /// A ruler pixel in the ruler's units: its image pixel through the DPI in inches, then
        /// centimetres divided by iUnitModifier (centimetres in one unit).
        /// </summary>
        public double CalcPositionInUnit(int positionInPixels)
        {
            return CalcPositionInPixels(positionInPixels) / (double)iDPI * 2.54 / iUnitModifier;
        }

        /// <summary>
        /// Horizontal or vertical drawing of the ruler.
        /// </summary>
        public RulerOrientation Orientation
        {
            get
            {
                return fOrientation;
            }
            set
            {
                fOrientation = value;
                Invalidate();
            }
        }

        private void Test(Graphics gr)
        {
            this.BackgroundImage = new Bitmap(300, 32, gr);

            using (var br = new LinearGradientBrush(new Rectangle(0, 0, this.Width, this.Height), Color.FromArgb(255, 220, 220, 220), Color.FromArgb(255, 180, 180, 180), 90f))
                gr.FillRectangle(br, 0, 0, this.Width, this.Height);

            using (var b = new SolidBrush(Color.Black))
            {
                for (int i = 0; i < this.Width; i += 30)
                {
                    gr.DrawLine(Pens.Black, i, 0, i, (i % 120 == 0 ? 15 : 7));
                    if (i % 120 == 0)
                        gr.DrawString(((i / 120).ToString()), SystemFonts.IconTitleFont, b, i + 2, 15);
                }
            }
        }

        /// <summary>
        /// Paints only the cached bitmap iBmp. Nothing happens while it is null, and all visible
        /// drawing comes from OnPaintBackground.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            if (this.iBmp != null)
                pe.Graphics.DrawImage(this.iBmp, 0, 0);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);

            this.Invalidate();
        }

        internal void SetData(
            int zoom,
            float originXOffset,
            float originYOffset,
            int screenWidth,
            int screenHeight,
            int imageWidthInPixels,
            int imageHeightInPixels,
            int dpi)
        {
            // Locks on the control itself, so callers on other threads update all the zoom fields
            // together.
            lock (this)
            {
                this.iZoom = zoom;
                this.iOriginXOffset = originXOffset;
                this.iOriginYOffset = originYOffset;
                this.iScreenWidth = screenWidth;
                this.iScreenHeight = screenHeight;
                this.iImageWidthInPixels = imageWidthInPixels;
                this.iImageHeightInPixels = imageHeightInPixels;
                this.iDPI = dpi;
            }
            Invalidate();
            return;
        }

        /// <summary>
        /// Marker-only mode is set for this call only and restored in finally. The whole ruler is
        /// invalidated, so the old marker line goes wherever it was.
        /// </summary>
        internal void DrawMouseMarkers(int x, int y)
        {
            bool curDrawMode = this.iDrawOnlyMouseMarkers;
            try
            {
                this.iDrawOnlyMouseMarkers = true;
                this.Orientation = Orientation;

                Point calcPoint = CalcXYPos();

                iMouseX = BelrorelMaths.Clip(x - calcPoint.X, 0, this.Width);
                iMouseY = BelrorelMaths.Clip(y - calcPoint.Y, 0, this.Height);

                this.Invalidate();
            }
            finally
            {
                this.iDrawOnlyMouseMarkers = curDrawMode;
            }

            return;
        }

        /// <summary>
        /// The origin offset is scaled by a zoom given in percent. For example, an offset of 40 at
        /// zoom 150 gives 60.
        /// </summary>
        private Point CalcXYPos()
        {
            Point retval = new Point(0, 0);
            retval.X = (int)(iOriginXOffset * iZoom / 100.0);
            retval.Y = (int)(iOriginYOffset * iZoom / 100.0);
            return retval;
        }
    }
}
