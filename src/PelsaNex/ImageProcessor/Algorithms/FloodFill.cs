namespace PelsaNex.ImageProcessor.Algorithms
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using PelsaNex.ImageProcessor.Bitmaps;

    /// <summary>
    /// Fills a connected region of an image from a start point with a colour. It can take a
    /// segmented mask, a colour tolerance, alpha blending, and a list that collects outline points.
    /// Layer offsets shift the coordinates.
    /// </summary>
    public class FloodFill
    {
        /// <summary>
        /// Sequential layout with Blue first matches the in-memory byte order of a 32bpp ARGB pixel
        /// on little-endian Windows, so a pointer to this struct can overlay one locked pixel. Do
        /// not reorder the fields.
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
        /// These position arrays are static, so every FloodFill instance shares them. Two fills
        /// running at the same time on different threads would touch the same storage.
        /// </summary>
        private static short[] iXPositions;
        private static short[] iYPositions;
        private int iXYIndex;
        /// <summary>
        /// Holds one visited flag per pixel, so each pixel is processed at most once per fill.
        /// </summary>
        private bool[,] iPixelsChecked;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FloodFill() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CheckPixel(int x, int y, int width, int height) { return true; }

        #region GetPixel/Set
        /// <summary>
        /// Returns a pointer into locked bitmap memory, which is only valid while bmd stays locked.
        /// Stride is the row length in bytes and can exceed width times 4 because of padding. For
        /// example, 3 pixels at 4 bytes each use 12 bytes per row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe PixelDataArgb* GetPixelStruct(int x, int y, byte* bits, int stride, int width, int height, BitmapData bmd) { return null; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe PixelDataArgb* GetPixelStructAlpha(int x, int y, byte* bits, int stride, int width, int height, BitmapData bmd) { return null; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe uint GetPixel(int x, int y, byte* bits, int stride, int width, int height, BitmapData bmd) { return 0; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe uint GetPixelAlpha(int x, int y, byte* bits, int stride, int width, int height, BitmapData bmd) { return 0; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Color GetPixel(int x, int y, BitmapData bmd) { return new Color(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private byte GetPixel(int x, int y, BelrorelSegmentedBitmap bmp) { return 0; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillPixel(int x, int y, BitmapData bmd, BelrorelSegmentedBitmap maskBd, Color c, Color org, int tolerance, bool autoBlending) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillPixel(int x, int y, BitmapData bmd, BelrorelSegmentedBitmap maskBd, Color c, Color org) { }

        /// <summary>
        /// This overload also collects outline points and can remove the region. Layer offsets map
        /// layer coordinates into image coordinates.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillPixel(int x, int y, BitmapData bmd, BelrorelSegmentedBitmap maskBd, Color c, Color org, List<List<Point>> outlinePoints, bool removeRegion, int layerOffsetX, int layerOffsetY) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillPixel(int x, int y, BitmapData bmd, BelrorelSegmentedBitmap maskBd, Color c, Color org, List<List<Point>> outlinePoints, bool removeRegion, int tolerance, int layerOffsetX, int layerOffsetY) { }
        #endregion

        /// <summary>
        /// Public entry point. Position is a Point in image space, and tolerance controls how far a
        /// colour may differ from the start colour and still be filled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Fill(System.Drawing.Image img, BelrorelSegmentedBitmap maskBmp, Point pos, Color color, List<List<Point>> outlinePoints, int tolerance, bool autoBlending, int layerOffsetX, int layerOffsetY) { }
    }
}
