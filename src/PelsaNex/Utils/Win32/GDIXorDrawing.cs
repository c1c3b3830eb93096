using System.Drawing;

namespace PelsaNex.Utils.Win32
{
    /// <summary>
    /// XOR drawing helpers. Drawing the same shape twice in XOR mode restores the pixels
    /// underneath.
    /// </summary>
    public static class GDIXorDrawing
    {
        public static void DrawLine(Graphics gr, Defines.GDI.PenStyles penStyle, int xStart, int yStart, int xEnd, int yEnd)
        {
        }

        /// <summary>
        /// The rectangle is given by its top-left corner plus width and height.
        /// </summary>
        public static void DrawRectangle(Graphics gr, Defines.GDI.PenStyles penStyle, int x, int y, int width, int height)
        {
        }
    }
}
