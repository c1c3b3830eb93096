namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when a bitmap library name is not recognised. It derives from BelrorelException and
    /// offers the three usual constructors, including one that wraps an inner exception.
    /// </summary>
    public class InvalidBitmapLibraryNameException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InvalidBitmapLibraryNameException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InvalidBitmapLibraryNameException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InvalidBitmapLibraryNameException(string message, Exception innerException) : base(message, innerException) { }
    }
}
