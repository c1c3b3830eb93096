namespace PelsaNex.ImageProcessor.Transforms
{
    using System.Threading;

	using PelsaNex.ImageProcessor;
	using PelsaNex.ImageProcessor.Algorithms;
    using PelsaNex.ImageProcessor.Bitmaps;
	using PelsaNex.ImageProcessor.PhotoshopFile;
	using System.Drawing;
	using System.Drawing.Imaging;
	
    /// <summary>
    /// Rotates the DotNet bitmap image.
    /// </summary>
    public class DotNetBitmapSimpleRotateTransform : SimpleRotateTransform
    {
        /// <summary>
        /// Starts null. The provider of the .NET bitmap that the simple rotation works on.
        /// </summary>
        DotNetBitmapProvider iDotNetBitmapProvider = null;

        internal DotNetBitmapSimpleRotateTransform(IBitmapProvider bitmap) : base(bitmap)
        {
            iDotNetBitmapProvider = bitmap as DotNetBitmapProvider;
        }

        /// <summary>
        /// Applies the simple rotate transformation.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="mtExecution">The multithreaded execution method.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        public override void Apply (SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            // The whole bitmap moves at once, so the procedure runs as a single band.
            TransformsProvider.Execute(mtExecution, mtPriority, 1, SimpleRotateProc, (from, to) => rotateMode);
        }

        /// <summary>
        /// The simple rotate procedure for multithread processing.
        /// </summary>
        /// <param name="rotateParams">The parameters of rotation.</param>
        private void SimpleRotateProc (object rotateParams)
        {
            iDotNetBitmapProvider.AssignNewDotNetBitmapWrapper(
                RotateToNew(iDotNetBitmapProvider.GetDirectDotNetBitmapWrapperReference(), (SimpleRotateMode)rotateParams));
        }
    }
}
