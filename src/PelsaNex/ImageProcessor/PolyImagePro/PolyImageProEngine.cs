using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils;
using PelsaNex.Utils.CommonDelegates;

namespace PelsaNex.ImageProcessor.PolyImagePro
{
    /// <summary>
    /// The imaging engines of the library.
    /// </summary>
    public static class BelrorelEngine
    {
        private static PolyImageProEngine iPolyImageProEngine;

        public static PolyImageProEngine PolyImageProEngine
        {
            get { return iPolyImageProEngine ?? (iPolyImageProEngine = new PolyImageProEngine()); }
        }

        /// <summary>
        /// Bitmap operations done with GDI+.
        /// </summary>
        public static class BitmapProcessor
        {
            /// <summary>
            /// Resizes the bitmap of the wrapper in place, with high-quality bicubic interpolation.
            /// </summary>
            public static void ResizeInterpolated(DotNetBitmapWrapper bmp, int newWidth, int newHeight)
            {
                Bitmap resized = new Bitmap(Math.Max(1, newWidth), Math.Max(1, newHeight), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(resized))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.DrawImage(bmp.WorkingBitmap, new Rectangle(0, 0, resized.Width, resized.Height));
                }
                bmp.WorkingBitmap = resized;
            }
        }
    }

    /// <summary>
    /// Declaration of the wrapper of the native PolyImagePro library (issue 4 fills it).
    /// </summary>
    public class PolyImageProEngine
    {
        public void FillSavableFormats(Dictionary<string, SaveFormatProperties> savableFormats) { throw new NotImplementedException(); }
        public void LoadFromFile(string fullFilePath, ProgressValueCallback progressCallback) { throw new NotImplementedException(); }
        public void LoadFromFile(string fullFilePath, Graphics gr, int previewWidth, int previewHeight, ProgressValueCallback progressCallback) { throw new NotImplementedException(); }
        public void LoadAsThumbnailFromFile(string fullFilePath, int maxWidth, int maxHeight) { throw new NotImplementedException(); }
        public void SaveToFile(string fullFilePath, SaveFormat saveFormat, uint session) { throw new NotImplementedException(); }
        public void ToDotNetBitmapWrapper(uint session, DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH) { throw new NotImplementedException(); }
        public uint CloneSession(uint session) { throw new NotImplementedException(); }
        public int GetWidth(uint session) { throw new NotImplementedException(); }
        public int GetHeight(uint session) { throw new NotImplementedException(); }
        public int GetBPP(uint session) { throw new NotImplementedException(); }
        public bool GetIsGray(uint session) { throw new NotImplementedException(); }
        public int GetOriginalWidth(uint session) { throw new NotImplementedException(); }
        public int GetOriginalHeight(uint session) { throw new NotImplementedException(); }
        public uint GetLastError() { throw new NotImplementedException(); }
        public int PT_RGBA() { throw new NotImplementedException(); }
        public void SetPixelType(uint session, int pixelType) { throw new NotImplementedException(); }
        public void SetLineWidth(uint session, int lineWidth) { throw new NotImplementedException(); }
    }

    public class PolyImageProException : PelsaNex.Utils.Debugging.BelrorelException
    {
        public PolyImageProException(string message) : base(message)
        {
        }
    }
}
