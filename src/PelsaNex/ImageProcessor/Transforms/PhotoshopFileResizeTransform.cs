namespace PelsaNex.ImageProcessor.Transforms
{
    using PelsaNex.ImageProcessor;
    using PelsaNex.ImageProcessor.Algorithms;
    using PelsaNex.ImageProcessor.PhotoshopFile;
    using PelsaNex.ImageProcessor.Bitmaps;
    using System.Drawing;
    using System.Threading;
    
    /// <summary>
    /// Resizes the PSD bitmap.
    /// </summary>
    public class PhotoshopFileResizeTransform : ResizeTransform
    {
        /// <summary>
        /// Starts null. The PSD provider whose background and layers this transform resizes in
        /// place or into a new wrapper.
        /// </summary>
        private PSDBitmapProvider iPSDBitmapProvider = null;
        
        /// <summary>
        /// Applies the resize transform to the bitmap.
        /// </summary>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        public override void Apply (int newWidth, int newHeight, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            
        }
        
        /// <summary>
        /// Applies the resize transform to a new bitmap.
        /// </summary>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        /// <returns>Bitmap resized by transformation</returns>
        public override DotNetBitmapWrapper ApplyToNewDotNetBitmapWrapper (int newWidth, int newHeight, 
            MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            return null;
        }
        
        /// <summary>
        /// Resizes the only background.
        /// </summary>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        private void ResizeOnlyBackground (int newWidth, int newHeight, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            
        }
        
        /// <summary>
        /// Resizes all layers including the background.
        /// </summary>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        private void ResizeAllLayers (int newWidth, int newHeight, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            
        }
        
        /// <summary>
        /// Resizes a mask.
        /// </summary>
        /// <param name="lay">The layer to resize.</param>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        /// <param name="nWidthFactor">The new width factor.</param>
        /// <param name="nHeightFactor">The new height factor.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        private void ResizeMask (Layer lay, int newWidth, int newHeight, float nWidthFactor, float nHeightFactor, 
                                 MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            
        }
        
        /// <summary>
        /// The resizer procedure.
        /// </summary>
        /// <param name="resizeParams">The parameters of resizing.</param>
        private void ResizeProc (object resizeParams) 
        {

        }
        
        /// <summary>
        /// The resizer mask procedure.
        /// </summary>
        /// <param name="resizeParams">The parameters of resizing.</param>
        private void ResizeMaskProc (object resizeParams) 
        {
            
        }

    }
}
