namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a bitmap's pixel format cannot be processed. It derives from BelrorelException
    /// and offers the three usual constructors, including one that wraps an inner exception.
    /// </summary>
    public class BitmapUnsupportedPixelFormatException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapUnsupportedPixelFormatException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapUnsupportedPixelFormatException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapUnsupportedPixelFormatException(string message, Exception innerException) : base(message, innerException) { }
    }
}
