namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a bitmap file format cannot be handled. It derives from BelrorelException and
    /// offers the three usual constructors, including one that wraps an inner exception.
    /// </summary>
    public class BitmapFormatNotSupportedException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFormatNotSupportedException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFormatNotSupportedException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFormatNotSupportedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
