/*
 * Replaces the standard button look: OnPaint never calls the base painting, so each paint fills
 * the control with a vertical gradient, frames it and draws the text itself.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelsaNex.Controls.Buttons
{
    /// <summary>
    /// Button painted with a glossy blue gradient and a thin frame.
    /// </summary>
    public class AquaButton : Button
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            // One pixel short on each side because DrawRectangle covers width + 1 by height + 1
            // pixels, so the frame of a 100×30 button runs from (0,0) to (99,29).
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            // Disabled outranks focus, so a focused but disabled button still ends in Gainsboro.
            Color bottom = !Enabled ? Color.Gainsboro : (Focused ? Color.DeepSkyBlue : Color.LightSkyBlue);
            using (LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.White, bottom, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(brush, bounds);
            e.Graphics.DrawRectangle(Pens.SteelBlue, bounds);
            TextRenderer.DrawText(e.Graphics, Text, Font, bounds, Enabled ? ForeColor : SystemColors.GrayText,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
