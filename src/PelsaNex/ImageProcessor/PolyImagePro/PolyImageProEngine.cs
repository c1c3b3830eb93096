/*
 * Bridges .NET bitmaps and the native PolyImagePro library through PolyImageProWrapper calls.
 * Images live in library sessions identified by uint numbers, and 0 means none. Loading or
 * creating an image opens a new session that the caller then owns; on failure ThrowPolyException
 * destroys that session before throwing. Pixels cross between the two sides row by row through
 * CopySwapped, which converts between BGRA order and the library's RGBA order. BelrorelEngine
 * gives one shared engine, created on first use, plus a GDI+ resize that does not go through the
 * library.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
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
            // Created on the first read and reused after that.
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
                // Sizes below 1 become 1, since a Bitmap cannot be zero-sized; asking for 0×50
                // yields 1×50.
                Bitmap resized = new Bitmap(Math.Max(1, newWidth), Math.Max(1, newHeight), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(resized))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // Together with bicubic interpolation, this keeps edges aligned to pixel
                    // centres when scaling.
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.DrawImage(bmp.WorkingBitmap, new Rectangle(0, 0, resized.Width, resized.Height));
                }
                // The wrapper now holds the new 32bpp ARGB bitmap, whatever format it held before.
                bmp.WorkingBitmap = resized;
            }
        }
    }

    /// <summary>
    /// Drives the native PolyImagePro library through PolyImageProWrapper. An image lives in a
    /// library session (a number); its pixels are RGBA, 4 bytes a pixel, rows top-down.
    /// Failed calls throw PolyImageProException with the library's own error message.
    /// </summary>
    public class PolyImageProEngine
    {
        private const int cPixelTypeRGBA = 1;
        /// <summary>Per session: the pixel type and the line width set by the providers.</summary>
        private readonly Dictionary<uint, int[]> iSessionParams = new Dictionary<uint, int[]>();
        /// <summary>
        /// Set by ThrowPolyException and by a failed Resize; GetLastError returns it.
        /// </summary>
        private uint iLastErrorSession;

        /// <summary>The formats the library writes.</summary>
        public void FillSavableFormats(Dictionary<string, SaveFormatProperties> savableFormats)
        {
            // Dictionary.Add throws on a key that is already present, so the dictionary must not
            // already hold these filters.
            savableFormats.Add(SaveFormat.JpgFilesFilter, SaveFormat.JpgFilesFilterSaveFormatProperties);
            savableFormats.Add(SaveFormat.TifFilesFilter, SaveFormat.TifFilesFilterSaveFormatProperties);
            savableFormats.Add(SaveFormat.PngFilesFilter, SaveFormat.PngFilesFilterSaveFormatProperties);
            savableFormats.Add(SaveFormat.BmpFilesFilter, SaveFormat.BmpFilesFilterSaveFormatProperties);
        }

        /// <returns>The new session holding the image.</returns>
        public uint LoadFromFile(string fullFilePath, ProgressValueCallback progressCallback)
        {
            uint session = PolyImageProWrapper.cNewSession();
            // On failure the new session is destroyed and the exception carries the library's
            // message, so no session is left open.
            if (!PolyImageProWrapper.cLoadImage(session, fullFilePath, 0, null, 0))
                ThrowPolyException("cLoadImage", session, true);
            return session;
        }

        /// <summary>The library has no preview mode: the whole image is loaded.</summary>
        public uint LoadFromFile(string fullFilePath, Graphics gr, int previewWidth, int previewHeight, ProgressValueCallback progressCallback)
        {
            // The Graphics and preview size are not used; the result equals the two-argument
            // overload.
            return LoadFromFile(fullFilePath, progressCallback);
        }

        public uint LoadAsThumbnailFromFile(string fullFilePath, int maxWidth, int maxHeight)
        {
            uint session = PolyImageProWrapper.cNewSession();
            // The casts to short wrap sizes above 32767; for example, 40000 becomes -25536.
            if (!PolyImageProWrapper.cLoadThumbnail(session, fullFilePath, (short)maxWidth, (short)maxHeight))
                ThrowPolyException("cLoadThumbnail", session, true);
            return session;
        }

        public void SaveToFile(string fullFilePath, SaveFormat saveFormat, uint session)
        {
            PolyImageProWrapper.FormatType format;
            // Matching is case-insensitive, so "photo.JPEG" saves as JPG; unlisted extensions pass
            // UNKNOWN to the library.
            switch (Path.GetExtension(fullFilePath).ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": format = PolyImageProWrapper.FormatType.JPG; break;
                case ".png": format = PolyImageProWrapper.FormatType.PNG; break;
                case ".bmp": format = PolyImageProWrapper.FormatType.BMP_Uncompressed; break;
                case ".tif": case ".tiff": format = PolyImageProWrapper.FormatType.TIFF_LZW; break;
                default: format = PolyImageProWrapper.FormatType.UNKNOWN; break;
            }
            // The session is not destroyed on failure, because the caller still owns it.
            if (!PolyImageProWrapper.cSave(session, fullFilePath, format, false, null, 0))
                ThrowPolyException("cSave", session, false);
        }

        /// <summary>Draws the fragment (in image pixels) of the session's image over the whole final bitmap.</summary>
        public void ToDotNetBitmapWrapper(uint session, DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH)
        {
            // A temporary full copy of the image, disposed once drawn. The fragment is scaled to
            // fill the whole final bitmap.
            DotNetBitmapWrapper bmp = ToDotNetBitmapWrapper(session);
            finalBitmap.DrawDotNetBitmapWrapper(bmp, new Rectangle(0, 0, finalBitmap.Width, finalBitmap.Height),
                xOrigin, yOrigin, fragmentW, fragmentH, GraphicsUnit.Pixel, null);
            bmp.Dispose();
        }

        /// <returns>A new 32-bit ARGB bitmap with the pixels of the session's image.</returns>
        public unsafe DotNetBitmapWrapper ToDotNetBitmapWrapper(uint session)
        {
            // Both are 0 when the session holds no image (see Info).
            int w = GetWidth(session), h = GetHeight(session);
            byte* src = null;
            // src points into the library's own buffer; it is only read here.
            if (!PolyImageProWrapper.cGetBitsPtr(session, &src))
                ThrowPolyException("cGetBitsPtr", session, false);
            DotNetBitmapWrapper bmp = new DotNetBitmapWrapper(w, h, PixelFormat.Format32bppArgb);
            using (bmp.LockBits(ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb))
                for (int y = 0; y < h; y++)
                    CopySwapped(src + y * w * 4, bmp.LockedBitsPtr + y * bmp.LockedStride, w);
            return bmp;
        }

        /// <returns>A new session holding the pixels of the bitmap.</returns>
        public unsafe uint FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp)
        {
            uint session = PolyImageProWrapper.cNewSession();
            byte* dst = null;
            // A failure of either call is reported as cNewImage, and the session is destroyed.
            if (!PolyImageProWrapper.cNewImage(session, (uint)bmp.Width, (uint)bmp.Height, 0) || !PolyImageProWrapper.cGetBitsPtr(session, &dst))
                ThrowPolyException("cNewImage", session, true);
            using (bmp.LockBits(ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb))
                for (int y = 0; y < bmp.Height; y++)
                    CopySwapped(bmp.LockedBitsPtr + y * bmp.LockedStride, dst + y * bmp.Width * 4, bmp.Width);
            return session;
        }

        /// <summary>Copies pixels between BGRA (.NET) and RGBA (library) order.</summary>
        private static unsafe void CopySwapped(byte* src, byte* dst, int pixels)
        {
            // The same swap serves both directions because exchanging bytes 0 and 2 undoes itself;
            // BGRA (10, 20, 30, 255) becomes RGBA (30, 20, 10, 255).
            for (int i = 0; i < pixels * 4; i += 4)
            {
                dst[i] = src[i + 2]; dst[i + 1] = src[i + 1]; dst[i + 2] = src[i]; dst[i + 3] = src[i + 3];
            }
        }

        /// <summary>Resizes the session's image bilinearly; false when the library fails (see GetLastErrorMessage).</summary>
        public bool Resize(uint session, int newWidth, int newHeight)
        {
            // The same short-cast wrap as in LoadAsThumbnailFromFile applies. This call records
            // the session instead of throwing, and leaves the session open.
            if (PolyImageProWrapper.cOpResizeEx(session, (short)newWidth, (short)newHeight, PolyImageProWrapper.ResampleType.Bilinear, false))
                return true;
            iLastErrorSession = session;
            return false;
        }

        public uint CloneSession(uint session)
        {
            // Session 0 stands for no image, so it is returned without calling the library.
            return session == 0 ? 0 : PolyImageProWrapper.cDupSession(session);
        }

        public int GetWidth(uint session) { return (int)Info(session)[0]; }
        public int GetHeight(uint session) { return (int)Info(session)[1]; }
        public int GetBPP(uint session) { return (int)Info(session)[2]; }
        public bool GetIsGray(uint session) { return Info(session)[5] != 0; }
        public int GetOriginalWidth(uint session) { return (int)Info(session)[3]; }
        /// <summary>
        /// Indices follow Info's array: 0 width, 1 height, 2 bits a pixel, 3 and 4 original size, 5
        /// gray.
        /// </summary>
        public int GetOriginalHeight(uint session) { return (int)Info(session)[4]; }

        /// <summary>Width, height, bits a pixel, original width and height, gray; all 0 when the session holds no image.</summary>
        private uint[] Info(uint session)
        {
            uint w = 0, h = 0, ow = 0, oh = 0, pages = 0;
            byte bpp = 0;
            bool isGray = false;
            double gamma = 0;
            PolyImageProWrapper.FormatType format = PolyImageProWrapper.FormatType.UNKNOWN;
            // A failed query gives the same all-zero array as session 0.
            if (session == 0 || !PolyImageProWrapper.cGetImageInfo(session, ref w, ref h, ref bpp, ref ow, ref oh, ref format, ref pages, ref isGray, ref gamma))
                return new uint[6];
            // A fresh array on each call, so each getter above queries the library again.
            return new uint[] { w, h, bpp, ow, oh, isGray ? 1u : 0u };
        }

        /// <summary>The session of the last failed call (0 when none failed).</summary>
        public uint GetLastError() { return iLastErrorSession; }

        public string GetLastErrorMessage(uint session) { return PolyImageProWrapper.cLastErrorMessage(session); }

        public int PT_RGBA() { return cPixelTypeRGBA; }

        public void SetPixelType(uint session, int pixelType) { SessionParams(session)[0] = pixelType; }

        public void SetLineWidth(uint session, int lineWidth) { SessionParams(session)[1] = lineWidth; }

        /// <summary>
        /// Entries appear on first use with the defaults {RGBA, 1}; index 0 holds the pixel type
        /// and index 1 the line width.
        /// </summary>
        private int[] SessionParams(uint session)
        {
            int[] p;
            if (!iSessionParams.TryGetValue(session, out p))
                iSessionParams[session] = p = new int[] { cPixelTypeRGBA, 1 };
            return p;
        }

        private void ThrowPolyException(string functionName, uint session, bool destroySession)
        {
            // The message is read before the session can be destroyed on the next lines.
            string message = PolyImageProWrapper.cLastErrorMessage(session);
            // Recorded even when the session is then destroyed, so GetLastError may return a
            // number that no longer names a live session.
            iLastErrorSession = session;
            if (destroySession)
                PolyImageProWrapper.cDestroySession(session);
            // For example, "Error (Func:cSave): " followed by the library's text.
            throw new PolyImageProException(String.Format("Error (Func:{0}): {1}", functionName, message));
        }
    }

    /// <summary>
    /// The engine's failure type, thrown by every operation except Resize.
    /// </summary>
    public class PolyImageProException : PelsaNex.Utils.Debugging.BelrorelException
    {
        public PolyImageProException(string message) : base(message)
        {
        }
    }
}
