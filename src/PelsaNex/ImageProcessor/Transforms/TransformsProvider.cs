using System;
using PelsaNex.ImageProcessor.Bitmaps;

namespace PelsaNex.ImageProcessor.Transforms
{
    /// <summary>
    /// Declarations of the transforms (issue 4 fills their work): the geometry of an image as an
    /// offset and scale per axis.
    /// </summary>
    public interface ITransformsProvider : IDisposable
    {
        object ToInternalTransforms();
        void FromInternalTransforms(object internalTransforms);
        /// <summary>
        /// [0][0] offset x, [0][1] scale x, [1][0] offset y, [1][1] scale y.
        /// </summary>
        float[][] AsMatrix();
        BitmapTransform BitmapTransform { get; }
    }

    /// <summary>
    /// Change state of the flattened image that the transforms work on.
    /// </summary>
    public class BitmapTransform
    {
        public bool FlattenedImageChanged { get; private set; }

        public void MarkAsFlattenedImageChanged()
        {
            FlattenedImageChanged = true;
        }
    }

    public class TransformsProvider : ITransformsProvider
    {
        public delegate void TransformChangedEventHandler(object sender, EventArgs e);

        public event TransformChangedEventHandler TransformChanged;

        private float[][] iMatrix = new float[][] { new float[] { 0, 1 }, new float[] { 0, 1 } };
        private readonly BitmapTransform iBitmapTransform = new BitmapTransform();

        public object ToInternalTransforms()
        {
            return new float[][] { (float[])iMatrix[0].Clone(), (float[])iMatrix[1].Clone() };
        }

        public void FromInternalTransforms(object internalTransforms)
        {
            float[][] m = (float[][])internalTransforms;
            iMatrix = new float[][] { (float[])m[0].Clone(), (float[])m[1].Clone() };
            if (TransformChanged != null)
                TransformChanged(this, EventArgs.Empty);
        }

        public float[][] AsMatrix()
        {
            return iMatrix;
        }

        public BitmapTransform BitmapTransform
        {
            get { return iBitmapTransform; }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The fast (32-bit) transforms of a PSD file.
    /// </summary>
    public class TransformsProvider32 : TransformsProvider
    {
    }

    public class DotNetBitmapTransformsProvider : TransformsProvider
    {
        public const int cObjectOwnerNone = -1;

        public DotNetBitmapTransformsProvider(int owner)
        {
        }

        public DotNetBitmapTransformsProvider(IBitmapProvider bitmapProvider)
        {
        }
    }

    public class PhotoshopFileTransformsProvider : TransformsProvider
    {
        public PhotoshopFileTransformsProvider(IBitmapProvider bitmapProvider)
        {
        }
    }

    public class PolyImageProTransformsProvider : TransformsProvider
    {
        public const int cObjectOwnerNone = -1;
        public const int cObjectOwnerBitmaps = 1;

        public delegate void PolyImageProSessionEventHandler(object sender, EventArgs e);

        public event PolyImageProSessionEventHandler PolyImageProSessionValueChanged;

        public PolyImageProTransformsProvider(int owner)
        {
        }

        public static object Clone(PolyImageProTransformsProvider source, int owner)
        {
            PolyImageProTransformsProvider clone = new PolyImageProTransformsProvider(owner);
            clone.FromInternalTransforms(source.ToInternalTransforms());
            return clone;
        }
    }

    public delegate void BelrorelTransformChangeStateEventHandler(object sender, EventArgs e);

    public class BelrorelSegmentedBitmapTransformsProvider : TransformsProvider
    {
        public event BelrorelTransformChangeStateEventHandler Changed;

        internal BelrorelSegmentedBitmapTransformsProvider(BelrorelSegmentedBitmapProvider provider)
        {
        }
    }

    public enum MultithreadedExecution
    {
        SingleThread,
        MultiThread,
    }

    public enum SimpleRotateMode
    {
        Rotate90,
        Rotate180,
        Rotate270,
        FlipHorizontal,
        FlipVertical,
    }

    public abstract class ResizeTransform
    {
        public virtual void Apply(int newWidth, int newHeight, MultithreadedExecution mtExecution, System.Threading.ThreadPriority mtPriority)
        {
        }

        public virtual DotNetBitmapWrapper ApplyToNewDotNetBitmapWrapper(int newWidth, int newHeight, MultithreadedExecution mtExecution, System.Threading.ThreadPriority mtPriority)
        {
            return null;
        }
    }

    public abstract class SimpleRotateTransform
    {
        public virtual void Apply(SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, System.Threading.ThreadPriority mtPriority)
        {
        }

        public virtual DotNetBitmapWrapper ApplyToNewDotNetBitmapWrapper(SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, System.Threading.ThreadPriority mtPriority)
        {
            return null;
        }
    }

    public abstract class PhotoCorrectionTransform
    {
        public abstract void Apply(int yel, int mag, int cya, int den, int gam, int con, int allSat, int histoBlack, int histoGray, int histoWhite, int[,] HistTableRGB, MultithreadedExecution mtExecution, System.Threading.ThreadPriority mtPriority);
    }
}
