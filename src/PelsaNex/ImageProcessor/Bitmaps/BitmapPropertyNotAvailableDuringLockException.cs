namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a bitmap property is read while the bitmap is locked and the property cannot be
    /// provided then. It derives from BelrorelException and has the three usual constructors.
    /// </summary>
    public class BitmapPropertyNotAvailableDuringLockException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapPropertyNotAvailableDuringLockException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapPropertyNotAvailableDuringLockException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapPropertyNotAvailableDuringLockException(string message, Exception innerException) : base(message, innerException) { }
    }
}
