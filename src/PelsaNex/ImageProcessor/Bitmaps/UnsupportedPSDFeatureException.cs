namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a Photoshop file uses a feature that is not handled. It derives from
    /// BelrorelException and offers the three usual constructors, including one that wraps an inner
    /// exception.
    /// </summary>
    public class UnsupportedPSDFeatureException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnsupportedPSDFeatureException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnsupportedPSDFeatureException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnsupportedPSDFeatureException(string message, Exception innerException) : base(message, innerException) { }
    }
}
