using System;
using System.Windows.Forms;

namespace PelsaNex.ImageProcessor.Algorithms
{
    public static class SimpleRotate
    {
        /// <summary>
        /// Returns a new bitmap holding the source turned clockwise by the angle about its centre,
        /// large enough for the whole turned source; uncovered pixels are 0.
        /// </summary>
        internal static PelsaNex.ImageProcessor.Bitmaps.BelrorelSegmentedBitmap Apply(PelsaNex.ImageProcessor.Bitmaps.BelrorelSegmentedBitmap srcBmp, Double angleDegrees)
        {
            double a = angleDegrees * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
            int w = srcBmp.Width, h = srcBmp.Height;
            int nW = (int)Math.Round(Math.Abs(w * cos) + Math.Abs(h * sin));
            int nH = (int)Math.Round(Math.Abs(w * sin) + Math.Abs(h * cos));
            var res = new PelsaNex.ImageProcessor.Bitmaps.BelrorelSegmentedBitmap(nW, nH);
            for (int y = 0; y < nH; y++)
                for (int x = 0; x < nW; x++)
                {
                    double dx = x + 0.5 - nW / 2.0, dy = y + 0.5 - nH / 2.0;
                    int sx = (int)Math.Floor(dx * cos + dy * sin + w / 2.0);
                    int sy = (int)Math.Floor(-dx * sin + dy * cos + h / 2.0);
                    res.Data[x, y] = (byte)srcBmp.GetPixel(sx, sy);
                }
            return res;
        }
    }
}
