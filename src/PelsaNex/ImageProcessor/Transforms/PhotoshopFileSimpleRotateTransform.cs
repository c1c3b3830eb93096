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

        internal PhotoshopFileSimpleRotateTransform(IBitmapProvider bitmap) : base(bitmap)
        {
            iPSDBitmapProvider = bitmap as PSDBitmapProvider;
        }

        /// <summary>
        /// Applies the simple rotate transformation to the bitmap.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        public override void Apply (SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            if (iPSDBitmapProvider.GetInternalPSDFileWrapper().Layers.Count == 0)
                SimpleRotateOnlyBackground(rotateMode, mtExecution, mtPriority);
            else
                SimpleRotateAllLayers(rotateMode, mtExecution, mtPriority);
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
            return RotateToNew(iPSDBitmapProvider.GetFlattenedDotNetBitmapWrapper(), rotateMode);
        }

        /// <summary>
        /// Rotates the only background.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        private void SimpleRotateOnlyBackground (SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            PelsaNex.ImageProcessor.PhotoshopFile.PsdFile psd = iPSDBitmapProvider.GetInternalPSDFileWrapper();
            psd.FromDotNetBitmap(RotateToNew(psd.GetDirectFlattenedDotNetBitmapWrapperReference(), rotateMode));
        }

        /// <summary>
        /// Rotates all layers including the background.
        /// </summary>
        /// <param name="rotateMode">Image rotation mode.</param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        private void SimpleRotateAllLayers (SimpleRotateMode rotateMode, MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            PelsaNex.ImageProcessor.PhotoshopFile.PsdFile psd = iPSDBitmapProvider.GetInternalPSDFileWrapper();
            bool quarter = rotateMode == SimpleRotateMode.Rotate90 || rotateMode == SimpleRotateMode.Rotate270;
            double cx = psd.Columns / 2.0, cy = psd.Rows / 2.0;
            // A quarter turn swaps the canvas sides; the offset moves the turned centre onto the new one.
            double offX = quarter ? cy - cx : 0, offY = quarter ? cx - cy : 0;
            foreach (PelsaNex.ImageProcessor.PhotoshopFile.Layer lay in psd.Layers)
            {
                System.Drawing.Rectangle r = lay.Rect;
                double nx = 0, ny = 0;
                CalcNewRect(rotateMode, cx, cy, offX, offY, r.X, r.Y, r.Width, r.Height, ref nx, ref ny);
                if (r.Width > 0 && r.Height > 0)
                    lay.AssignNewDotNetBitmapWrapper(RotateToNew(lay.GetDirectDotNetBitmapWrapperReference(), rotateMode));
                lay.SetNewRect((int)System.Math.Round(nx), (int)System.Math.Round(ny), quarter ? r.Height : r.Width, quarter ? r.Width : r.Height);
                if (lay.MaskData == null)
                    continue;
                r = lay.MaskData.Rect;
                CalcNewRect(rotateMode, cx, cy, offX, offY, r.X, r.Y, r.Width, r.Height, ref nx, ref ny);
                lay.MaskData.AssignNewBelrorelSegmentedBitmap(RotateMask(lay.MaskData.GetDirectBelrorelSegmentedBitmapReference(), rotateMode));
                lay.MaskData.SetNewRect((int)System.Math.Round(nx), (int)System.Math.Round(ny), quarter ? r.Height : r.Width, quarter ? r.Width : r.Height);
            }
            SimpleRotateOnlyBackground(rotateMode, mtExecution, mtPriority);
        }

        /// <summary>
        /// The mask turned or mirrored by the mode, as RotateToNew does with bitmaps.
        /// </summary>
        private static BelrorelSegmentedBitmap RotateMask (BelrorelSegmentedBitmap src, SimpleRotateMode rotateMode)
        {
            int w = src.Width, h = src.Height;
            bool quarter = rotateMode == SimpleRotateMode.Rotate90 || rotateMode == SimpleRotateMode.Rotate270;
            BelrorelSegmentedBitmap res = new BelrorelSegmentedBitmap(quarter ? h : w, quarter ? w : h);
            for (int y = 0; y < res.Height; y++)
                for (int x = 0; x < res.Width; x++)
                    switch (rotateMode)
                    {
                        case SimpleRotateMode.Rotate90: res.Data[x, y] = src.Data[y, h - 1 - x]; break;
                        case SimpleRotateMode.Rotate180: res.Data[x, y] = src.Data[w - 1 - x, h - 1 - y]; break;
                        case SimpleRotateMode.Rotate270: res.Data[x, y] = src.Data[w - 1 - y, x]; break;
                        case SimpleRotateMode.FlipHorizontal: res.Data[x, y] = src.Data[w - 1 - x, y]; break;
                        default: res.Data[x, y] = src.Data[x, h - 1 - y]; break;
                    }
            return res;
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
            // The new top-left corner is the turned image of the corner that ends up top-left.
            switch (rotateMode)
            {
                case SimpleRotateMode.Rotate90:
                    rotatedRectX = centerX - (rectY + rectH - centerY); rotatedRectY = centerY + (rectX - centerX); break;
                case SimpleRotateMode.Rotate180:
                    rotatedRectX = 2 * centerX - rectX - rectW; rotatedRectY = 2 * centerY - rectY - rectH; break;
                case SimpleRotateMode.Rotate270:
                    rotatedRectX = centerX + (rectY - centerY); rotatedRectY = centerY - (rectX + rectW - centerX); break;
                case SimpleRotateMode.FlipHorizontal:
                    rotatedRectX = 2 * centerX - rectX - rectW; rotatedRectY = rectY; break;
                default:
                    rotatedRectX = rectX; rotatedRectY = 2 * centerY - rectY - rectH; break;
            }
            rotatedRectX += offsetX;
            rotatedRectY += offsetY;
        }
    }
}
