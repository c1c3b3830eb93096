/*
 * Shows the layers of a BelrorelBitmap as one info panel per layer in a floating tool window,
 * tracks the selected layer and offers delete, move, hide and reveal actions on it. Setting
 * BelrorelBitmap hooks the bitmap's Changed event so that deleting or moving a layer rebuilds the
 * panels. The setter does not build them, so CreateLayerPanels must be called after it. Every
 * selection goes through lip_Selected, which clamps the index, raises LayerSelected and then
 * updates the panel's SelectedLayerIndex and the button states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils;
using PelsaNex.Controls.Imaging;
using PelsaNex.Controls.Forms;
using EventAlbumMaker;

namespace EventAlbumMaker
{
    public delegate void LayerSelectedEventHandler(object sender, LayerSelectedEventArgs e);

    public class LayerSelectedEventArgs : EventArgs
    {
        private int fLayerIndex;

        /// <summary>
        /// The setter lets a LayerSelected listener replace the index; lip_Selected reads it back
        /// after raising the event and marks that index in the panel.
        /// </summary>
        public int LayerIndex
        {
            get { return fLayerIndex; }
            set { fLayerIndex = value; }
        }

        public LayerSelectedEventArgs(Int32 layerIndex)
        {
            this.fLayerIndex = layerIndex;
        }
    }
   
    public partial class FormLayers : FoldingFloatingToolForm
    {
        ModuleData iThisModule = new ModuleData();

        /// <summary>
        /// Panels run from the top layer down, so layer i sits at iLips[Count - 1 - i]; for 3
        /// layers the list holds layers 2, 1 and 0.
        /// </summary>
        List<BelrorelImageLayerInfoPanel> iLips;
        BelrorelBitmap fBelrorelBitmap;
        /// <summary>
        /// Set while lip_Selected or DeselectAllLayers is running, so calls that come back through
        /// LayerSelected listeners return at once.
        /// </summary>
        Boolean iSuspendLayerChangeEvent = false;

        public FormLayers()
        {
            InitializeComponent();
        }

        void fBelrorelBitmap_Cleared(object sender, EventArgs e)
        {
        }
        void fBelrorelBitmap_Disposed(object sender, EventArgs e)
        {
        }

        /// <summary>Layers deleted or moved: the panels are built again.</summary>
        void fBelrorelBitmap_Changed(object sender, BelrorelImageChangeStateEventArgs e)
        {
            // Any other change state leaves the panels as they are.
            if (e.States.Contains(BelrorelImageChangeState.LayerDeleted) || e.States.Contains(BelrorelImageChangeState.LayerMoved)) CreateLayerPanels();
        }

        /// <summary>
        /// Rebuilds one info panel per layer. BelrorelBitmap must be set first, because the loop reads
        /// fBelrorelBitmap.LayerCount and would throw on null.
        /// </summary>
        public void CreateLayerPanels()
        {
            // A rebuild can be requested through the bitmap's Changed event after the form was
            // disposed; it then does nothing.
            if (IsDisposed) return;

            iLips = new List<BelrorelImageLayerInfoPanel>();
            btnRevealAllHiddenLayers.Enabled = false;

            layerspanelMain.Visible = false;
            this.Controls.Remove(layerspanelMain);
            // SelectLayer is unhooked before the rebuild and hooked again after it, so repeated
            // rebuilds leave a single subscription.
            this.layerspanelMain.SelectLayer -= new LayerSelectedEventHandler(lip_Selected);

            for (Int32 i = fBelrorelBitmap.LayerCount - 1; i >= 0; i--)
            {
                BelrorelImageLayerInfoPanel lp = new BelrorelImageLayerInfoPanel(fBelrorelBitmap.BelrorelLayer[i], this.SynchronisationRootObject, i);
                lp.SelectLayer += new LayerSelectedEventHandler(lip_Selected);
                lp.LayerNameChanged += new EventHandler(lip_LayerNameChanged);
                lp.EyeClick += new EventHandler(AnyBelrorelImageLayerInfoPanel_EyeClick);
                lp.Location = new System.Drawing.Point(0, 4);
                this.layerspanelMain.PanelContainer.Add(lp);
                iLips.Add(lp);
            }

            this.Controls.Add(layerspanelMain);
            layerspanelMain.Visible = true;
            this.layerspanelMain.SelectLayer += new LayerSelectedEventHandler(lip_Selected);

        }

        public BelrorelBitmap BelrorelBitmap
        {
            get { return fBelrorelBitmap; }
            set
            {
                // The old bitmap is unhooked before the new one is hooked, so only the current
                // bitmap's changes rebuild the panels; null clears the link.
                if (fBelrorelBitmap != null) fBelrorelBitmap.Changed -= fBelrorelBitmap_Changed;
                fBelrorelBitmap = value;
                if (value != null) value.Changed += fBelrorelBitmap_Changed;
            }
        }

        void lip_Selected(object sender, EventArgs e)
        {
            if (iSuspendLayerChangeEvent) return;
            // An index past the top layer (left by a delete) is the top layer; -1 (none) deselects.
            int index = Math.Min((e as LayerSelectedEventArgs).LayerIndex, fBelrorelBitmap.LayerCount - 1);
            if (index < 0) { DeselectAllLayers(); return; }
            iSuspendLayerChangeEvent = true;
            this.btnLayerDelete.Enabled = false;
            this.btnMoveLayerUp.Enabled = false;
            this.btnMoveLayerDown.Enabled = false;

            foreach (BelrorelImageLayerInfoPanel lip in iLips)
            {
                lip.IsSelected = false;
            }
            LayerSelectedEventArgs eSelected = new LayerSelectedEventArgs(index);
            if (LayerSelected != null) LayerSelected(this, eSelected);
            // The selected layer's panel is marked only after listeners run.
            this.layerspanelMain.SelectedLayerIndex = eSelected.LayerIndex;

            this.btnLayerDelete.Enabled = true;
            // Both move buttons are enabled only when there are at least two layers.
            btnMoveLayerUp.Enabled = fBelrorelBitmap.LayerCount > 1;
            btnMoveLayerDown.Enabled = btnMoveLayerUp.Enabled;
            btnRevealAllHiddenLayers.Enabled = (fBelrorelBitmap.LayerCount > 1);
            iSuspendLayerChangeEvent = false;
        }
        void lip_LayerNameChanged(object sender, EventArgs e)
        {
        }

        void AnyBelrorelImageLayerInfoPanel_EyeClick(object sender, EventArgs ea)
        {
            // Enabled only while at least one panel's layer is hidden, and checked again after
            // every eye click.
            btnRevealAllHiddenLayers.Enabled = iLips.Any(lp => !lp.BelrorelLayer.IsVisible);
        }


        private void btnLayerDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedLayer();
        }

        private string DeleteSelectedLayer_Question
        {
            get
            {
                // The text reads the selected layer's name by SelectedLayerIndex twice, so a layer
                // must be selected when it is built; DeleteSelectedLayer looks the result up
                // through LanguageSupport.GetTextByKey.
                return "^#^слой^#^Ви сигурни, че желаете да изтриете \"" + this.fBelrorelBitmap.BelrorelLayer[this.layerspanelMain.SelectedLayerIndex].BelrorelName.Name + "\"?\r\n(Трансформациите във всички останали слоеве не се анулират)^#^layer^#^Are you sure, that you want to delete layer \"" + this.fBelrorelBitmap.BelrorelLayer[this.layerspanelMain.SelectedLayerIndex].BelrorelName.Name + "\"?\r\n(Transforms in other lawyers are not undone)";
            }
        }
        public void DeleteSelectedLayer()
        {
            // Only Yes deletes; No and Cancel leave the bitmap untouched.
            if (MessageBox.Show(this, LanguageSupport.Instance.GetTextByKey(this.DeleteSelectedLayer_Question), Text, MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
            {
                // Deleting the top layer of three leaves index 2, which lip_Selected clamps to 1,
                // the new top. Deleting the only layer gives -1, which deselects.
                this.fBelrorelBitmap.DeleteLayer(this.layerspanelMain.SelectedLayerIndex);

                // The form is the sender: the list was built again on the bitmap's change and is
                // empty once the last layer is gone.
                lip_Selected(this, new LayerSelectedEventArgs(layerspanelMain.SelectedLayerIndex));
            }
        }


        public void EyeClickSimulate()
        {
            // iLips is built in reverse layer order. An index of -1 throws.
            BelrorelImageLayerInfoPanel lp = iLips[iLips.Count - 1 - this.layerspanelMain.SelectedLayerIndex];

            lp.EyeClickSimulate();
        }

        public void RevealAllHiddenLayers()
        {
            int index = 0;
            foreach (BelrorelImageLayerInfoPanel lp in iLips)
            {
                if (!lp.BelrorelLayer.IsVisible)
                {
                    // index counts panels from the top, so the layer index is Count - 1 - index;
                    // with 3 layers the second panel is layer 1. SelectedLayerIndex is set so that
                    // EyeClickSimulate picks this same panel. It is left at the last hidden layer,
                    // without lip_Selected being run.
                    this.layerspanelMain.SelectedLayerIndex = iLips.Count - 1 - index;
                    EyeClickSimulate();
                    AppLogger.Logger.WriteToLog("Wrote visible layer index = " + this.layerspanelMain.SelectedLayerIndex + " visible = " + this.fBelrorelBitmap.LayerCount);
                }
                ++index;
            }
            btnRevealAllHiddenLayers.Enabled = false;
        }

        /// <summary>Hides the visible layers named as moulds (the places the pictures go).</summary>
        public void HideAllMoldLayers()
        {
            foreach (BelrorelImageLayerInfoPanel lp in iLips)
            {
                string name = lp.BelrorelLayer.BelrorelName.Name.ToLowerInvariant();
                // The match ignores case and looks anywhere in the name, so "Mould 2" and
                // "photoMOLD" both count. Only visible layers are clicked, because
                // RevealAllHiddenLayers uses the same eye click to show hidden ones.
                if (lp.BelrorelLayer.IsVisible && (name.Contains("mold") || name.Contains("mould"))) lp.EyeClickSimulate();
            }
        }

        public void HideAllLayersExceptSelected()
        {
            int index = 0;
            foreach (BelrorelImageLayerInfoPanel lp in iLips)
            {
                // The selected layer is kept by comparing its index with Count - 1 - index; with
                // nothing selected (-1), no panel matches and every visible layer is hidden.
                if (lp.BelrorelLayer.IsVisible && this.layerspanelMain.SelectedLayerIndex != iLips.Count - 1 - index)
                {
                    lp.EyeClickSimulate();
                    AppLogger.Logger.WriteToLog("Wrote visible layer index = " + this.layerspanelMain.SelectedLayerIndex + " visible = " + this.fBelrorelBitmap.LayerCount);
                }
                ++index;
            }
        }

        public void SelectNextLayerBeneath()
        {
            // Only raises the event with the index of the layer below (layer 0 is the bottom). No
            // bounds check is made and the panel's own selection is not changed.
            LayerSelectedEventArgs eSelected = new LayerSelectedEventArgs(layerspanelMain.SelectedLayerIndex - 1);
            if (LayerSelected != null) LayerSelected(this, eSelected);
        }

        public void DeleteLayer(Int32 layerIndex)
        {
            // Unlike DeleteSelectedLayer, this asks no question; the same index is then
            // reselected, and clamped to the new top if it was the top layer.
            this.fBelrorelBitmap.DeleteLayer(layerIndex);

            lip_Selected(this, new LayerSelectedEventArgs(layerIndex));
        }

        private void btnMoveLayerUp_Click(object sender, EventArgs e)
        {
            this.fBelrorelBitmap.BelrorelLayer.Move(this.layerspanelMain.SelectedLayerIndex, 1);
            // iLips[0] serves only as the sender; the list has entries here because the move
            // buttons are enabled only with two or more layers.
            lip_Selected(iLips[0], new LayerSelectedEventArgs(layerspanelMain.SelectedLayerIndex));
        }

        private void btnMoveLayerDown_Click(object sender, EventArgs e)
        {
            this.fBelrorelBitmap.BelrorelLayer.Move(this.layerspanelMain.SelectedLayerIndex, -1);
            lip_Selected(iLips[0], new LayerSelectedEventArgs(layerspanelMain.SelectedLayerIndex));
        }

        public event LayerSelectedEventHandler LayerSelected;

        public int GetSelectedLayerNumber()
        {
            return this.layerspanelMain.SelectedLayerIndex;
        }

        public void SelectLayer(Int32 layerIndex)
        {
            // Ignored while a selection is running; iLips[0] is read as the sender, so at least
            // one panel must exist.
            if (!iSuspendLayerChangeEvent) lip_Selected(iLips[0], new LayerSelectedEventArgs(layerIndex));
        }

        private void layerspanelMain_Click(object sender, EventArgs e)
        {

        }

        private void layerspanelMain_MouseDown(object sender, MouseEventArgs e)
        {
            lblFormCaption.Select();
            lblFormCaption.Focus();
            layerspanelMain.Select();
            layerspanelMain.Focus();
            layerspanelMain.btnHideAllLayers.Select();
            layerspanelMain.btnHideAllLayers.Focus();
            layerspanelMain.Select();
            layerspanelMain.Focus();
        }

        private void btnDeselectLayer_Click(object sender, EventArgs e)
        {
            DeselectAllLayers();
        }

        public void DeselectAllLayers()
        {
            // Skipped while a selection is in progress, so a listener calling it from
            // LayerSelected has no effect.
            if (!iSuspendLayerChangeEvent)
            {
                iSuspendLayerChangeEvent = true;
                this.btnLayerDelete.Enabled = false;
                this.btnMoveLayerUp.Enabled = false;
                this.btnMoveLayerDown.Enabled = false;

                foreach (BelrorelImageLayerInfoPanel lip in iLips)
                {
                    lip.IsSelected = false;
                }
                LayerSelectedEventArgs eSelected = new LayerSelectedEventArgs(-1);
                if (LayerSelected != null) LayerSelected(this, eSelected);

                this.layerspanelMain.SelectedLayerIndex = -1;
                // The buttons are disabled once more after the listeners have run, so nothing they
                // enabled stays on.
                this.btnLayerDelete.Enabled = false;
                btnMoveLayerUp.Enabled = false;
                btnMoveLayerDown.Enabled = false;
                btnRevealAllHiddenLayers.Enabled = false;
                iSuspendLayerChangeEvent = false;
            }
        }
    }
}
