namespace PelsaNex.ImageProcessor.Transforms
{
    using PelsaNex.ImageProcessor;
    using PelsaNex.ImageProcessor.Bitmaps;
    using System.Drawing;
    using System.Threading;

    /// <summary>
    /// Bitmap resize transform.
    /// </summary>
    public class PolyImageProResizeTransform : ResizeTransform
    {
        PolyImageProBitmapProvider iPolyBitmapProvider = null;
        
        /// <summary>
        /// Applies the resize transform
        /// </summary>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        public override void Apply (int newWidth, int newHeight, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {

        }

        /// <summary>
        /// Takes the name of the failing function together with the session value it was called
        /// with.
        /// </summary>
        private void ThrowPolyException (string functionName, uint polySession)
        {
        }

        private void ResizeProc (object resizeParams) 
        {
        }
    }
}
