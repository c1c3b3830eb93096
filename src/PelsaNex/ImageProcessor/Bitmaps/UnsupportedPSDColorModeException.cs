namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a Photoshop file uses a colour mode that is not handled. It derives from
    /// BelrorelException and offers the three usual constructors, including one that wraps an inner
    /// exception.
    /// </summary>
    public class UnsupportedPSDColorModeException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnsupportedPSDColorModeException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnsupportedPSDColorModeException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnsupportedPSDColorModeException(string message, Exception innerException) : base(message, innerException) { }
    }
}
