namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a bitmap file path does not exist. It derives from BelrorelException and offers
    /// the three usual constructors, including one that wraps an inner exception.
    /// </summary>
    public class BitmapFileNotFoundException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFileNotFoundException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFileNotFoundException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFileNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
