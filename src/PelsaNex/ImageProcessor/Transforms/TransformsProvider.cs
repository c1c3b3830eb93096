/*
 * Holds the per-provider transform objects and a 2×2 geometry matrix. TransformsProvider keeps the
 * matrix, which starts with offsets 0 and scales 1, and copies it out and in. It raises
 * TransformChanged when a matrix is loaded or when the PolyImagePro provider reports a new
 * session. Each subclass builds the resize, rotate and photo-correction objects for its own back
 * end, all bound to the same IBitmapProvider. The transform base classes work on the provider's
 * flattened bitmap and hand results back through FromDotNetBitmapWrapper. Execute is a shared
 * helper that splits a row-wise job across threads.
 */
using System;
using System.Drawing;
using System.Threading;
using PelsaNex.ImageProcessor.Algorithms;
using PelsaNex.ImageProcessor.Bitmaps;

namespace PelsaNex.ImageProcessor.Transforms
{
    /// <summary>How a transform runs its procedure: on the calling thread, or split by rows over one thread a processor.</summary>
    public enum MultithreadedExecution { SingleThread, MultiThread }

    /// <summary>The quarter turns (clockwise) and mirrors of the simple rotation.</summary>
    public enum SimpleRotateMode { Rotate90, Rotate180, Rotate270, FlipHorizontal, FlipVertical }

    public delegate void BelrorelTransformChangeStateEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The transforms of one bitmap provider: the geometry matrix (rows {offset, scale} for X and
    /// Y) and the resize, simple rotate and photo correction transforms.
    /// </summary>
    public interface ITransformsProvider : IDisposable
    {
        /// <summary>
        /// Tracks whether the flattened image has changed since the transforms last worked on it.
        /// </summary>
        BitmapTransform BitmapTransform { get; }
        ResizeTransform Resize { get; }
        SimpleRotateTransform SimpleRotate { get; }
        /// <summary>
        /// Each of these three may be null where a provider builds no such transform.
        /// </summary>
        PhotoCorrectionTransform PhotoCorrection { get; }
        /// <summary>
        /// [0][0] offset x, [0][1] scale x, [1][0] offset y, [1][1] scale y.
        /// </summary>
        float[][] AsMatrix();
        object ToInternalTransforms();
        /// <summary>
        /// Expects what ToInternalTransforms returns; in TransformsProvider that is a float[][] of
        /// two rows.
        /// </summary>
        void FromInternalTransforms(object internalTransforms);
    }

    /// <summary>
    /// Change state of the flattened image that the transforms work on.
    /// </summary>
    public class BitmapTransform
    {
        /// <summary>
        /// Only ever set to true; nothing here clears it.
        /// </summary>
        public bool FlattenedImageChanged { get; private set; }

        public void MarkAsFlattenedImageChanged()
        {
            FlattenedImageChanged = true;
        }
    }

    public class TransformsProvider : ITransformsProvider
    {
        public const int cObjectOwnerNone = -1;
        /// <summary>
        /// A provider built from an IBitmapProvider gets this owner, while TransformsProvider32
        /// gets cObjectOwnerNone.
        /// </summary>
        public const int cObjectOwnerBitmaps = 1;

        public delegate void TransformChangedEventHandler(object sender, EventArgs e);
        public event TransformChangedEventHandler TransformChanged;

        protected int iObjectOwner;
        protected IBitmapProvider iBitmapProvider;
        /// <summary>
        /// Identity: offset 0 and scale 1 on both axes.
        /// </summary>
        private float[][] iMatrix = { new float[] { 0, 1 }, new float[] { 0, 1 } };
        private readonly BitmapTransform iBitmapTransform = new BitmapTransform();
        protected ResizeTransform iResize;
        protected SimpleRotateTransform iSimpleRotate;
        protected PhotoCorrectionTransform iPhotoCorrection;

        public TransformsProvider(int objectOwner) { iObjectOwner = objectOwner; }

        public TransformsProvider(IBitmapProvider bitmapProvider) : this(cObjectOwnerBitmaps) { iBitmapProvider = bitmapProvider; }

        public BitmapTransform BitmapTransform { get { return iBitmapTransform; } }
        public ResizeTransform Resize { get { return iResize; } }
        public SimpleRotateTransform SimpleRotate { get { return iSimpleRotate; } }
        public PhotoCorrectionTransform PhotoCorrection { get { return iPhotoCorrection; } }

        /// <summary>
        /// Returns the live array, so editing it changes the provider directly, without raising
        /// TransformChanged.
        /// </summary>
        public float[][] AsMatrix() { return iMatrix; }

        /// <summary>
        /// Copies both rows, so later changes on either side stay apart.
        /// </summary>
        public object ToInternalTransforms() { return new float[][] { (float[])iMatrix[0].Clone(), (float[])iMatrix[1].Clone() }; }

        public void FromInternalTransforms(object internalTransforms)
        {
            // Anything other than a float[][] fails here with an InvalidCastException.
            float[][] m = (float[][])internalTransforms;
            // Clones the rows so the caller's array is not shared, then notifies listeners.
            iMatrix = new float[][] { (float[])m[0].Clone(), (float[])m[1].Clone() };
            OnTransformChanged();
        }

        protected void OnTransformChanged()
        {
            if (TransformChanged != null)
                TransformChanged(this, EventArgs.Empty);
        }

        public virtual void Dispose() { }

        /// <summary>
        /// Runs proc over rows 0..rows-1: once on this thread, or in row bands on one thread a
        /// processor at the given priority. makeParams(from, to) builds the proc's parameter.
        /// </summary>
        internal static void Execute(MultithreadedExecution mtExecution, ThreadPriority mtPriority, int rows,
                                     ParameterizedThreadStart proc, Func<int, int, object> makeParams)
        {
            // Uses at most one thread a row and at least one thread: 8 processors and 3 rows give
            // 3 threads, and 0 rows run proc once on this thread with the range (0, 0).
            int n = mtExecution == MultithreadedExecution.MultiThread ? Math.Max(1, Math.Min(Environment.ProcessorCount, rows)) : 1;
            if (n == 1) { proc(makeParams(0, rows)); return; }
            Thread[] threads = new Thread[n];
            for (int i = 0; i < n; i++)
            {
                // Background threads do not keep the process alive if it ends during the job.
                threads[i] = new Thread(proc) { Priority = mtPriority, IsBackground = true };
                // Half-open bands that cover every row exactly once: 10 rows over 4 threads give
                // 0–2, 2–5, 5–7 and 7–10.
                threads[i].Start(makeParams(rows * i / n, rows * (i + 1) / n));
            }
            // Returns only after every band has finished, so callers may use the result straight
            // away.
            foreach (Thread t in threads) t.Join();
        }
    }

    /// <summary>The default (32-bit) transforms provider of a PSD file: the geometry matrix only.</summary>
    public class TransformsProvider32 : TransformsProvider
    {
        /// <summary>
        /// Owns no bitmap and builds no transforms, so Resize, SimpleRotate and PhotoCorrection
        /// stay null.
        /// </summary>
        public TransformsProvider32() : base(cObjectOwnerNone) { }
    }

    public class DotNetBitmapTransformsProvider : TransformsProvider
    {
        public DotNetBitmapTransformsProvider(IBitmapProvider bitmapProvider) : base(bitmapProvider)
        {
            iResize = new DotNetBitmapResizeTransform(bitmapProvider);
            iSimpleRotate = new DotNetBitmapSimpleRotateTransform(bitmapProvider);
            // All three transforms act on the same provider.
            iPhotoCorrection = new DotNetBitmapPhotoCorrection(bitmapProvider);
        }
    }

    public class PhotoshopFileTransformsProvider : TransformsProvider
    {
        public PhotoshopFileTransformsProvider(IBitmapProvider bitmapProvider) : base(bitmapProvider)
        {
            iResize = new PhotoshopFileResizeTransform(bitmapProvider);
            iSimpleRotate = new PhotoshopFileSimpleRotateTransform(bitmapProvider);
            iPhotoCorrection = new PhotoshopFilePhotoCorrection(bitmapProvider);
        }
    }

    public class PolyImageProTransformsProvider : TransformsProvider
    {
        public delegate void PolyImageProSessionEventHandler(object sender, EventArgs e);
        /// <summary>Raised when a transform replaced the engine session of the bitmap.</summary>
        public event PolyImageProSessionEventHandler PolyImageProSessionValueChanged;

        public PolyImageProTransformsProvider(IBitmapProvider bitmapProvider) : base(bitmapProvider)
        {
            // Only Resize is built here; SimpleRotate and PhotoCorrection stay null for this
            // provider.
            iResize = new PolyImageProResizeTransform(bitmapProvider, this);
        }

        /// <summary>
        /// Session listeners run first, then the general TransformChanged listeners.
        /// </summary>
        internal void OnPolyImageProSessionValueChanged()
        {
            if (PolyImageProSessionValueChanged != null)
                PolyImageProSessionValueChanged(this, EventArgs.Empty);
            OnTransformChanged();
        }
    }

    public class BelrorelSegmentedBitmapTransformsProvider : TransformsProvider
    {
        public event BelrorelTransformChangeStateEventHandler Changed;

        internal BelrorelSegmentedBitmapTransformsProvider(BelrorelSegmentedBitmapProvider bitmapProvider) : base(bitmapProvider)
        {
            // Passes TransformChanged on as Changed, with this provider as the sender.
            TransformChanged += (s, e) => { if (Changed != null) Changed(this, e); };
        }
    }

    /// <summary>
    /// Resizes the bitmap of a provider. The base resizes the flattened bitmap bilinearly
    /// (SimpleResize) and gives it back to the provider.
    /// </summary>
    public class ResizeTransform
    {
        protected IBitmapProvider Bitmap;

        protected ResizeTransform(IBitmapProvider bitmap) { Bitmap = bitmap; }

        public virtual void Apply(int newWidth, int newHeight, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            // Hands the resized image back in the provider's current pixel format.
            Bitmap.FromDotNetBitmapWrapper(ApplyToNewDotNetBitmapWrapper(newWidth, newHeight, mtExecution, mtPriority), Bitmap.PixelFormat);
        }

        public virtual DotNetBitmapWrapper ApplyToNewDotNetBitmapWrapper(int newWidth, int newHeight, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            // Created at the target size; the flattened image is then scaled into it.
            DotNetBitmapWrapper res = new DotNetBitmapWrapper(newWidth, newHeight);
            SimpleResize.Apply(res, Bitmap.GetFlattenedDotNetBitmapWrapper());
            return res;
        }
    }

    public abstract class SimpleRotateTransform
    {
        protected IBitmapProvider Bitmap;

        protected SimpleRotateTransform(IBitmapProvider bitmap) { Bitmap = bitmap; }

        public abstract void Apply(SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority);

        public virtual DotNetBitmapWrapper ApplyToNewDotNetBitmapWrapper(SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            // Works on a copy of the flattened image; the provider keeps its pixels.
            return RotateToNew(Bitmap.GetFlattenedDotNetBitmapWrapper(), rotateMode);
        }

        /// <summary>A new bitmap holding bmp turned or mirrored by the mode.</summary>
        internal static DotNetBitmapWrapper RotateToNew(DotNetBitmapWrapper bmp, SimpleRotateMode rotateMode)
        {
            // Clone returns an object, hence the cast; rotating the clone leaves bmp untouched.
            DotNetBitmapWrapper res = new DotNetBitmapWrapper((Image)bmp.WrappedDotNetBitmap.Clone());
            bool flipX = rotateMode == SimpleRotateMode.FlipHorizontal;
            // Quarter turns use RotateFlip; the two pure mirrors take the pixel loop below.
            if (!flipX && rotateMode != SimpleRotateMode.FlipVertical)
                res.WrappedDotNetBitmap.RotateFlip(ToRotateFlipType(rotateMode));
            else // libgdiplus ignores a flip alone on some bitmaps, so the pixels are mirrored here.
                using (bmp.LockBits(System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                using (res.LockBits(System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                    for (int y = 0; y < res.Height; y++)
                        for (int x = 0; x < res.Width; x++)
                            res.SetPixel(x, y, bmp.GetPixel(flipX ? res.Width - 1 - x : x, flipX ? y : res.Height - 1 - y));
            return res;
        }

        internal static RotateFlipType ToRotateFlipType(SimpleRotateMode rotateMode)
        {
            switch (rotateMode)
            {
                case SimpleRotateMode.Rotate90: return RotateFlipType.Rotate90FlipNone;
                case SimpleRotateMode.Rotate180: return RotateFlipType.Rotate180FlipNone;
                case SimpleRotateMode.Rotate270: return RotateFlipType.Rotate270FlipNone;
                case SimpleRotateMode.FlipHorizontal: return RotateFlipType.RotateNoneFlipX;
                // The default covers FlipVertical and any value outside the enum.
                default: return RotateFlipType.RotateNoneFlipY;
            }
        }
    }

    public abstract class PhotoCorrectionTransform
    {
        protected IBitmapProvider Bitmap;

        protected PhotoCorrectionTransform(IBitmapProvider bitmap) { Bitmap = bitmap; }

        /// <summary>
        /// Corrections arrive as separate positional arguments; the overload below fills them from
        /// a LayerEditParams.
        /// </summary>
        public abstract void Apply(int yel, int mag, int cya, int den, int gam, int con, int allSat,
            int histoBlack, int histoGray, int histoWhite, int[,] HistTableRGB,
            MultithreadedExecution mtExecution, ThreadPriority mtPriority);

        /// <summary>Applies the photo corrections held by the layer edit parameters.</summary>
        public void Apply(LayerEditParams lep, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            // Argument order must match the abstract Apply exactly, since swapping two ints
            // compiles but applies the wrong correction.
            Apply(lep.YellowCorrection, lep.MagentaCorrection, lep.CyanCorrection, lep.DensityCorrection, lep.GammaCorrection,
                  lep.ContrastCorrection, lep.SaturationCorrection, lep.HistoBlackPos, lep.HistoGrayPos, lep.HistoWhitePos,
                  lep.HistoTable, mtExecution, mtPriority);
        }
    }
}
