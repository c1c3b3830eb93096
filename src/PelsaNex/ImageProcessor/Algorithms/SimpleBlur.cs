namespace PelsaNex.ImageProcessor.Algorithms
{
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using PelsaNex.ImageProcessor.Bitmaps;

    /// <summary>
    /// Box blur over a square of the given radius. One overload restricts the blur to a single
    /// colour component.
    /// </summary>
    public static class SimpleBlur
    {
        /// <summary>
        /// The same BGRA byte order as a 32bpp ARGB pixel in memory. The field order must stay as
        /// written for pointer overlays.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PixelDataArgb
        {
            public byte Blue;
            public byte Green;
            public byte Red;
            public byte Alpha;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private PixelDataArgb(byte blue, byte green, byte red, byte alpha) : this() { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Apply(int radius, DotNetBitmapWrapper sourceBitmap) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Apply(int radius, DotNetBitmapWrapper sourceBitmap, int colorComponent) { }

        /// <summary>
        /// precompSums holds uint sums of byte values. Each value is at most 255, so a uint sum
        /// stays exact for up to about 16.8 million values. pixelOffset selects the byte within
        /// each pixel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe static void SimpleBlurSpeedOptimProc(byte* pSourceBits, int stride, int sW, int sH, uint[] precompSums, int radius, int colorComponent, int pixelOffset) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Apply(int radius, BelrorelSegmentedBitmap sourceBitmap) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SimpleBlurSpeedOptimProc(BelrorelSegmentedBitmap sourceBitmap, int sW, int sH, uint[] precompSums, int radius, int colorComponent, int pixelOffset) { }
    }
}
