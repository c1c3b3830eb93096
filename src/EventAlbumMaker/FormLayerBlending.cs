/*
 * Shows a floating tool window with three track bars that edit the layer settings of an attached
 * image box: blending radius, layer opacity and mask oversize. Each change first updates its value
 * label. Unless processing is suspended or no box is attached, the value is then written into the
 * box's LayerEditParams and RefreshLayerEdit is called. The owner attaches the box through
 * AttachedBelrorelImageBox and can set values without writing them back through SetOpacity and
 * ZeroBlendingParams. Enter and Escape press the accept and discard buttons.
 */
namespace EventAlbumMaker
{
    using PelsaNex.Controls;
    using PelsaNex.Controls.Forms;
    using PelsaNex.Controls.Imaging;
    using PelsaNex.Lng;
    using PelsaNex.Utils.Debugging;
    using PelsaNex.Utils.Debugging.DebugHistory;
    using Pixel.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class FormLayerBlending : FloatingToolForm
    {
        /// <summary>
        /// Set while values are changed from code, so that the ValueChanged handlers then update
        /// only their labels and leave the image box alone.
        /// </summary>
        private bool iSuspendEventProcessing;
        /// <summary>
        /// Image box that receives the edits; while null, moving a bar changes only the labels.
        /// </summary>
        private BelrorelImageBox fAttachedBelrorelImageBox;
        private IContainer components;
        public Button btnDiscardLayerEdit;
        public Button btnAcceptLayerEdit;
        private Label lblConstBlendingValue;
        private TrackBar trackbarBlendingValue;
        private Label lblDynBlendingValue;
        private Label lblDynLayerOpacity;
        private TrackBar trackBarLayerOpacity;
        private Label lblConstLayerOpacity;
        private Label lblDynBlendingMaskOversize;
        private TrackBar trackBarBlendingMaskOversize;
        private Label lblConstBlendingMaskOversize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void trackbarBlendingValue_ValueChanged(object sender, EventArgs e)
        {
            // The label is set before the guard, so it also follows values set from code while
            // processing is suspended.
            lblDynBlendingValue.Text = trackbarBlendingValue.Value.ToString();
            if (iSuspendEventProcessing || fAttachedBelrorelImageBox == null) return;
            fAttachedBelrorelImageBox.LayerEditParams.LayerBlendingRadius = trackbarBlendingValue.Value;
            fAttachedBelrorelImageBox.RefreshLayerEdit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void trackBarLayerOpacity_ValueChanged(object sender, EventArgs e)
        {
            // The bar runs from 0 to 100; a value of 75 is shown as "75%" and stored in
            // LayerOpacity as 75.
            lblDynLayerOpacity.Text = trackBarLayerOpacity.Value + "%";
            if (iSuspendEventProcessing || fAttachedBelrorelImageBox == null) return;
            fAttachedBelrorelImageBox.LayerEditParams.LayerOpacity = trackBarLayerOpacity.Value;
            fAttachedBelrorelImageBox.RefreshLayerEdit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void trackBarBlendingMaskOversize_ValueChanged(object sender, EventArgs e)
        {
            lblDynBlendingMaskOversize.Text = trackBarBlendingMaskOversize.Value.ToString();
            if (iSuspendEventProcessing || fAttachedBelrorelImageBox == null) return;
            fAttachedBelrorelImageBox.LayerEditParams.LayerBlendingMaskOversize = trackBarBlendingMaskOversize.Value;
            fAttachedBelrorelImageBox.RefreshLayerEdit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormLayerBlending()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LayerBlendingForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview is on, so these keys reach the form even while a track bar has focus.
            // PerformClick raises the button's Click as a mouse click would.
            if (e.KeyChar == (char)Keys.Enter) btnAcceptLayerEdit.PerformClick();
            else if (e.KeyChar == (char)Keys.Escape) btnDiscardLayerEdit.PerformClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new Container();
            this.btnDiscardLayerEdit = new Button { Text = "Discard", Location = new System.Drawing.Point(116, 168), Size = new System.Drawing.Size(80, 24) };
            this.btnAcceptLayerEdit = new Button { Text = "Accept", Location = new System.Drawing.Point(30, 168), Size = new System.Drawing.Size(80, 24) };
            this.lblConstBlendingValue = new Label { Text = "Blending", Location = new System.Drawing.Point(6, 24), Size = new System.Drawing.Size(80, 16) };
            this.lblDynBlendingValue = new Label { Text = "0", Location = new System.Drawing.Point(170, 24), Size = new System.Drawing.Size(40, 16) };
            this.trackbarBlendingValue = new TrackBar { AutoSize = false, Maximum = 200, TickStyle = TickStyle.None, Location = new System.Drawing.Point(6, 40), Size = new System.Drawing.Size(204, 24) };
            this.lblConstLayerOpacity = new Label { Text = "Layer opacity", Location = new System.Drawing.Point(6, 68), Size = new System.Drawing.Size(100, 16) };
            this.lblDynLayerOpacity = new Label { Text = "100%", Location = new System.Drawing.Point(170, 68), Size = new System.Drawing.Size(40, 16) };
            this.trackBarLayerOpacity = new TrackBar { AutoSize = false, Maximum = 100, Value = 100, TickStyle = TickStyle.None, Location = new System.Drawing.Point(6, 84), Size = new System.Drawing.Size(204, 24) };
            this.lblConstBlendingMaskOversize = new Label { Text = "Mask oversize", Location = new System.Drawing.Point(6, 112), Size = new System.Drawing.Size(100, 16) };
            this.lblDynBlendingMaskOversize = new Label { Text = "0", Location = new System.Drawing.Point(170, 112), Size = new System.Drawing.Size(40, 16) };
            this.trackBarBlendingMaskOversize = new TrackBar { AutoSize = false, Maximum = 100, TickStyle = TickStyle.None, Location = new System.Drawing.Point(6, 128), Size = new System.Drawing.Size(204, 24) };
            this.trackbarBlendingValue.ValueChanged += new EventHandler(this.trackbarBlendingValue_ValueChanged);
            this.trackBarLayerOpacity.ValueChanged += new EventHandler(this.trackBarLayerOpacity_ValueChanged);
            this.trackBarBlendingMaskOversize.ValueChanged += new EventHandler(this.trackBarBlendingMaskOversize_ValueChanged);
            this.KeyPreview = true;
            this.KeyPress += new KeyPressEventHandler(this.LayerBlendingForm_KeyPress);
            this.ClientSize = new System.Drawing.Size(216, 200);
            this.Controls.AddRange(new Control[] { btnDiscardLayerEdit, btnAcceptLayerEdit, lblConstBlendingValue, lblDynBlendingValue, trackbarBlendingValue,
                lblConstLayerOpacity, lblDynLayerOpacity, trackBarLayerOpacity, lblConstBlendingMaskOversize, lblDynBlendingMaskOversize, trackBarBlendingMaskOversize });
            this.Caption = "Layer blending";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            trackbarBlendingValue.Focus();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCaption(string txt)
        {
            this.Caption = txt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOpacity(int opacityValue)
        {
            // The value must lie within 0 to 100, the bar's range, or TrackBar throws
            // ArgumentOutOfRangeException. The flag keeps the resulting ValueChanged from writing
            // to the image box.
            iSuspendEventProcessing = true;
            trackBarLayerOpacity.Value = opacityValue;
            iSuspendEventProcessing = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MaskOversizeMode(bool enabled)
        {
            // The bar and its caption are switched together; the value label keeps its state.
            trackBarBlendingMaskOversize.Enabled = lblConstBlendingMaskOversize.Enabled = enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ZeroBlendingParams()
        {
            iSuspendEventProcessing = true;
            // Restores the designer defaults, with both blending bars at 0 and opacity at 100. The
            // labels update through ValueChanged, but the image box is not changed.
            trackbarBlendingValue.Value = trackBarBlendingMaskOversize.Value = 0;
            trackBarLayerOpacity.Value = 100;
            iSuspendEventProcessing = false;
        }

        public BelrorelImageBox AttachedBelrorelImageBox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fAttachedBelrorelImageBox;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fAttachedBelrorelImageBox = value;
            }
        }
    }
}
