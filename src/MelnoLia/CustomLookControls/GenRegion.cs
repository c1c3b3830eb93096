using System.Drawing;
using System.Drawing.Imaging;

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
            return null;
        }
        #endregion

        /// <summary>
        /// Creates a <see cref=" System.Drawing.Region"/> object from a <see cref="System.Drawing.Bitmap"/>
        /// using the transparent color.
        /// </summary>
        public static Region CreateRegionFromBitmap(Bitmap bmp)
        {
            return null;
        }
    }
}
