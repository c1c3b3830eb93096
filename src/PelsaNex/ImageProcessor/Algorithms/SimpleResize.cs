namespace PelsaNex.ImageProcessor.Algorithms
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using PelsaNex.ImageProcessor;
    using PelsaNex.ImageProcessor.Bitmaps;

    /// <summary>
    /// Simple resize algorithm.
    /// </summary>
    public static class SimpleResize
    {
	    /// <summary>
        /// Resizes the source DotNet wrapper bitmap into the destination bitmap.
	    /// </summary>
	    /// <param name="dstBmp">The destination bitmap.</param>
	    /// <param name="srcBmp">The source bitmap.</param>
        public static void Apply(DotNetBitmapWrapper dstBmp, DotNetBitmapWrapper srcBmp)
        {
            Apply(dstBmp, srcBmp, -1);
        }

        /// <summary>
        /// Resizes a color component of the source DotNet wrapper bitmap into the destination bitmap.
        /// </summary>
        /// <param name="dstBmp">The destination bitmap.</param>
        /// <param name="srcBmp">The source bitmap.</param>
        /// <param name="colorComponent">The color component.</param>
        /// <remarks>Bilinear interpolation between pixel centres; a negative colorComponent resizes all four.</remarks>
        public static unsafe void Apply(DotNetBitmapWrapper dstBmp, DotNetBitmapWrapper srcBmp, int colorComponent)
        {
            int sW = srcBmp.Width, sH = srcBmp.Height, dW = dstBmp.Width, dH = dstBmp.Height;
            byte[] src = new byte[sW * sH * 4];
            using (srcBmp.LockBits(ImageLockMode.ReadOnly, LockFormat(srcBmp)))
                for (int y = 0; y < sH; y++)
                    Marshal.Copy((IntPtr)srcBmp.LockedBitsPtr + y * srcBmp.LockedStride, src, y * sW * 4, sW * 4);
            using (dstBmp.LockBits(ImageLockMode.ReadWrite, LockFormat(dstBmp)))
            {
                byte[] row = new byte[dW * 4];
                for (int y = 0; y < dH; y++)
                {
                    IntPtr line = (IntPtr)dstBmp.LockedBitsPtr + y * dstBmp.LockedStride;
                    Marshal.Copy(line, row, 0, dW * 4);
                    for (int x = 0; x < dW; x++)
                        for (int c = 0; c < 4; c++)
                            if (colorComponent < 0 || colorComponent == c)
                                row[x * 4 + c] = Sample(src, sW, sH, 4, c, x, y, dW, dH);
                    Marshal.Copy(row, 0, line, dW * 4);
                }
            }
        }

        /// <summary>
        /// The 32-bit format a bitmap is locked in: its own when it has 32 bits a pixel, else ARGB.
        /// </summary>
        internal static PixelFormat LockFormat(DotNetBitmapWrapper bmp)
        {
            return Image.GetPixelFormatSize(bmp.PixelFormat) == 32 ? bmp.PixelFormat : PixelFormat.Format32bppArgb;
        }

        /// <summary>
        /// The bilinear sample of component c for destination pixel (x, y) of a dW x dH image, from
        /// src (sW x sH, bpp bytes a pixel, rows packed).
        /// </summary>
        internal static byte Sample(byte[] src, int sW, int sH, int bpp, int c, int x, int y, int dW, int dH)
        {
            double fx = Math.Min(Math.Max((x + 0.5) * sW / dW - 0.5, 0), sW - 1);
            double fy = Math.Min(Math.Max((y + 0.5) * sH / dH - 0.5, 0), sH - 1);
            int x0 = (int)fx, y0 = (int)fy, x1 = Math.Min(x0 + 1, sW - 1), y1 = Math.Min(y0 + 1, sH - 1);
            double ax = fx - x0, ay = fy - y0;
            double top = src[(y0 * sW + x0) * bpp + c] * (1 - ax) + src[(y0 * sW + x1) * bpp + c] * ax;
            double bottom = src[(y1 * sW + x0) * bpp + c] * (1 - ax) + src[(y1 * sW + x1) * bpp + c] * ax;
            return (byte)Math.Round(top * (1 - ay) + bottom * ay);
        }

        /// <summary>
        /// Resizes the source segmented bitmap into the destination bitmap.
        /// </summary>
        /// <param name="dstBmp">The destination bitmap.</param>
        /// <param name="srcBmp">The source bitmap.</param>
        internal static void Apply(BelrorelSegmentedBitmap dstBmp, BelrorelSegmentedBitmap srcBmp)
        {
            int sW = srcBmp.Width, sH = srcBmp.Height;
            byte[] src = new byte[sW * sH];
            for (int y = 0; y < sH; y++)
                for (int x = 0; x < sW; x++) src[y * sW + x] = srcBmp.Data[x, y];
            for (int y = 0; y < dstBmp.Height; y++)
                for (int x = 0; x < dstBmp.Width; x++)
                    dstBmp.Data[x, y] = Sample(src, sW, sH, 1, 0, x, y, dstBmp.Width, dstBmp.Height);
        }
    }
}
