namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown for an internal failure inside a bitmap library. It derives from BelrorelException
    /// and offers the three usual constructors, including one that wraps an inner exception.
    /// </summary>
    public class InternalBitmapLibraryException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InternalBitmapLibraryException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InternalBitmapLibraryException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InternalBitmapLibraryException(string message, Exception innerException) : base(message, innerException) { }
    }
}
