/*
 * Flood-fills a 4-connected area of a 32-bit ARGB bitmap and recolours it in place. A pixel joins
 * the area when its colour is within a per-channel tolerance of the seed pixel's colour and it is
 * not zero in an optional mask. Fill converts the seed from image to layer coordinates, locks the
 * bitmap and passes the raw bits to the main FillPixel overload. That overload runs an explicit
 * stack held in two static coordinate arrays, and Push with CheckPixel keeps each pixel queued at
 * most once. Afterwards it can append the area's outline, in image coordinates, to a caller's
 * list; Initialize must run before any push, and Fill does this on first use.
 */
namespace PelsaNex.ImageProcessor.Algorithms
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using PelsaNex.ImageProcessor.Bitmaps;

    public class FloodFill
    {
        /// <summary>
        /// Fields follow the byte order of Format32bppArgb pixels in memory (blue, green, red,
        /// alpha), so a pointer at a pixel's first byte reads each channel directly.
        /// </summary>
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
        /// Stack of pending x coordinates, paired by index with iYPositions; both are static, so
        /// every FloodFill instance shares them, and they hold coordinates as short.
        /// </summary>
        private static short[] iXPositions;
        private static short[] iYPositions;
        /// <summary>
        /// Count of entries on the stack; the top entry is at iXYIndex - 1, and zero means empty.
        /// </summary>
        private int iXYIndex;
        /// <summary>
        /// Marks every pixel already pushed during the current fill; each main FillPixel call
        /// reallocates it at the bitmap's size.
        /// </summary>
        private bool[,] iPixelsChecked;
        /// <summary>
        /// Read by the main FillPixel overload; Fill and the tolerance overload set it first, while
        /// the overload taking outline points and offsets keeps whatever value an earlier call
        /// left.
        /// </summary>
        private bool iAutoBlending;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FloodFill() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
            // 1 << 22 is 4,194,304 entries per array. Each pixel is pushed at most once per fill,
            // so an image of up to that many pixels, such as 2048 x 2048, never fills the stack.
            iXPositions = new short[1 << 22];
            iYPositions = new short[1 << 22];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CheckPixel(int x, int y, int width, int height)
        {
            // Rejects pixels outside the bitmap and pixels already pushed; the bounds tests come
            // first so the array is never indexed out of range.
            return x >= 0 && y >= 0 && x < width && y < height && !iPixelsChecked[x, y];
        }

        private void Push(int x, int y)
        {
            if (iXYIndex >= iXPositions.Length)
                throw new FloodFillManualStackOverflowException("The flood fill position stack is full.");
            // Marking on push rather than on pop stops a pixel reached from two neighbours from
            // being queued twice.
            iPixelsChecked[x, y] = true;
            iXPositions[iXYIndex] = (short)x;
            iYPositions[iXYIndex++] = (short)y;
        }

        #region GetPixel/Set
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe PixelDataArgb* GetPixelStruct(int x, int y, byte* bits, int stride, int width, int height, BitmapData bmd) { return (PixelDataArgb*)(bits + y * stride + x * 4); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe PixelDataArgb* GetPixelStructAlpha(int x, int y, byte* bits, int stride, int width, int height, BitmapData bmd) { return GetPixelStruct(x, y, bits, stride, width, height, bmd); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe uint GetPixel(int x, int y, byte* bits, int stride, int width, int height, BitmapData bmd) { return *(uint*)GetPixelStruct(x, y, bits, stride, width, height, bmd); }

        /// <summary>
        /// On a little-endian machine the uint's top byte is Alpha, so shifting by 24 leaves the
        /// alpha value 0-255.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe uint GetPixelAlpha(int x, int y, byte* bits, int stride, int width, int height, BitmapData bmd) { return GetPixel(x, y, bits, stride, width, height, bmd) >> 24; }

        /// <summary>
        /// Color.FromArgb(int) reads the value as 0xAARRGGBB, which matches the uint read from the
        /// B, G, R, A bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe Color GetPixel(int x, int y, BitmapData bmd) { return Color.FromArgb((int)GetPixel(x, y, (byte*)bmd.Scan0, bmd.Stride, bmd.Width, bmd.Height, bmd)); }

        /// <summary>
        /// A null mask yields 255, so every pixel passes the mask test when no mask is given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private byte GetPixel(int x, int y, BelrorelSegmentedBitmap bmp) { return bmp == null ? (byte)255 : (byte)bmp.GetPixel(x, y); }

        /// <summary>
        /// Sets the blending flag, then fills with no outline, no removal and zero offsets.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillPixel(int x, int y, BitmapData bmd, BelrorelSegmentedBitmap maskBd, Color c, Color org, int tolerance, bool autoBlending) { iAutoBlending = autoBlending; FillPixel(x, y, bmd, maskBd, c, org, null, false, tolerance, 0, 0); }

        /// <summary>
        /// Exact-colour fill: tolerance 0 and blending off.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillPixel(int x, int y, BitmapData bmd, BelrorelSegmentedBitmap maskBd, Color c, Color org) { FillPixel(x, y, bmd, maskBd, c, org, 0, false); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillPixel(int x, int y, BitmapData bmd, BelrorelSegmentedBitmap maskBd, Color c, Color org, List<List<Point>> outlinePoints, bool removeRegion, int layerOffsetX, int layerOffsetY) { FillPixel(x, y, bmd, maskBd, c, org, outlinePoints, removeRegion, 0, layerOffsetX, layerOffsetY); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe void FillPixel(int x, int y, BitmapData bmd, BelrorelSegmentedBitmap maskBd, Color c, Color org, List<List<Point>> outlinePoints, bool removeRegion, int tolerance, int layerOffsetX, int layerOffsetY)
        {
            int w = bmd.Width, h = bmd.Height;
            byte* bits = (byte*)bmd.Scan0;
            bool[,] region = new bool[w, h];
            iPixelsChecked = new bool[w, h];
            iXYIndex = 0;
            Push(x, y);
            while (iXYIndex > 0)
            {
                x = iXPositions[--iXYIndex];
                y = iYPositions[iXYIndex];
                PixelDataArgb* p = GetPixelStruct(x, y, bits, bmd.Stride, w, h, bmd);
                // Largest absolute channel difference from org. For a pixel R 100, G 50, B 200, A
                // 255 against org 90, 60, 195, 255 the differences are 10, 10, 5 and 0, so d is
                // 10: it passes at tolerance 10 and fails at 9.
                int d = System.Math.Max(System.Math.Max(System.Math.Abs(p->Red - org.R), System.Math.Abs(p->Green - org.G)),
                                        System.Math.Max(System.Math.Abs(p->Blue - org.B), System.Math.Abs(p->Alpha - org.A)));
                // The region ends where the colour leaves the tolerance or the mask is 0.
                if (d > tolerance || GetPixel(x, y, maskBd) == 0)
                    continue;
                // Only accepted pixels get here. A rejected pixel stays marked in iPixelsChecked
                // and pushes no neighbours, so it bounds the area without being visited again.
                region[x, y] = true;
                // Weight kept for the old colour, always below 1 because of the + 1.0. With
                // tolerance 10, d 0 gives k 0 (full fill colour) and d 10 gives 10/11, about 0.91,
                // keeping most of the old colour; with blending off k is 0 for every pixel.
                double k = iAutoBlending ? d / (tolerance + 1.0) : 0;
                if (removeRegion)
                    p->Alpha = 0;
                else
                {
                    // Each channel mixes the fill colour and the old colour by k, and + 0.5 rounds
                    // to nearest before the byte cast.
                    p->Blue = (byte)(c.B * (1 - k) + p->Blue * k + 0.5); p->Green = (byte)(c.G * (1 - k) + p->Green * k + 0.5);
                    p->Red = (byte)(c.R * (1 - k) + p->Red * k + 0.5); p->Alpha = (byte)(c.A * (1 - k) + p->Alpha * k + 0.5);
                }
                // A neighbour is recoloured only when it is popped, so each pixel's tolerance test
                // reads its original colour.
                if (CheckPixel(x + 1, y, w, h)) Push(x + 1, y);
                if (CheckPixel(x - 1, y, w, h)) Push(x - 1, y);
                if (CheckPixel(x, y + 1, w, h)) Push(x, y + 1);
                if (CheckPixel(x, y - 1, w, h)) Push(x, y - 1);
            }
            if (outlinePoints == null)
                return;
            // The outline: region pixels with a 4-neighbour outside the region, in image coordinates.
            List<Point> outline = new List<Point>();
            // The edge tests come first so the neighbour indexing never leaves the grid; a region
            // pixel on the bitmap border always counts as outline.
            for (y = 0; y < h; y++)
                for (x = 0; x < w; x++)
                    if (region[x, y] && (x == 0 || y == 0 || x == w - 1 || y == h - 1 ||
                                         !region[x - 1, y] || !region[x + 1, y] || !region[x, y - 1] || !region[x, y + 1]))
                        outline.Add(new Point(x + layerOffsetX, y + layerOffsetY));
            // One list is appended per call, even an empty one, for example when the seed's mask
            // value is 0.
            outlinePoints.Add(outline);
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Fill(System.Drawing.Image img, BelrorelSegmentedBitmap maskBmp, Point pos, Color color, List<List<Point>> outlinePoints, int tolerance, bool autoBlending, int layerOffsetX, int layerOffsetY)
        {
            Bitmap bmp = (Bitmap)img;
            // Turns the image position into layer coordinates: pos (120, 80) with offsets (100,
            // 50) gives (20, 30). A seed outside the layer bitmap returns with nothing changed and
            // no outline added.
            int x = pos.X - layerOffsetX, y = pos.Y - layerOffsetY;
            if (x < 0 || y < 0 || x >= bmp.Width || y >= bmp.Height)
                return;
            if (iXPositions == null)
                Initialize();
            // Locking as Format32bppArgb gives the 4-byte B, G, R, A layout that PixelDataArgb and
            // the pointer arithmetic rely on, whatever the source format.
            BitmapData bmd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try
            {
                iAutoBlending = autoBlending;
                // org is the seed's own colour, so the seed has d 0 and always passes the
                // tolerance test; only a mask value of 0 there stops the fill at once.
                FillPixel(x, y, bmd, maskBmp, color, GetPixel(x, y, bmd), outlinePoints, false, tolerance, layerOffsetX, layerOffsetY);
            }
            finally
            {
                // Runs even when Push throws FloodFillManualStackOverflowException, so the bitmap
                // is unlocked in every case.
                bmp.UnlockBits(bmd);
            }
        }
    }
}
