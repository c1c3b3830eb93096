namespace PelsaNex.ImageProcessor.Transforms
{
    using PelsaNex.ImageProcessor;
    using PelsaNex.ImageProcessor.Bitmaps;
    using System.Threading;

    /// <summary>
    /// Rotates the PSD bitmap.
    /// </summary>
    public class PhotoshopFileSimpleRotateTransform : SimpleRotateTransform
    {
        /// <summary>
        /// Starts null. The PSD provider whose background, layers and layer rectangles the rotation
        /// moves.
        /// </summary>
        private PSDBitmapProvider iPSDBitmapProvider = null;

        /// <summary>
        /// Applies the simple rotate transformation to the bitmap.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        public override void Apply (SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {

        }

        /// <summary>
        /// Applies the simple rotate transformation to a new bitmap.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        /// <returns>Bitmap rotated by transformation</returns>
        public override DotNetBitmapWrapper ApplyToNewDotNetBitmapWrapper (SimpleRotateMode rotateMode,
            MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            return null;
        }

        /// <summary>
        /// Rotates the only background.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        private void SimpleRotateOnlyBackground (SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {

        }

        /// <summary>
        /// Rotates all layers including the background.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        private void SimpleRotateAllLayers (SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {

        }

        /// <summary>
        /// Calculates the position of a rectangle after the rotation.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="centerX">The X coordinate of the rotation center.</param>
        /// <param name="centerY">The Y coordinate of the rotation center.</param>
        /// <param name="offsetX">The offset in X direction.</param>
        /// <param name="offsetY">The offset in Y direction.</param>
        /// <param name="rectX">The X coordinate of the rectangle.</param>
        /// <param name="rectY">The Y coordinate of the rectangle.</param>
        /// <param name="rectW">The width of the rectangle.</param>
        /// <param name="rectH">The height of the rectangle.</param>
        /// <param name="rotatedRectX">The X coordinate of the rotated rectangle.</param>
        /// <param name="rotatedRectY">The Y coordinate of the rotated rectangle.</param>
        private void CalcNewRect (SimpleRotateMode rotateMode, double centerX, double centerY, double offsetX, double offsetY,
                                  int rectX, int rectY, int rectW, int rectH, ref double rotatedRectX, ref double rotatedRectY)
        {

        }
    }
}
