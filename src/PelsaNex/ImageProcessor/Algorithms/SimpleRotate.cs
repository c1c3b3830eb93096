using System;
using System.Windows.Forms;

namespace PelsaNex.ImageProcessor.Algorithms
{
    public static class SimpleRotate
    {
        /// <summary>
        /// Always returns null, whatever the source bitmap and angle.
        /// </summary>
        internal static PelsaNex.ImageProcessor.Bitmaps.BelrorelSegmentedBitmap Apply(PelsaNex.ImageProcessor.Bitmaps.BelrorelSegmentedBitmap srcBmp, Double angleDegrees)
        {
            return null;
        }
    }
}
