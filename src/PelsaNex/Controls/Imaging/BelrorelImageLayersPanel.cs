using System;
using System.Drawing;
using System.Windows.Forms;
using PelsaNex.ImageProcessor.Bitmaps;
using EventAlbumMaker;

namespace PelsaNex.Controls.Imaging
{
    /// <summary>
    /// The list of a page's layer panels, the top layer first; SelectedLayerIndex is the index of
    /// the selected layer in the bitmap (0 at the bottom), -1 for none.
    /// </summary>
    public class BelrorelImageLayersPanel : UserControl
    {
        private Panel iContainer;
        private int fSelectedLayerIndex = -1;
        public Button btnHideAllLayers;

        /// <summary>Raised with the layer index when the user picks a layer with the arrow keys.</summary>
        public event LayerSelectedEventHandler SelectLayer;

        public BelrorelImageLayersPanel()
        {
            iContainer = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = SystemColors.Window };
            iContainer.ControlAdded += (s, e) =>
            {
                e.Control.SetBounds(0, (iContainer.Controls.Count - 1) * e.Control.Height + iContainer.AutoScrollPosition.Y, iContainer.ClientSize.Width, e.Control.Height);
                e.Control.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            };
            btnHideAllLayers = new Button { Dock = DockStyle.Bottom, Height = 22, Text = "Hide all layers" };
            btnHideAllLayers.Click += (s, e) =>
            {
                foreach (BelrorelImageLayerInfoPanel lp in iContainer.Controls)
                    if (lp.BelrorelLayer.IsVisible) lp.EyeClickSimulate();
            };
            Controls.Add(iContainer);
            Controls.Add(btnHideAllLayers);
        }

        public Control.ControlCollection PanelContainer
        {
            get { return iContainer.Controls; }
        }

        /// <summary>Layer index of the selected layer; setting it marks that layer's panel.</summary>
        public int SelectedLayerIndex
        {
            get { return fSelectedLayerIndex; }
            set
            {
                fSelectedLayerIndex = Math.Max(-1, Math.Min(iContainer.Controls.Count - 1, value));
                foreach (BelrorelImageLayerInfoPanel lp in iContainer.Controls)
                    lp.IsSelected = lp.LayerIndex == fSelectedLayerIndex;
            }
        }

        /// <summary>The old layer panels go when the owner takes the list away to build new ones.</summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (Parent == null)
                while (iContainer.Controls.Count > 0)
                    iContainer.Controls[0].Dispose();
            base.OnParentChanged(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            int step = keyData == Keys.Up ? 1 : keyData == Keys.Down ? -1 : 0;
            int index = fSelectedLayerIndex + step;
            if (step == 0 || index < 0 || index >= iContainer.Controls.Count)
                return base.ProcessCmdKey(ref msg, keyData);
            SelectedLayerIndex = index;
            if (SelectLayer != null) SelectLayer(this, new LayerSelectedEventArgs(index));
            return true;
        }
    }

    /// <summary>
    /// One layer of the list: its visibility (the eye) and name; a click selects it.
    /// </summary>
    public class BelrorelImageLayerInfoPanel : UserControl
    {
        private BelrorelLayer fLayer;
        private object iSyncRoot;
        private int fLayerIndex;
        private bool fIsSelected;
        private CheckBox chkEye;
        private Label lblName;

        public event LayerSelectedEventHandler SelectLayer;
        public event EventHandler LayerNameChanged;
        public event EventHandler EyeClick;

        public BelrorelImageLayerInfoPanel(BelrorelLayer layer, object syncRoot, int layerIndex)
        {
            fLayer = layer;
            iSyncRoot = syncRoot ?? new object();
            fLayerIndex = layerIndex;
            Height = 26;
            chkEye = new CheckBox { Location = new Point(4, 4), Size = new Size(18, 18), Checked = layer.IsVisible };
            chkEye.Click += (s, e) => EyeClickSimulate();
            lblName = new Label { Location = new Point(26, 0), Height = 26, Width = 400, TextAlign = ContentAlignment.MiddleLeft, Text = layer.BelrorelName.Name };
            lblName.Click += (s, e) => OnClick(e);
            Controls.Add(chkEye);
            Controls.Add(lblName);
            BorderStyle = BorderStyle.FixedSingle;
        }

        public BelrorelLayer BelrorelLayer { get { return fLayer; } }
        public int LayerIndex { get { return fLayerIndex; } }

        public bool IsSelected
        {
            get { return fIsSelected; }
            set { fIsSelected = value; BackColor = value ? SystemColors.Highlight : SystemColors.Window; lblName.ForeColor = value ? SystemColors.HighlightText : SystemColors.WindowText; }
        }

        /// <summary>Shows or hides the layer, as a click on the eye does.</summary>
        public void EyeClickSimulate()
        {
            lock (iSyncRoot)
                fLayer.IsVisible = !fLayer.IsVisible;
            chkEye.Checked = fLayer.IsVisible;
            if (EyeClick != null) EyeClick(this, EventArgs.Empty);
        }

        protected override void OnClick(EventArgs e)
        {
            for (Control c = Parent; c != null; c = c.Parent)
                if (c is BelrorelImageLayersPanel) ((BelrorelImageLayersPanel)c).SelectedLayerIndex = fLayerIndex;
            if (SelectLayer != null) SelectLayer(this, new LayerSelectedEventArgs(fLayerIndex));
            base.OnClick(e);
        }
    }
}
