namespace PelsaNex.ImageProcessor.Algorithms
{
    using PelsaNex.ImageProcessor;
    using PelsaNex.ImageProcessor.Bitmaps;

    /// <summary>
    /// Simple resize algorithm.
    /// </summary>
    public static class SimpleResize
    {
	    /// <summary>
        /// Resizes the source DotNet wrapper bitmap into the destination bitmap.
	    /// </summary>
	    /// <param name="dstBmp">The destination bitmap.</param>
	    /// <param name="srcBmp">The source bitmap.</param>
        public static void Apply(DotNetBitmapWrapper dstBmp, DotNetBitmapWrapper srcBmp)
        {
            
        }

        /// <summary>
        /// Resizes a color component of the source DotNet wrapper bitmap into the destination bitmap.
        /// </summary>
        /// <param name="dstBmp">The destination bitmap.</param>
        /// <param name="srcBmp">The source bitmap.</param>
        /// <param name="colorComponent">The color component.</param>
        public static void Apply(DotNetBitmapWrapper dstBmp, DotNetBitmapWrapper srcBmp, int colorComponent)
        {
            
        }

        /// <summary>
        /// Resizes the source segmented bitmap into the destination bitmap.
        /// </summary>
        /// <param name="dstBmp">The destination bitmap.</param>
        /// <param name="srcBmp">The source bitmap.</param>
        internal static void Apply(BelrorelSegmentedBitmap dstBmp, BelrorelSegmentedBitmap srcBmp)
        {
        }
    }
}
