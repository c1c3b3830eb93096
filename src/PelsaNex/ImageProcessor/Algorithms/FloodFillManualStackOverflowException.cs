namespace PelsaNex.ImageProcessor.Algorithms
{
    using System;
    using PelsaNex.Utils.Debugging;

    /// <summary>
    /// Thrown when the explicit position stack used by the flood fill runs out of room. It derives
    /// from BelrorelException and offers the three usual exception constructors.
    /// </summary>
    public class FloodFillManualStackOverflowException : BelrorelException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FloodFillManualStackOverflowException() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FloodFillManualStackOverflowException(string message) : base(message) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FloodFillManualStackOverflowException(string message, Exception innerException) : base(message, innerException) { }
    }
}
