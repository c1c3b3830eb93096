namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a layer operation is requested from a bitmap library that has no layers
    /// implemented. It derives from BelrorelException and has the three usual constructors.
    /// </summary>
    public class BitmapLibraryNoLayersImplementedException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapLibraryNoLayersImplementedException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapLibraryNoLayersImplementedException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapLibraryNoLayersImplementedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
