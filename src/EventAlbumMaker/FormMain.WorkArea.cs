/*
 * Drives the central page view: a work-area panel with the image box and two rulers, plus floating
 * Navigator, Layers, blending and photo-correction windows. Each window is created on first use
 * and reused until disposed. A page goes from a bar's load command through LoadPageToWorkArea to
 * ShowInWorkArea, which replaces the shown bitmap and refreshes the navigator and Layers window;
 * ViewChanged then keeps the rulers and navigator in step with zoom and scroll. Layer edits work
 * on imageBoxMain.LayerEditParams and are accepted or zeroed in EndLayerEdit. SavePage writes the
 * shown page back, waiting on SavePageThread when the stored file differs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PelsaNex.Controls.Forms;
using PelsaNex.Controls.Imaging;
using PelsaNex.ImageProcessor.Bitmaps;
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
        private FormLayers iLayersForm;
        private FormLayerBlending iBlendingForm;
        private FormLayerPhotoCorrections iCorrectionsForm;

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
            // The 24-pixel top padding matches the horizontal ruler's height, so the two must
            // change together.
            this.pnlVerticalRuler.Padding = new Padding(0, 24, 0, 0);
            this.pnlVerticalRuler.Controls.Add(this.rulerVertical);
            this.imageBoxMain = new BelrorelImageBox();
            this.imageBoxMain.Dock = DockStyle.Fill;
            this.imageBoxMain.ViewChanged += imageBoxMain_ViewChanged;
            // Markers are placed in view coordinates by subtracting the zoomed view origin from
            // the mouse position. For example, at 200% with origin X 50, a mouse X of 300 gives
            // 300 - 100 = 200.
            this.imageBoxMain.MouseMove += (s, e) =>
            {
                float z = imageBoxMain.ZoomPercent / 100.0f;
                rulerHorizontal.DrawMouseMarkers(e.X - (int)(imageBoxMain.ViewOriginX * z), 0);
                rulerVertical.DrawMouseMarkers(0, e.Y - (int)(imageBoxMain.ViewOriginY * z));
            };
            // Controls added first dock last in WinForms, so the filling image box takes only the
            // space the rulers leave.
            this.pnlWorkArea.Controls.Add(this.imageBoxMain);
            this.pnlWorkArea.Controls.Add(this.rulerHorizontal);
            this.pnlWorkArea.Controls.Add(this.pnlVerticalRuler);
            // Both rulers start from the saved units and report changes to one handler.
            foreach (RulerPanel ruler in new[] { rulerHorizontal, rulerVertical })
            {
                ruler.RulerUnits = GlobalConfiguration.RulerUnits;
                ruler.RulerUnitsChanged += Ruler_RulerUnitsChanged;
            }
            this.Controls.Add(this.pnlWorkArea);
            // Bringing the panel to the front makes it dock after the form's other controls, so it
            // fills only the space the bars leave.
            this.pnlWorkArea.BringToFront();
            // ShowRulers applies the saved setting and also writes it back.
            ShowRulers(GlobalConfiguration.ShowRulers);
            foreach (ThumbnailBar bar in new[] { barPages, barPictures, barOrnaments })
            {
                // Every bar can load its selected file into the work area. Preview uses the path
                // carried in the event args rather than the bar's selection.
                bar.loadToWorkAreaClick += (s, e) => { if (bar.SelectedFullPath != null) LoadPageToWorkArea(bar.SelectedFullPath); };
                bar.PreviewClick += (s, e) => ShowPreview(((ThumbnailBar.ThumbnailEventArgs)e).SelectedFullPath);
            }
        }

        /// <summary>Keeps the units picked on one ruler for both rulers and the next start.</summary>
        private void Ruler_RulerUnitsChanged(object sender, EventArgs e)
        {
            // The sender's units are saved first, then set on both rulers so they always agree.
            GlobalConfiguration.RulerUnits = ((RulerPanel)sender).RulerUnits;
            rulerHorizontal.RulerUnits = rulerVertical.RulerUnits = GlobalConfiguration.RulerUnits;
        }

        internal void ShowRulers(bool show)
        {
            GlobalConfiguration.ShowRulers = show;
            // Hiding the panel also hides the vertical ruler inside it.
            rulerHorizontal.Visible = pnlVerticalRuler.Visible = show;
        }

        /// <summary>
        /// Shows a page (a layered PSD, or a picture) in the work area, the decrypted copy in an
        /// encrypted album; the bars' "load to work area" and double click call it.
        /// </summary>
        internal void LoadPageToWorkArea(string path)
        {
            BelrorelBitmap page;
            try
            {
                // The stored file is loaded, but the original path is what the view, Save and the
                // thumbnails use afterwards. Only InvalidDataException is caught; other load
                // errors reach the caller.
                page = ImageProcess.LoadPage(StoredFile(path), Core, true);
            }
            catch (InvalidDataException)
            {
                MessageBox.Show(this, "The page " + path + " could not be opened.", Text);
                return;
            }
            ShowInWorkArea(path, page);
        }

        private void ShowInWorkArea(string path, BelrorelBitmap page)
        {
            // The old bitmap is disposed only after the new one is in place, so the box never
            // holds a disposed bitmap.
            BelrorelBitmap old = imageBoxMain.BelrorelBitmap;
            iWorkAreaPagePath = path;
            imageBoxMain.Image = new BelrorelImageBoxSource(path);
            imageBoxMain.BelrorelBitmap = page;
            // A page without a DPI value is shown at 96 DPI; imageBoxMain_ViewChanged passes this
            // resolution to the rulers.
            int dpi = page.ResolutionInfo.DPI > 0 ? page.ResolutionInfo.DPI : 96;
            imageBoxMain.DisplayBitmap.SetResolution(dpi, dpi);
            imageBoxMain.FitToScreen();
            // Each page shown keeps the navigator preview current whenever it changes.
            page.Changed += (s, e) => { if (iNavigator != null) iNavigator.SetPreviewImage(imageBoxMain.DisplayBitmap, page.Width, page.Height); };
            if (old != null) old.Dispose();
            if (iNavigator != null)
                iNavigator.SetPreviewImage(imageBoxMain.DisplayBitmap, page.Width, page.Height);
            // An open Layers window is rebuilt for the new page; a hidden one waits until it is
            // shown again.
            if (iLayersForm != null && iLayersForm.Visible)
                ShowLayers();
        }

        /// <summary>Opens the Layers window on the page shown, or builds its list again.</summary>
        private void ShowLayers()
        {
            // With no page loaded nothing happens, and the window does not open.
            if (imageBoxMain.BelrorelBitmap == null)
                return;
            // The window and its event hooks are made only once and reused until disposed, so the
            // hooks are never added twice.
            if (iLayersForm == null || iLayersForm.IsDisposed)
            {
                iLayersForm = new FormLayers { Owner = this, SynchronisationRootObject = SavePageThread.FileNameSyncRootObj };
                iLayersForm.Caption = iLayersForm.Text;
                iLayersForm.Height += 30;
                iLayersForm.LayerSelected += (s, e) =>
                {
                    imageBoxMain.SelectedLayerIndex = e.LayerIndex;
                    // The box and the window are kept on the same layer, and SelectLayer is called
                    // only when they differ.
                    if (iLayersForm.GetSelectedLayerNumber() != e.LayerIndex) iLayersForm.SelectLayer(e.LayerIndex);
                };
                iLayersForm.btnHideAllLayersExceptSelected.Click += (s, e) => iLayersForm.HideAllLayersExceptSelected();
                iLayersForm.btnRevealAllHiddenLayers.Click += (s, e) => iLayersForm.RevealAllHiddenLayers();
                // Placed near the form's right edge, 240 pixels down in client coordinates.
                iLayersForm.Location = PointToScreen(new Point(ClientSize.Width - iLayersForm.Width - 30, 240));
            }
            // Every call hands over the shown bitmap, rebuilds the layer panels and clears the
            // selection.
            iLayersForm.BelrorelBitmap = imageBoxMain.BelrorelBitmap;
            iLayersForm.CreateLayerPanels();
            iLayersForm.DeselectAllLayers();
            iLayersForm.Show();
            iLayersForm.Pin();
        }

        /// <summary>A Layers menu command: runs on the Layers window (opened first), if need be only with a layer selected.</summary>
        private void OnLayers(Action<FormLayers> command, bool needsSelection)
        {
            // A closed or hidden window is shown first. Because ShowLayers deselects all layers,
            // commands that need a selection (a layer number of 0 or more) do nothing right after
            // the window opens.
            if (iLayersForm == null || iLayersForm.IsDisposed || !iLayersForm.Visible)
                ShowLayers();
            if (iLayersForm != null && !iLayersForm.IsDisposed && (!needsSelection || iLayersForm.GetSelectedLayerNumber() >= 0))
                command(iLayersForm);
        }

        /// <summary>Opens the blending or photo corrections window on the selected layer, with its edit at zero.</summary>
        private void StartLayerEdit(bool blending)
        {
            // A negative index means no layer is selected, and no window opens.
            int layer = imageBoxMain.SelectedLayerIndex;
            if (layer < 0)
                return;
            string name = imageBoxMain.BelrorelBitmap.BelrorelLayer[layer].BelrorelName.Name;
            // The shared edit parameters are reset to zero and take the mode, so a new edit starts
            // with the layer unchanged.
            imageBoxMain.LayerEditParams.SetToZero();
            imageBoxMain.LayerEditParams.BlendingMode = blending;
            FloatingToolForm form;
            if (blending)
            {
                if (iBlendingForm == null || iBlendingForm.IsDisposed)
                {
                    iBlendingForm = new FormLayerBlending { Owner = this, AttachedBelrorelImageBox = imageBoxMain };
                    iBlendingForm.btnAcceptLayerEdit.Click += (s, e) => EndLayerEdit(iBlendingForm, true);
                    iBlendingForm.btnDiscardLayerEdit.Click += (s, e) => EndLayerEdit(iBlendingForm, false);
                }
                iBlendingForm.ZeroBlendingParams();
                iBlendingForm.MaskOversizeMode(true);
                iBlendingForm.SetCaption("Blending: " + name);
                form = iBlendingForm;
            }
            else
            {
                if (iCorrectionsForm == null || iCorrectionsForm.IsDisposed)
                {
                    iCorrectionsForm = new FormLayerPhotoCorrections { Owner = this };
                    iCorrectionsForm.BelrorelLayerPhotoCorrectionsMain.ParamsChanged += (s, e) => imageBoxMain.RefreshLayerEdit();
                    iCorrectionsForm.btnAcceptLayerEdit.Click += (s, e) => EndLayerEdit(iCorrectionsForm, true);
                    iCorrectionsForm.btnDiscardLayerEdit.Click += (s, e) => EndLayerEdit(iCorrectionsForm, false);
                }
                // The corrections window is given imageBoxMain.LayerEditParams, and its
                // ParamsChanged hook makes the box redraw the edit.
                iCorrectionsForm.BelrorelLayerPhotoCorrectionsMain.Params = imageBoxMain.LayerEditParams;
                // The histogram is built from the selected layer's bitmap.
                iCorrectionsForm.CreateHisto(((PelsaNex.ImageProcessor.PhotoshopFile.Layer)imageBoxMain.BelrorelBitmap.Layers[layer]).GetDirectDotNetBitmapWrapperReference());
                iCorrectionsForm.SetCaption("Corrections: " + name);
                form = iCorrectionsForm;
            }
            // Edit windows open 280 pixels in from the right edge, left of the Layers window,
            // which opens 30 pixels in.
            form.Location = PointToScreen(new Point(ClientSize.Width - form.Width - 280, 240));
            form.Show();
        }

        /// <summary>Accept keeps the edit in the layer; Discard shows the layer as it was.</summary>
        private void EndLayerEdit(Form form, bool accept)
        {
            // Discard zeroes the parameters and redraws, so the layer looks as it did before.
            // Either way the window is only hidden and kept for the next edit.
            if (accept)
                imageBoxMain.AcceptLayerEdit();
            else
            {
                imageBoxMain.LayerEditParams.SetToZero();
                imageBoxMain.RefreshLayerEdit();
            }
            form.Hide();
        }

        /// <summary>
        /// Saves the page shown over its file (in the background through SavePageThread for an encrypted
        /// album), while FormStatus tells of the wait; the bars' thumbnails of it follow.
        /// </summary>
        internal void SavePage()
        {
            // With no page shown nothing is saved.
            BelrorelBitmap page = imageBoxMain.BelrorelBitmap;
            if (page == null)
                return;
            // The format follows the shown file's extension in lower case, so ".PSD" becomes
            // ".psd".
            SaveFormat format = new SaveFormat(Path.GetExtension(iWorkAreaPagePath).ToLowerInvariant());
            using (FormStatus status = new FormStatus(false))
            {
                status.StatusText = "Saving " + Path.GetFileName(iWorkAreaPagePath) + "...";
                status.Show(this);
                // Refresh paints the status window at once, since the direct save below keeps the
                // message loop busy.
                status.Refresh();
                string target = StoredFile(iWorkAreaPagePath);
                // A different stored path means the page is written through SavePageThread;
                // otherwise it is saved straight over its own file.
                if (target != iWorkAreaPagePath)
                {
                    // The last write time is read before the thread starts, so the wait can tell
                    // when the file has been written.
                    DateTime written = File.GetLastWriteTimeUtc(target), started = DateTime.Now;
                    SavePageThread.SetParams(page, target, format, false, System.Threading.ThreadPriority.Normal);
                    SavePageThread.Start();
                    // IsRunning turns true inside the thread: wait until it has run (the file is written).
                    while (SavePageThread.IsRunning || (File.GetLastWriteTimeUtc(target) == written && (DateTime.Now - started).TotalSeconds < 10))
                    {
                        // DoEvents keeps the form painting while it waits. The loop ends once the
                        // thread is idle and the file's time has changed, or after 10 seconds if
                        // the time never changes.
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }
                }
                else
                    page.SaveToFile(iWorkAreaPagePath, format);
            }
            // Each of the three bars is asked to refresh its thumbnail for this path.
            foreach (ThumbnailBar bar in new[] { barPages, barPictures, barOrnaments })
                bar.RefreshSpecificPicture(iWorkAreaPagePath);
        }

        partial void AddLayersActions(ActionCollection actions)
        {
            actions.Add(new ActionItem("&Layers window", CategoryLayers, Keys.F8, (s, e) => ShowLayers()));
            // Commands that act on a selected layer pass true to OnLayers; reveal all, hide mould
            // layers and deselect pass false.
            actions.Add(new ActionItem("&Show/hide the selected layer", CategoryLayers, Keys.Control | Keys.H, (s, e) => OnLayers(f => f.EyeClickSimulate(), true)));
            actions.Add(new ActionItem("&Delete the selected layer...", CategoryLayers, Keys.Control | Keys.Delete, (s, e) => OnLayers(f => f.DeleteSelectedLayer(), true)));
            // Move up and down press the Layers window's own buttons, found by name in its
            // Controls.
            actions.Add(new ActionItem("Move layer &up", CategoryLayers, Keys.Control | Keys.Up, (s, e) => OnLayers(f => ((Button)f.Controls["btnMoveLayerUp"]).PerformClick(), true)));
            actions.Add(new ActionItem("Move layer d&own", CategoryLayers, Keys.Control | Keys.Down, (s, e) => OnLayers(f => ((Button)f.Controls["btnMoveLayerDown"]).PerformClick(), true)));
            actions.Add(new ActionItem("&Reveal all hidden layers", CategoryLayers, Keys.None, (s, e) => OnLayers(f => f.RevealAllHiddenLayers(), false)));
            actions.Add(new ActionItem("&Hide all layers except the selected", CategoryLayers, Keys.None, (s, e) => OnLayers(f => f.HideAllLayersExceptSelected(), true)));
            actions.Add(new ActionItem("Hide &mould layers", CategoryLayers, Keys.None, (s, e) => OnLayers(f => f.HideAllMoldLayers(), false)));
            actions.Add(new ActionItem("Select the layer &beneath", CategoryLayers, Keys.Control | Keys.PageDown, (s, e) => OnLayers(f => f.SelectNextLayerBeneath(), true)));
            actions.Add(new ActionItem("D&eselect layer", CategoryLayers, Keys.Control | Keys.D, (s, e) => OnLayers(f => f.DeselectAllLayers(), false)));
        }

        partial void AddLayerEditActions(ActionCollection actions)
        {
            actions.Add(new ActionItem("Layer &blending...", CategoryLayerEdit, Keys.Control | Keys.B, (s, e) => StartLayerEdit(true)));
            actions.Add(new ActionItem("&Photo corrections...", CategoryLayerEdit, Keys.Control | Keys.K, (s, e) => StartLayerEdit(false)));
            // Ctrl+Shift+S saves the page, while Ctrl+S alone saves the album.
            actions.Add(new ActionItem("&Save the page", CategoryLayerEdit, Keys.Control | Keys.Shift | Keys.S, (s, e) => SavePage()));
        }

        /// <summary>Rulers and navigator follow the zoom and origin of the page view.</summary>
        private void imageBoxMain_ViewChanged(object sender, EventArgs e)
        {
            Bitmap page = imageBoxMain.DisplayBitmap;
            int zoom = (int)imageBoxMain.ZoomPercent;
            // The visible size in page pixels is the box size divided by the zoom. For example, an
            // 800-pixel-wide box at 200% shows 400 page pixels; the navigator gets this clipped to
            // the page size.
            float visibleW = imageBoxMain.Width * 100.0f / zoom, visibleH = imageBoxMain.Height * 100.0f / zoom;
            // Both rulers get the same data: the negated origin, box and page sizes, and the
            // page's horizontal DPI rounded.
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
            // The navigator and its window are made once; when made, the preview is set only if a
            // page is already shown.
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
            // Each call opens a new preview window. The image is copied into a new Bitmap so the
            // stream and the loaded Image can be disposed here, since an Image from FromStream
            // needs its stream kept open.
            FormPreview preview = new FormPreview();
            using (Stream stream = ThumbnailStream(path))
            using (Image img = Image.FromStream(stream))
                preview.pbPreview.Image = new Bitmap(img);
            preview.Text = System.IO.Path.GetFileName(path);
            preview.Show(this);
        }

        partial void AddViewActions(ActionCollection actions)
        {
            actions.Add(new ActionItem("&Navigator", CategoryView, Keys.F7, (s, e) => ShowNavigator()));
            // Zoom steps multiply or divide by 1.25 and truncate, so 100% becomes 125% zooming in
            // and 80% zooming out.
            actions.Add(new ActionItem("Zoom &in", CategoryView, Keys.Control | Keys.Add, (s, e) => imageBoxMain.ZoomInZoomOut((int)(imageBoxMain.ZoomPercent * 1.25f))));
            actions.Add(new ActionItem("Zoom &out", CategoryView, Keys.Control | Keys.Subtract, (s, e) => imageBoxMain.ZoomInZoomOut((int)(imageBoxMain.ZoomPercent / 1.25f))));
            actions.Add(new ActionItem("&Fit to screen", CategoryView, Keys.Control | Keys.D0, (s, e) => imageBoxMain.FitToScreen()));
            actions.Add(new ActionItem("Original &size", CategoryView, Keys.Control | Keys.D1, (s, e) => imageBoxMain.ViewOriginalSize()));
            actions.Add(new ActionItem("Show/hide &rulers", CategoryView, Keys.Control | Keys.R, (s, e) => ShowRulers(!GlobalConfiguration.ShowRulers)));
        }
    }
}
