/*
 * Box-blurs bitmap data in place, one byte channel at a time, using a summed-area table so each
 * output pixel costs four lookups whatever the radius. The public Apply locks a
 * DotNetBitmapWrapper and walks it with a 4-byte pixel step, running once for each byte offset 0
 * to 3 unless a single offset is given. The internal Apply does the same over a
 * BelrorelSegmentedBitmap's one-byte Data grid. Each pass builds the whole table from the original
 * values before writing any result, which lets the blur overwrite its own input.
 */
namespace PelsaNex.ImageProcessor.Algorithms
{
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using PelsaNex.ImageProcessor.Bitmaps;

    public static class SimpleBlur
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct PixelDataArgb
        {
            public byte Blue;
            public byte Green;
            public byte Red;
            public byte Alpha;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private PixelDataArgb(byte blue, byte green, byte red, byte alpha) : this() { }
        }

        /// <summary>
        /// Four separate passes, each with its own lock and a fresh table of (sW + 1) * (sH + 1)
        /// entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Apply(int radius, DotNetBitmapWrapper sourceBitmap)
        {
            for (int c = 0; c < 4; c++) Apply(radius, sourceBitmap, c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Apply(int radius, DotNetBitmapWrapper sourceBitmap, int colorComponent)
        {
            int sW = sourceBitmap.Width, sH = sourceBitmap.Height;
            using (sourceBitmap.LockBits(ImageLockMode.ReadWrite, SimpleResize.LockFormat(sourceBitmap)))
            {
                unsafe
                {
                    // colorComponent is the byte offset within each 4-byte pixel. The new array
                    // starts all zero, which supplies the table's empty first row and column.
                    SimpleBlurSpeedOptimProc(sourceBitmap.LockedBitsPtr, sourceBitmap.LockedStride, sW, sH,
                        new uint[(sW + 1) * (sH + 1)], radius, 4, colorComponent);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe static void SimpleBlurSpeedOptimProc(byte* pSourceBits, int stride, int sW, int sH, uint[] precompSums, int radius, int bytesPerPixel, int pixelOffset)
        {
            for (int y = 0; y < sH; y++)
            {
                // rowSum is the running total of this row up to x. Adding the table entry one row
                // above gives the sum of every value in rows 0 to y and columns 0 to x, stored at
                // table position (y + 1, x + 1).
                uint rowSum = 0;
                for (int x = 0; x < sW; x++)
                {
                    rowSum += pSourceBits[y * stride + x * bytesPerPixel + pixelOffset];
                    precompSums[(y + 1) * (sW + 1) + x + 1] = precompSums[y * (sW + 1) + x + 1] + rowSum;
                }
            }
            // The first loop has already read every source value, so overwriting pixels here
            // cannot change later averages.
            for (int y = 0; y < sH; y++)
                for (int x = 0; x < sW; x++)
                    pSourceBits[y * stride + x * bytesPerPixel + pixelOffset] = BoxAverage(precompSums, sW, sH, x, y, radius);
        }

        /// <summary>
        /// The average over the square of the radius around (x, y), clipped to the bitmap, read
        /// from the summed table precompSums ((sW + 1) x (sH + 1), first row and column 0).
        /// </summary>
        private static byte BoxAverage(uint[] precompSums, int sW, int sH, int x, int y, int radius)
        {
            // Window bounds are an inclusive start and an exclusive end, clipped to the bitmap.
            // With radius 1 at (0, 0) on a bitmap at least 2 x 2 the window covers columns 0-1 and
            // rows 0-1, count 4. An interior pixel gets count 9, and radius 0 gives count 1,
            // leaving the value unchanged.
            int x0 = System.Math.Max(0, x - radius), y0 = System.Math.Max(0, y - radius);
            int x1 = System.Math.Min(sW, x + radius + 1), y1 = System.Math.Min(sH, y + radius + 1);
            // Inclusion-exclusion over the four table corners yields the window's sum.
            uint sum = precompSums[y1 * (sW + 1) + x1] - precompSums[y0 * (sW + 1) + x1]
                     - precompSums[y1 * (sW + 1) + x0] + precompSums[y0 * (sW + 1) + x0];
            uint count = (uint)((x1 - x0) * (y1 - y0));
            // Adding count / 2 rounds to nearest: sum 10 over count 4 gives (10 + 2) / 4 = 3.
            return (byte)((sum + count / 2) / count);
        }

        /// <summary>
        /// Single pass over the one-byte grid, with a table sized like the public overload's.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Apply(int radius, BelrorelSegmentedBitmap sourceBitmap)
        {
            int sW = sourceBitmap.Width, sH = sourceBitmap.Height;
            SimpleBlurSpeedOptimProc(sourceBitmap, sW, sH, new uint[(sW + 1) * (sH + 1)], radius, 1, 0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SimpleBlurSpeedOptimProc(BelrorelSegmentedBitmap sourceBitmap, int sW, int sH, uint[] precompSums, int radius, int bytesPerPixel, int pixelOffset)
        {
            for (int y = 0; y < sH; y++)
            {
                uint rowSum = 0;
                for (int x = 0; x < sW; x++)
                {
                    // Data is indexed [x, y], column first.
                    rowSum += sourceBitmap.Data[x, y];
                    precompSums[(y + 1) * (sW + 1) + x + 1] = precompSums[y * (sW + 1) + x + 1] + rowSum;
                }
            }
            for (int y = 0; y < sH; y++)
                for (int x = 0; x < sW; x++)
                    sourceBitmap.Data[x, y] = BoxAverage(precompSums, sW, sH, x, y, radius);
        }
    }
}
