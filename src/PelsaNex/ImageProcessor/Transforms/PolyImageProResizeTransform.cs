/*
 * Resizes an image held in a native engine session. Apply runs ResizeProc as a single band through
 * TransformsProvider.Execute, passing the target size boxed as a Size. ResizeProc reads the
 * provider's session handle and asks the engine to resize it, throwing PolyImageProException with
 * the engine's last error message when the call returns false. Apply then tells the owning
 * transforms provider that the session value changed.
 */
namespace PelsaNex.ImageProcessor.Transforms
{
    using PelsaNex.ImageProcessor;
    using PelsaNex.ImageProcessor.Bitmaps;
    using PelsaNex.ImageProcessor.PolyImagePro;
    using System.Drawing;
    using System.Threading;

    /// <summary>
    /// Bitmap resize transform.
    /// </summary>
    public class PolyImageProResizeTransform : ResizeTransform
    {
        /// <summary>
        /// Set with an as cast, so it is null when the constructor gets another kind of provider.
        /// </summary>
        PolyImageProBitmapProvider iPolyBitmapProvider = null;
        PolyImageProTransformsProvider iOwner = null;

        internal PolyImageProResizeTransform (IBitmapProvider bitmap, PolyImageProTransformsProvider owner) : base(bitmap)
        {
            iPolyBitmapProvider = bitmap as PolyImageProBitmapProvider;
            iOwner = owner;
        }
        
        /// <summary>
        /// Applies the resize transform: the engine resizes the provider's session bilinearly.
        /// </summary>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        public override void Apply (int newWidth, int newHeight, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            // The library resizes the whole session at once.
            TransformsProvider.Execute(mtExecution, mtPriority, 1, ResizeProc, (from, to) => new Size(newWidth, newHeight));
            iOwner.OnPolyImageProSessionValueChanged();
        }

        private void ThrowPolyException (string functionName, uint polySession)
        {
            // For example, a failed resize gives "Error (Func:Resize): " followed by the engine's
            // message for that session.
            throw new PolyImageProException(System.String.Format("Error (Func:{0}): {1}", functionName,
                BelrorelEngine.PolyImageProEngine.GetLastErrorMessage(polySession)));
        }

        private void ResizeProc (object resizeParams) 
        {
            // Unboxes the Size built by Apply's lambda; any other parameter object makes this cast
            // throw.
            Size size = (Size)resizeParams;
            uint session = iPolyBitmapProvider.GetInternalPolyImageProSession();
            if (!BelrorelEngine.PolyImageProEngine.Resize(session, size.Width, size.Height))
                ThrowPolyException("Resize", session);
        }
    }
}
