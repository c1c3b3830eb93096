using System;
using PelsaNex.Utils;
using PelsaNex.Utils.Threading;
using PelsaNex.ImageProcessor.Bitmaps;

namespace PelsaNex.ImageProcessor.Transforms
{
    /// <summary>
    /// An implementation of the ReseizeTransform that converts the base class' Bitmap member into a DotNetBitmapProvider,
    /// and then apply a ResizeTransform to it.
    /// </summary>
    public class DotNetBitmapResizeTransform: ResizeTransform
    {
        private DotNetBitmapProvider   iDotNetBitmapProvider = null;

        internal DotNetBitmapResizeTransform(IBitmapProvider bitmap) : base(bitmap)
        {
            iDotNetBitmapProvider = bitmap as DotNetBitmapProvider;
        }


        /// <summary>
        /// Only forwards to the base ResizeTransform. The DotNetBitmapProvider field is not used
        /// here.
        /// </summary>
        public override void Apply(Int32 newWidth, Int32 newHeight, MultithreadedExecution mtExecution, System.Threading.ThreadPriority mtPriority)
        {
            base.Apply(newWidth, newHeight, mtExecution, mtPriority);
        }
    
        
    }
}
