using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace MelnoLia.CustomLookControls
{
    /// <summary>
    /// <para>Creates a region for a form based on a image where the transparentColor 
    /// will be used for the region's hole.  The exact color will be used thus for certain
    /// color schemes (8bit.. ) it could work unpredictably.</para>
    /// </summary>
    internal static class GenRegion
    {
        #region CreateRegionFromFrame
        /// <summary>
        /// Builds a window region from a bitmap, where pixels of transparentColor become holes. The
        /// colour match is exact, so colours changed by palette reduction will not match.
        /// </summary>
        public static Region CreateRegionFromBitmap(Bitmap bmp, Color transparentColor)
        {
            // Each horizontal run of kept pixels in a row becomes a one-pixel-high rectangle.
            Rectangle bounds = new Rectangle(0, 0, bmp.Width, bmp.Height);
            BitmapData data = bmp.LockBits(bounds, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] row = new int[bmp.Width];
            using (GraphicsPath path = new GraphicsPath())
            {
                try
                {
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                        for (int x = 0; x < row.Length; x++)
                        {
                            int start = x;
                            while (x < row.Length && !IsTransparent(row[x], transparentColor))
                                x++;
                            if (x > start)
                                path.AddRectangle(new Rectangle(start, y, x - start, 1));
                        }
                    }
                }
                finally
                {
                    bmp.UnlockBits(data);
                }
                return new Region(path);
            }
        }

        /// <summary>
        /// A fully transparent colour (alpha 0) matches every pixel of alpha 0, whatever its RGB.
        /// </summary>
        private static bool IsTransparent(int argb, Color transparentColor)
        {
            return transparentColor.A == 0 ? (argb >> 24) == 0 : argb == transparentColor.ToArgb();
        }
        #endregion

        /// <summary>
        /// Creates a <see cref=" System.Drawing.Region"/> object from a <see cref="System.Drawing.Bitmap"/>
        /// using the transparent color.
        /// </summary>
        public static Region CreateRegionFromBitmap(Bitmap bmp)
        {
            return CreateRegionFromBitmap(bmp, Color.Transparent);
        }
    }
}
