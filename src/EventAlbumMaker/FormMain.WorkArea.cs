using System;
using System.Drawing;
using System.Windows.Forms;
using PelsaNex.Controls.Forms;
using PelsaNex.Controls.Imaging;
using PelsaNex.Utils.Actions;

namespace EventAlbumMaker
{
    /// <summary>
    /// The work area: the page view with its rulers and the tool windows.
    /// </summary>
    public partial class FormMain
    {
        private Panel pnlWorkArea;
        private RulerPanel rulerHorizontal;
        private RulerPanel rulerVertical;
        private Panel pnlVerticalRuler;
        private BelrorelImageBox imageBoxMain;
        private BelrorelImageBoxNavigator iNavigator;
        private FoldingFloatingToolForm iNavigatorForm;
        /// <summary>Path of the page shown in the work area, null when none.</summary>
        private string iWorkAreaPagePath;

        partial void InitializeWorkArea()
        {
            this.pnlWorkArea = new Panel();
            this.pnlWorkArea.Dock = DockStyle.Fill;
            this.pnlWorkArea.BackColor = Color.Gray;
            this.rulerHorizontal = new RulerPanel();
            this.rulerHorizontal.Dock = DockStyle.Top;
            this.rulerHorizontal.Height = 24;
            this.rulerVertical = new RulerPanel();
            this.rulerVertical.Dock = DockStyle.Left;
            this.rulerVertical.Dock = DockStyle.Fill;
            this.rulerVertical.Orientation = RulerOrientation.Vertical;
            // The vertical ruler starts below the horizontal one, so both begin at the page's corner.
            this.pnlVerticalRuler = new Panel();
            this.pnlVerticalRuler.Dock = DockStyle.Left;
            this.pnlVerticalRuler.Width = 24;
            this.pnlVerticalRuler.Padding = new Padding(0, 24, 0, 0);
            this.pnlVerticalRuler.Controls.Add(this.rulerVertical);
            this.imageBoxMain = new BelrorelImageBox();
            this.imageBoxMain.Dock = DockStyle.Fill;
            this.imageBoxMain.ViewChanged += imageBoxMain_ViewChanged;
            this.imageBoxMain.MouseMove += (s, e) =>
            {
                float z = imageBoxMain.ZoomPercent / 100.0f;
                rulerHorizontal.DrawMouseMarkers(e.X - (int)(imageBoxMain.ViewOriginX * z), 0);
                rulerVertical.DrawMouseMarkers(0, e.Y - (int)(imageBoxMain.ViewOriginY * z));
            };
            this.pnlWorkArea.Controls.Add(this.imageBoxMain);
            this.pnlWorkArea.Controls.Add(this.rulerHorizontal);
            this.pnlWorkArea.Controls.Add(this.pnlVerticalRuler);
            foreach (RulerPanel ruler in new[] { rulerHorizontal, rulerVertical })
            {
                ruler.RulerUnits = GlobalConfiguration.RulerUnits;
                ruler.RulerUnitsChanged += Ruler_RulerUnitsChanged;
            }
            this.Controls.Add(this.pnlWorkArea);
            this.pnlWorkArea.BringToFront();
            ShowRulers(GlobalConfiguration.ShowRulers);
        }

        /// <summary>Keeps the units picked on one ruler for both rulers and the next start.</summary>
        private void Ruler_RulerUnitsChanged(object sender, EventArgs e)
        {
            GlobalConfiguration.RulerUnits = ((RulerPanel)sender).RulerUnits;
            rulerHorizontal.RulerUnits = rulerVertical.RulerUnits = GlobalConfiguration.RulerUnits;
        }

        internal void ShowRulers(bool show)
        {
            GlobalConfiguration.ShowRulers = show;
            rulerHorizontal.Visible = pnlVerticalRuler.Visible = show;
        }

        /// <summary>
        /// Shows a page in the work area; the pages bar's "load to work area" calls it.
        /// </summary>
        internal void LoadPageToWorkArea(string path)
        {
            Bitmap page;
            using (Image img = Image.FromFile(path))
            {
                page = new Bitmap(img);
                page.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            }
            ShowInWorkArea(path, page);
        }

        private void ShowInWorkArea(string path, Bitmap page)
        {
            Bitmap old = imageBoxMain.DisplayBitmap;
            iWorkAreaPagePath = path;
            imageBoxMain.Image = new BelrorelImageBoxSource(path);
            imageBoxMain.DisplayBitmap = page;
            imageBoxMain.FitToScreen();
            if (old != null) old.Dispose();
            if (iNavigator != null)
                iNavigator.SetPreviewImage(page, page.Width, page.Height);
        }

        /// <summary>Rulers and navigator follow the zoom and origin of the page view.</summary>
        private void imageBoxMain_ViewChanged(object sender, EventArgs e)
        {
            Bitmap page = imageBoxMain.DisplayBitmap;
            int zoom = (int)imageBoxMain.ZoomPercent;
            float visibleW = imageBoxMain.Width * 100.0f / zoom, visibleH = imageBoxMain.Height * 100.0f / zoom;
            foreach (RulerPanel ruler in new[] { rulerHorizontal, rulerVertical })
                ruler.SetData(zoom, -imageBoxMain.ViewOriginX, -imageBoxMain.ViewOriginY, imageBoxMain.Width, imageBoxMain.Height,
                              page.Width, page.Height, (int)Math.Round(page.HorizontalResolution));
            if (iNavigator != null)
                iNavigator.UpdateState(page.Width, page.Height, (int)Math.Min(visibleW, page.Width), (int)Math.Min(visibleH, page.Height),
                    imageBoxMain.ViewOriginX * iNavigator.PreviewBoxWidth / page.Width,
                    imageBoxMain.ViewOriginY * iNavigator.PreviewBoxHeight / page.Height);
        }

        /// <summary>Opens the navigator tool window, or brings it to the front.</summary>
        private void ShowNavigator()
        {
            if (iNavigatorForm == null || iNavigatorForm.IsDisposed)
            {
                iNavigator = new BelrorelImageBoxNavigator();
                iNavigator.AssignBelrorelImageBox(imageBoxMain);
                iNavigatorForm = new FoldingFloatingToolForm();
                iNavigatorForm.Caption = "Navigator";
                iNavigatorForm.FrameColor = Color.SteelBlue;
                iNavigatorForm.ClientSize = new Size(iNavigator.Width + 8, iNavigator.Height + 40);
                iNavigator.Location = new Point(4, 18);
                iNavigatorForm.Controls.Add(iNavigator);
                iNavigatorForm.Owner = this;
                iNavigatorForm.Location = PointToScreen(new Point(ClientSize.Width - iNavigatorForm.Width - 30, 60));
                if (imageBoxMain.DisplayBitmap != null)
                    iNavigator.SetPreviewImage(imageBoxMain.DisplayBitmap, imageBoxMain.DisplayBitmap.Width, imageBoxMain.DisplayBitmap.Height);
            }
            iNavigatorForm.Show();
            iNavigatorForm.Pin();
            imageBoxMain.Invalidate();
        }

        /// <summary>Shows a picture or page in the preview window (the bars' Preview command).</summary>
        internal void ShowPreview(string path)
        {
            FormPreview preview = new FormPreview();
            using (Image img = Image.FromFile(path))
                preview.iPreviewForm.Image = new Bitmap(img);
            preview.Text = System.IO.Path.GetFileName(path);
            preview.Show(this);
        }

        partial void AddViewActions(ActionCollection actions)
        {
            actions.Add(new ActionItem("&Navigator", CategoryView, Keys.F7, (s, e) => ShowNavigator()));
            actions.Add(new ActionItem("Zoom &in", CategoryView, Keys.Control | Keys.Add, (s, e) => imageBoxMain.ZoomInZoomOut((int)(imageBoxMain.ZoomPercent * 1.25f))));
            actions.Add(new ActionItem("Zoom &out", CategoryView, Keys.Control | Keys.Subtract, (s, e) => imageBoxMain.ZoomInZoomOut((int)(imageBoxMain.ZoomPercent / 1.25f))));
            actions.Add(new ActionItem("&Fit to screen", CategoryView, Keys.Control | Keys.D0, (s, e) => imageBoxMain.FitToScreen()));
            actions.Add(new ActionItem("Original &size", CategoryView, Keys.Control | Keys.D1, (s, e) => imageBoxMain.ViewOriginalSize()));
            actions.Add(new ActionItem("Show/hide &rulers", CategoryView, Keys.Control | Keys.R, (s, e) => ShowRulers(!GlobalConfiguration.ShowRulers)));
        }
    }
}
