namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when there is not enough memory to create or process a bitmap. It derives from
    /// BelrorelException and offers the three usual constructors, including one that wraps an inner
    /// exception.
    /// </summary>
    public class BitmapInsufficientMemoryException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapInsufficientMemoryException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapInsufficientMemoryException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapInsufficientMemoryException(string message, Exception innerException) : base(message, innerException) { }
    }
}
