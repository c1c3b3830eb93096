namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when pixel access needs a locked bitmap but no lock is held. It derives from
    /// BelrorelException and offers the three usual constructors, including one that wraps an inner
    /// exception.
    /// </summary>
    public class BitmapNotLockedException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapNotLockedException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapNotLockedException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapNotLockedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
