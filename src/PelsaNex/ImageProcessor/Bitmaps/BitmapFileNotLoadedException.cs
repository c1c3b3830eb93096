namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a bitmap is used before it has been loaded. It derives from BelrorelException
    /// and offers the three usual constructors, including one that wraps an inner exception.
    /// </summary>
    public class BitmapFileNotLoadedException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFileNotLoadedException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFileNotLoadedException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapFileNotLoadedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
