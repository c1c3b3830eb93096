/*
 * Draws lines and outlined rectangles onto a Graphics with raw GDI calls in XOR mode. Draw sets up
 * the device context, runs the shape's callback, then undoes its setup in reverse order and
 * releases the context. Because XOR with the same pen twice gives back the first pixels, drawing a
 * shape a second time erases it.
 */
using System;
using System.Drawing;

namespace PelsaNex.Utils.Win32
{
    public static class GDIXorDrawing
    {
        public static void DrawLine(Graphics gr, Defines.GDI.PenStyles penStyle, int xStart, int yStart, int xEnd, int yEnd)
        {
            Draw(gr, penStyle, hdc =>
            {
                Functions.MoveToEx(hdc, xStart, yStart, IntPtr.Zero);
                Functions.LineTo(hdc, xEnd, yEnd);
            });
        }

        public static void DrawRectangle(Graphics gr, Defines.GDI.PenStyles penStyle, int x, int y, int width, int height)
        {
            Draw(gr, penStyle, hdc =>
            {
                IntPtr oldBrush = Functions.SelectObject(hdc, Functions.GetStockObject(Defines.GDI.NULL_BRUSH));
                Functions.Rectangle(hdc, x, y, x + width, y + height);
                Functions.SelectObject(hdc, oldBrush);
            });
        }

        /// <summary>
        /// Draws with a white pen in R2_XORPEN mode, which inverts the pixels under the pen.
        /// </summary>
        private static void Draw(Graphics gr, Defines.GDI.PenStyles penStyle, Action<IntPtr> draw)
        {
            IntPtr hdc = gr.GetHdc();
            IntPtr pen = Functions.CreatePen(penStyle, 1, 0xFFFFFF);
            IntPtr oldPen = Functions.SelectObject(hdc, pen);
            int oldMode = Functions.SetROP2(hdc, Defines.GDI.R2_XORPEN);
            draw(hdc);
            // The mode and old pen are restored before the pen is deleted, since a pen still
            // selected into a device context must not be deleted.
            Functions.SetROP2(hdc, oldMode);
            Functions.SelectObject(hdc, oldPen);
            Functions.DeleteObject(pen);
            gr.ReleaseHdc(hdc);
        }
    }
}
