namespace EventAlbumMaker
{
    using PelsaNex.Controls;
    using PelsaNex.Controls.Forms;
    using PelsaNex.Controls.Imaging;
    using PelsaNex.Draw;
    using PelsaNex.Lng;
    using PelsaNex.Utils.Debugging;
    using PelsaNex.Utils.Debugging.DebugHistory;
    using PelsaNex.Utils.WindowsForm;
    using Pixel.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    /// <summary>
    /// Floating tool window for adjusting blending value, layer opacity and blending mask oversize
    /// of the attached image box, with buttons to accept or discard the layer edit.
    /// </summary>
    public class FormLayerBlending : FloatingToolForm
    {
        /// <summary>
        /// Set while values are assigned from code so the track bar change handlers can skip their
        /// updates instead of reacting to those assignments.
        /// </summary>
        private bool iSuspendEventProcessing;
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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void trackBarLayerOpacity_ValueChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void trackBarBlendingMaskOversize_ValueChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormLayerBlending()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LayerBlendingForm_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnShown(EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCaption(string txt)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOpacity(int opacityValue)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MaskOversizeMode(bool enabled)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ZeroBlendingParams()
        {
        }

        public BelrorelImageBox AttachedBelrorelImageBox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }
}
