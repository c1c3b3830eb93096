using System.Drawing;

namespace MelnoLia.CustomLookControls
{
    /// <summary>
    /// Public entry points for building a window region from a bitmap.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Creates a <see cref=" System.Drawing.Region"/> object from a <see cref="System.Drawing.Bitmap"/>
        /// using a color to be used as the transparent color.
        /// </summary>
        /// <param name="bmp">Bitmap</param>
        /// <param name="transparentColor">Color</param>
        public static Region CreateRegionFromBitmap(Bitmap bmp, Color transparentColor)
        {
            return GenRegion.CreateRegionFromBitmap(bmp, transparentColor);
        }

        /// <summary>
        /// Creates a <see cref=" System.Drawing.Region"/> object from a <see cref="System.Drawing.Bitmap"/>
        /// using the transparent color.
        /// </summary>
        public static Region CreateRegionFromBitmap(Bitmap bmp)
        {
            return GenRegion.CreateRegionFromBitmap(bmp);
        }
    }
}
