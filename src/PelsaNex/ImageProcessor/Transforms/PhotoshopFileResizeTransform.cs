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

        internal PhotoshopFileResizeTransform(IBitmapProvider bitmap) : base(bitmap)
        {
            iPSDBitmapProvider = bitmap as PSDBitmapProvider;
        }
        
        /// <summary>
        /// Applies the resize transform to the bitmap: a file without layers resizes only its
        /// background (composite) image, else every layer and mask is resized with it.
        /// </summary>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        public override void Apply (int newWidth, int newHeight, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            if (iPSDBitmapProvider.GetInternalPSDFileWrapper().Layers.Count == 0)
                ResizeOnlyBackground(newWidth, newHeight, mtExecution, mtPriority);
            else
                ResizeAllLayers(newWidth, newHeight, mtExecution, mtPriority);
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
            DotNetBitmapWrapper res = new DotNetBitmapWrapper(newWidth, newHeight);
            TransformsProvider.Execute(mtExecution, mtPriority, 1, ResizeProc,
                (from, to) => new object[] { res, iPSDBitmapProvider.GetFlattenedDotNetBitmapWrapper() });
            return res;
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
            PsdFile psd = iPSDBitmapProvider.GetInternalPSDFileWrapper();
            DotNetBitmapWrapper res = new DotNetBitmapWrapper(newWidth, newHeight);
            TransformsProvider.Execute(mtExecution, mtPriority, 1, ResizeProc,
                (from, to) => new object[] { res, psd.GetDirectFlattenedDotNetBitmapWrapperReference() });
            psd.FromDotNetBitmap(res);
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
            PsdFile psd = iPSDBitmapProvider.GetInternalPSDFileWrapper();
            float fx = (float)newWidth / psd.Columns, fy = (float)newHeight / psd.Rows;
            foreach (Layer lay in psd.Layers)
            {
                Rectangle r = ScaleRect(lay.Rect, fx, fy);
                if (r.Width > 0 && r.Height > 0)
                {
                    DotNetBitmapWrapper res = new DotNetBitmapWrapper(r.Width, r.Height);
                    TransformsProvider.Execute(mtExecution, mtPriority, 1, ResizeProc,
                        (from, to) => new object[] { res, lay.GetDirectDotNetBitmapWrapperReference() });
                    lay.AssignNewDotNetBitmapWrapper(res);
                }
                lay.SetNewRect(r.X, r.Y, r.Width, r.Height);
                if (lay.MaskData != null)
                    ResizeMask(lay, newWidth, newHeight, fx, fy, mtExecution, mtPriority);
            }
            ResizeOnlyBackground(newWidth, newHeight, mtExecution, mtPriority);
        }

        /// <summary>
        /// The rectangle scaled by the factors, its edges rounded to whole pixels.
        /// </summary>
        private static Rectangle ScaleRect (Rectangle r, float fx, float fy)
        {
            int x = (int)System.Math.Round(r.X * fx), y = (int)System.Math.Round(r.Y * fy);
            return new Rectangle(x, y, (int)System.Math.Round(r.Right * fx) - x, (int)System.Math.Round(r.Bottom * fy) - y);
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
            Rectangle r = ScaleRect(lay.MaskData.Rect, nWidthFactor, nHeightFactor);
            if (r.Width > 0 && r.Height > 0)
            {
                BelrorelSegmentedBitmap res = new BelrorelSegmentedBitmap(r.Width, r.Height);
                TransformsProvider.Execute(mtExecution, mtPriority, 1, ResizeMaskProc,
                    (from, to) => new object[] { res, lay.MaskData.GetDirectBelrorelSegmentedBitmapReference() });
                lay.MaskData.AssignNewBelrorelSegmentedBitmap(res);
            }
            lay.MaskData.SetNewRect(r.X, r.Y, r.Width, r.Height);
        }
        
        /// <summary>
        /// The resizer procedure.
        /// </summary>
        /// <param name="resizeParams">The parameters of resizing.</param>
        private void ResizeProc (object resizeParams) 
        {
            object[] p = (object[])resizeParams;
            SimpleResize.Apply((DotNetBitmapWrapper)p[0], (DotNetBitmapWrapper)p[1]);
        }
        
        /// <summary>
        /// The resizer mask procedure.
        /// </summary>
        /// <param name="resizeParams">The parameters of resizing.</param>
        private void ResizeMaskProc (object resizeParams) 
        {
            object[] p = (object[])resizeParams;
            SimpleResize.Apply((BelrorelSegmentedBitmap)p[0], (BelrorelSegmentedBitmap)p[1]);
        }

    }
}
