/*
 * A panel that paints NoBackgroundColor with an alpha taken from Transparency, so the parent shows
 * through in proportion. The constructor starts fully transparent, which matches the initial
 * Transparency of 100.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelsaNex.Controls.Containers
{
    public enum BackgroundDrawMode
    {
        Normal,
        None
    }

    /// <summary>
    /// A panel that lets its parent show through (e.g. the bar's scroll zones); Transparency is the percentage.
    /// </summary>
    public class TransparentPanel : Panel
    {
        private int iTransparency = 100;

        public TransparentPanel()
        {
            // This style must be on before the next line, because a control refuses a transparent
            // BackColor without it.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        public BackgroundDrawMode BackgroundDrawMode { get; set; }
        /// <summary>
        /// Read only when Transparency is set, so set this colour first.
        /// </summary>
        public Color NoBackgroundColor { get; set; }
        public int OffsetImagePosX { get; set; }
        public int OffsetImagePosY { get; set; }

        [Editor(typeof(TransparentPanelTransparencyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public int Transparency
        {
            get { return iTransparency; }
            // Alpha is 255 * (100 - value) / 100: 100 gives 0 (see-through), 0 gives 255 (opaque),
            // 40 gives 153. Values outside 0..100 give an alpha outside 0..255, which
            // Color.FromArgb rejects.
            set { BackColor = Color.FromArgb(255 * (100 - value) / 100, NoBackgroundColor); iTransparency = value; Invalidate(); }
        }
    }
}
