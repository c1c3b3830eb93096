using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

using PelsaNex.Utils;
using PelsaNex.Utils.Threading;

namespace PelsaNex.ImageProcessor.Bitmaps
{
    /// <summary>
    /// This is the base class wraps the System.Drawing.Bitmap class from .Net Framework. (DotNetBitmapWrapper == standart bitmap).
    /// There is also a collection of extended classes that work on the base class (all dotnet bitmap wrappers).
    /// The classes of the extended collection have addiotional functions that are accelerated by unsafe (non debugable) code
    /// or providing an interface around accelerated functions of the base class. They are named dedicated.
    /// You may add custom functions to an extended bitmap wrapper that are performance critical when inheriting
    /// from your bitmap wrapper.
    /// 
    /// You can use the base class and its supplied dedicated bitmap wrappers all together. Each dedicated class
    /// was made type compatible with the base class. Just inherit in the object hierachy.
    /// 
    /// </summary>
    public class DotNetBitmapWrapper : IDisposable, ICloneable, ISyncLock
    {
        /// <summary>Disposed flag.</summary>
        private bool iDisposed;

        /// <summary>I sync lock.</summary>
        private ILockable iSyncLock;

        /// <summary>I this module.</summary>
        private static readonly ModuleData iThisModule;

        // Locking
        /// <summary>I bitmap data.</summary>
        private BitmapData iBitmapData;
        
        /// <summary>The f locked width.</summary>
        private int fLockedWidth;
        
        /// <summary>The f locked height.</summary>
        private int fLockedHeight;
        
        /// <summary>The f locked stride.</summary>
        private int fLockedStride;

        /// <summary>The f locked bits pointer.</summary>
        unsafe private byte* fLockedBitsPointer;

        /// <summary>
        /// Gets the collection of lines of the bitmap.
        /// </summary>
        public LineCollection Lines;

        /// <summary>
        /// We use standard bitmaps from the standard C# classes.
        /// </summary>
        private Bitmap fWrappedDotNetBitmap;

        // Disposing
        #region IDisposable

        /// <summary>
        /// Diposes the wrapped bitmap data.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose bitmap data.
        /// </summary>
        /// <param name="disposing">rerturns disposed</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!iDisposed)
            {
                if (disposing)
                {
                    if (iBitmapData != null) fWrappedDotNetBitmap.UnlockBits(iBitmapData);
                    if (fWrappedDotNetBitmap != null) fWrappedDotNetBitmap.Dispose();
                }
                iDisposed = true;
            }
        }

        #endregion
        #region ICloneable

        /// <summary>
        /// Clones bitmap wrapper to a new instance with a copy of the pixels.
        /// </summary>
        /// <returns>ubject which represents the clone(!!).</returns>
        public object Clone()
        {
            return CloneAsDotNetBitmapWrapper();
        }

        /// <summary>
        /// Clones a bitmap wrapper to a new instance with the same rectangle and the orginal pixleformat.
        /// </summary>
        /// <returns>new instance.</returns>
        public DotNetBitmapWrapper CloneAsDotNetBitmapWrapper()
        {
            return CloneAsDotNetBitmapWrapper(new Rectangle(0, 0, this.Width, this.Height), this.PixelFormat);
        }

        /// <summary>
        /// Clones a bitmap wrapper to a new instance with a diffrent rectangle and if nedded different pixelformat,
        /// copying the pixels of rect.
        /// </summary>
        /// <param name="rect">Bounds of the underlying .net bitmap wrapper instance.</param>
        /// <param name="pixelFormat">PixelFormat of the .net bitmap wrapper instance. Can be different from the original</param>
        /// <returns>new instance.</returns>
        public DotNetBitmapWrapper CloneAsDotNetBitmapWrapper(Rectangle rect, PixelFormat pixelFormat)
        {
            if ((pixelFormat & PixelFormat.Indexed) != 0) pixelFormat = PixelFormat.Format32bppArgb;  //Graphics cannot draw into an indexed bitmap
            DotNetBitmapWrapper newInstance = new DotNetBitmapWrapper(rect.Width, rect.Height, pixelFormat);
            using (Graphics g = Graphics.FromImage(newInstance.fWrappedDotNetBitmap))
            {
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.DrawImage(fWrappedDotNetBitmap, new Rectangle(0, 0, rect.Width, rect.Height), rect, GraphicsUnit.Pixel);
            }

            newInstance.Lines = new DotNetBitmapWrapper.LineCollection(newInstance);
            return newInstance;
        }

        #endregion
        #region ISyncLock

        /// <summary>
        /// Gets the sync lock.
        /// </summary>
        public ILockable SyncLock
        {
            get { return iSyncLock; }
        }

        /// <summary>
        /// Links to parent I sync lock.
        /// </summary>
        /// <param name="parentSyncLock">The parent sync lock.</param>
        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
            if (parentSyncLock != null && parentSyncLock.SyncLock != null)
                iSyncLock = parentSyncLock.SyncLock;
        }

        #endregion

        // Constructors
        #region Constructer
        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetBitmapWrapper"/> class.
        /// </summary>
        public DotNetBitmapWrapper() { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetBitmapWrapper"/> class.
        /// </summary>
        /// <param name="original">Bitmap to initialize the tbmp data object</param>
        public DotNetBitmapWrapper(Image original)
        {
            if (original == null) return;

            // have to make the target format 32 bit, because we need
            // to be able to get a pixel pointer lateron (that points to 
            // a correct representation of a 32 bit pixel at all times).
            if (original.PixelFormat == PixelFormat.Format32bppArgb ||
                original.PixelFormat == PixelFormat.Format32bppPArgb ||
                original.PixelFormat == PixelFormat.Format32bppRgb)
            {
                fWrappedDotNetBitmap = (Bitmap)original;
            }
            else
            {
                fWrappedDotNetBitmap = new Bitmap(original.Width, original.Height, PixelFormat.Format32bppArgb);
                using (Graphics targetGraphics = Graphics.FromImage(fWrappedDotNetBitmap))
                {
                    targetGraphics.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height));
                }
            }
            Lines = new DotNetBitmapWrapper.LineCollection(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetBitmapWrapper"/> class.
        /// </summary>
        /// <param name="stream">Stream to read in the bitmap.</param>
        public DotNetBitmapWrapper(Stream stream)
        {
            fWrappedDotNetBitmap = new Bitmap(stream);
            Lines = new DotNetBitmapWrapper.LineCollection(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetBitmapWrapper"/> class.
        /// </summary>
        /// <param name="filename">Filename which contains the bitmap.</param>
        public DotNetBitmapWrapper(string filename)
        {
            // make sure that File access is not locked
            if (filename == null || filename.Length == 0) return;
            Stream stream = new MemoryStream(File.ReadAllBytes(filename));
            this.fWrappedDotNetBitmap = new Bitmap(stream);

            Lines = new DotNetBitmapWrapper.LineCollection(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetBitmapWrapper"/> class.
        /// </summary>
        /// <param name="width">Width of the new bitmap.</param>
        /// <param name="height">Height of the new bitmap.</param>
        public DotNetBitmapWrapper(int width, int height)
        {
            fWrappedDotNetBitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            Lines = new DotNetBitmapWrapper.LineCollection(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetBitmapWrapper"/> class.
        /// </summary>
        /// <param name="width">Width of the new bitmap.</param>
        /// <param name="height">Height of the new bitmap.</param>
        /// <param name="format">PixelFormat of the new bitmap.</param>
        public DotNetBitmapWrapper(int width, int height, PixelFormat format)
        {
            fWrappedDotNetBitmap = new Bitmap(width, height, format);
            Lines = new DotNetBitmapWrapper.LineCollection(this);
        }

        /// <summary>
        /// Initializes the module data.
        /// </summary>
        static DotNetBitmapWrapper()
        {
            iThisModule = Modules.GetInfo("MODULE_NAME");
        }

        /// <summary>
        /// A new bitmap of the size and format.
        /// </summary>
        public static DotNetBitmapWrapper Global_CreateNewBitmap(int width, int height, BelrorelPixelFormat pixelFormat)
        {
            return new DotNetBitmapWrapper(width, height, ToPixelFormat(pixelFormat));
        }
        #endregion

        // Locking
        #region Locking

        /// <summary>
        /// Locks the bitmap pixel access.
        /// </summary>
        /// <param name="rect">Rectangle of the bitmap to lock</param>
        /// <param name="flags">LockMode to use</param>
        /// <param name="pixelFormat">Pixelformat used within the computation</param>
        /// <returns>System.Object which is an unlocker object (IDispose).</returns>
        public DotNetBitmapWrapperUnlocker LockBits(Rectangle rect, ImageLockMode flags, PixelFormat pixelFormat)
        {
            if (fWrappedDotNetBitmap.PixelFormat != PixelFormat.Format32bppPArgb &&
                fWrappedDotNetBitmap.PixelFormat != PixelFormat.Format32bppArgb &&
                fWrappedDotNetBitmap.PixelFormat != PixelFormat.Format32bppRgb)
            {
                // The bitmap is replaced by its 32 bpp ARGB copy (Graphics cannot draw into an indexed bitmap).
                Bitmap tempBmp = new Bitmap(this.Width, this.Height);
                Graphics tempAcqGraphics = Graphics.FromImage(tempBmp);
                tempAcqGraphics.DrawImage(fWrappedDotNetBitmap, new Rectangle(0, 0, this.Width, this.Height));
                tempAcqGraphics.Dispose();
                if (fWrappedDotNetBitmap.HorizontalResolution > 0)
                    tempBmp.SetResolution(fWrappedDotNetBitmap.HorizontalResolution, fWrappedDotNetBitmap.VerticalResolution);
                fWrappedDotNetBitmap.Dispose();
                fWrappedDotNetBitmap = tempBmp;
            }

            iBitmapData = fWrappedDotNetBitmap.LockBits(rect, flags, pixelFormat);

            fLockedWidth = iBitmapData.Width;
            fLockedHeight = iBitmapData.Height;
            fLockedStride = iBitmapData.Stride;
            unsafe
            {
                fLockedBitsPointer = (byte*)iBitmapData.Scan0;
            }
            return new DotNetBitmapWrapperUnlocker(this);
        }

        /// <summary>
        /// Locks the bitmap pixel access.
        /// </summary>
        /// <param name="flags">LockMode to use</param>
        /// <param name="pixelFormat">Pixelformat used within the computation</param>
        /// <returns>System.Object which is an unlocker object (IDispose).</returns>
        public DotNetBitmapWrapperUnlocker LockBits(ImageLockMode flags, PixelFormat pixelFormat)
        {
            return LockBits(new Rectangle(0, 0, Width, Height), flags, pixelFormat);
        }

        /// <summary>
        /// Locks the bitmap pixel access.
        /// </summary>
        /// <param name="flags">LockMode to use</param>
        /// <returns>System.Object which is an unlocker object (IDispose).</returns>
        public DotNetBitmapWrapperUnlocker LockBits(ImageLockMode flags)
        {
            // A bitmap that is not 32 bpp is locked as the 32 bpp ARGB bitmap LockBits turns it into.
            return LockBits(new Rectangle(0, 0, Width, Height), flags, System.Drawing.Image.GetPixelFormatSize(this.PixelFormat) == 32 ? this.PixelFormat : PixelFormat.Format32bppArgb);
        }


        #endregion

        // Helpers DotNet Compatibility

        #region Methods
        /// <summary>
        /// Check documentation of System.Drawing.Graphics.
        /// </summary>
        /// <returns>Graphics instance</returns>
        public System.Drawing.Graphics AcquireGraphics()
        {
            return System.Drawing.Graphics.FromImage(this.fWrappedDotNetBitmap);
        }

        /// <summary>
        /// Draws the dot net bitmap wrapper.
        /// </summary>
        /// <param name="drawnBmp">The drawn BMP.</param>
        /// <param name="destRect">The dest rect.</param>
        /// <param name="srcRect">The src rect.</param>
        /// <param name="graphicsUnit">The graphics unit.</param>
        public void DrawDotNetBitmapWrapper(DotNetBitmapWrapper drawnBmp, Rectangle destRect, Rectangle srcRect, GraphicsUnit graphicsUnit)
        {
            Graphics g = AcquireGraphics();
            g.DrawImage(drawnBmp.WrappedDotNetBitmap, destRect, srcRect, graphicsUnit);
            g.Dispose();
        }

        /// <summary>
        /// Draws the dot net bitmap wrapper.
        /// </summary>
        /// <param name="drawnBmp">The drawn BMP.</param>
        /// <param name="destRect">The dest rect.</param>
        /// <param name="srcRect">The src rect.</param>
        /// <param name="graphicsUnit">The graphics unit.</param>
        /// <param name="interpolationMode">The interpolation mode.</param>
        public void DrawDotNetBitmapWrapper(DotNetBitmapWrapper drawnBmp, Rectangle destRect, Rectangle srcRect, GraphicsUnit graphicsUnit, System.Drawing.Drawing2D.InterpolationMode interpolationMode)
        {
            Graphics g = AcquireGraphics();
            g.InterpolationMode = interpolationMode;
            g.DrawImage(drawnBmp.WrappedDotNetBitmap, destRect, srcRect, graphicsUnit);
            g.Dispose();
        }

        /// <summary>
        /// Draws the dot net bitmap wrapper.
        /// </summary>
        /// <param name="drawnBmp">The drawn BMP.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public void DrawDotNetBitmapWrapper(DotNetBitmapWrapper drawnBmp, float x, float y)
        {
            Graphics g = AcquireGraphics();
            g.DrawImage(drawnBmp.WrappedDotNetBitmap, x, y);
            g.Dispose();
        }

        /// <summary>
        /// Draws the dot net bitmap wrapper.
        /// </summary>
        /// <param name="drawnBmp">The drawn BMP.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="interpolationMode">The interpolation mode.</param>
        public void DrawDotNetBitmapWrapper(DotNetBitmapWrapper drawnBmp, float x, float y, float width, float height, System.Drawing.Drawing2D.InterpolationMode interpolationMode)
        {
            Graphics g = AcquireGraphics();
            g.InterpolationMode = interpolationMode;
            g.DrawImage(drawnBmp.WrappedDotNetBitmap, x, y, width, height);
            g.Dispose();
        }

        /// <summary>
        /// Draws the dot net bitmap wrapper.
        /// </summary>
        /// <param name="drawnBmp">The drawn BMP.</param>
        /// <param name="destRect">The dest rect.</param>
        /// <param name="sourceX">The source X.</param>
        /// <param name="sourceY">The source Y.</param>
        /// <param name="sourceWidth">Width of the source.</param>
        /// <param name="sourceHeight">Height of the source.</param>
        /// <param name="graphicsUnit">The graphics unit.</param>
        /// <param name="imageAttributes">The image attributes.</param>
        public void DrawDotNetBitmapWrapper(DotNetBitmapWrapper drawnBmp, Rectangle destRect, float sourceX, float sourceY, float sourceWidth, float sourceHeight, GraphicsUnit graphicsUnit, ImageAttributes imageAttributes)
        {
            Graphics g = AcquireGraphics();
            g.DrawImage(drawnBmp.WrappedDotNetBitmap, destRect, sourceX, sourceY, sourceWidth, sourceHeight, graphicsUnit, imageAttributes);
            g.Dispose();
        }
        #endregion

        // Drawing
        #region Drawing


        /// <summary>
        /// Draws the given bitmap "drawnBmp" onto the current bitmap unscaled using the start given.
        /// Needs Unsafe code.
        /// </summary>
        /// <param name="drawnBmp">Other Image</param>
        /// <param name="startX">x position to draw</param>
        /// <param name="startY">y position to draw</param>
        public void DrawToDotNetBitmapWrapperUnscaled(DotNetBitmapWrapper drawnBmp, int startX, int startY)
        {
            // need same pixel format for faster drawing!!!
            int copyWidth = Width > startX + drawnBmp.Width ? drawnBmp.Width : Width - startX;
            int copyHeight = Height > startY + drawnBmp.Height ? drawnBmp.Height : Height - startY;
            using (this.LockBits(ImageLockMode.ReadWrite))
            {
                using (drawnBmp.LockBits(ImageLockMode.ReadOnly, this.PixelFormat))
                {
                    unsafe
                    {
                        for (int i = 0; i < copyHeight; i++)
                        {
                            CSUtil.MiscUnsafe.MemCopy(
                                this.Lines[startY + i] + (startX * this.BytesPerPixel),
                                drawnBmp.Lines[i],
                                copyWidth * this.BytesPerPixel
                                );
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Clears the given graphics data to the given color.
        /// </summary>
        /// <param name="color">Color to clear to.</param>
        public void ClearGraphics(Color color)
        {
            using (this.LockBits(ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb))
            {
                unsafe
                {
                    for (int i = 0; i < this.Height; i++)
                    {
                        byte* line = this.Lines[i];
                        for (int j = 0; j < this.Width; j++)
                        {
                            // bgra
                            line[0] = color.B;
                            line[1] = color.G;
                            line[2] = color.R;
                            line[3] = color.A;
                            line += 4;
                        }
                    }
                }
            }
        }

        #region GetPixel
        /// <summary>
        /// Return the Color of the Bitmap at the given Position. Normal system.drawing.color output.
        /// Returns actually 4 bytes of bgr
        /// </summary>
        /// <param name="x">x Position</param>
        /// <param name="y">y Position</param>
        /// <returns>Color of the Pixel</returns>
        public Color GetPixel(int x, int y)
        {
            // a - alpha, r - red, g - green, b - blue, combined as 0xaarrggbb.
            // Read through the locked bits while LockBits() holds them.
            return System.Drawing.Color.FromArgb(GetPixel32(x, y));
        }

        #endregion

        #region Saving
        /// <summary>
        /// Saves the dotnet bitmap localy as image.
        /// See More on .Net Bitmap Interface
        /// </summary>
        /// <param name="filename">Filename to save.</param>
        /// <param name="format">ImageFormat to save.</param>
        public void Save(string filename, System.Drawing.Imaging.ImageFormat format)
        {
            string dirName = Path.GetDirectoryName( filename );
            if( dirName.Length == 0 )
                filename = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + filename;
            else if( !Directory.Exists(dirName) )
                Directory.CreateDirectory( dirName );
            this.WrappedDotNetBitmap.Save(filename, format);
        }

        /// <summary>
        /// PNG Format of the save.
        /// </summary>
        /// <param name="filename">Filename to save.</param>
        public void Save(string filename)
        {
            this.Save(filename, ImageFormat.Png);
        }

        /// <summary>
        /// Saves the dotnet bitmap localy as image.
        /// See More on .Net Bitmap Interface
        /// </summary>
        /// <param name="filename">Filename to save.</param>
        /// <param name="encoder">ImageFormatInfo.</param>
        /// <param name="encoderParams">EncoderParameters.</param>
        public void Save(string filename, ImageCodecInfo encoder, System.Drawing.Imaging.EncoderParameters encoderParams)
        {
            string dirName = Path.GetDirectoryName(filename);
            if (dirName.Length == 0)
                filename = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + filename;
            else if (!Directory.Exists(dirName))
                Directory.CreateDirectory(dirName);
            this.WrappedDotNetBitmap.Save(filename, encoder, encoderParams);
        }
        #endregion

        #region Pixels and formats

        /// <summary>Called with this wrapper when WorkingBitmap is replaced.</summary>
        public delegate void DotNetBitmapWrapperChangedHandler(DotNetBitmapWrapper bmp);

        /// <summary>Called with this wrapper when WorkingBitmap is replaced.</summary>
        public DotNetBitmapWrapperChangedHandler Changed;

        /// <summary>Whether the bitmap shows a transparent background.</summary>
        public bool TransparentBackground { get; set; }

        /// <summary>
        /// The wrapped bitmap; setting it replaces the bitmap and calls Changed.
        /// </summary>
        public Bitmap WorkingBitmap
        {
            get { return fWrappedDotNetBitmap; }
            set
            {
                fWrappedDotNetBitmap = value;
                Lines = new DotNetBitmapWrapper.LineCollection(this);
                if (Changed != null)
                    Changed(this);
            }
        }

        public Bitmap Bitmap
        {
            get { return fWrappedDotNetBitmap; }
        }

        public Size Size
        {
            get { return new Size(Width, Height); }
        }

        /// <summary>Fills the whole bitmap with the colour.</summary>
        public Color BackgroundColor
        {
            set
            {
                using (Graphics g = AcquireGraphics())
                    g.Clear(value);
            }
        }

        /// <summary>
        /// Draws src scaled into x, y, width, height of dst.
        /// </summary>
        public void DrawBitmap(DotNetBitmapWrapper dst, DotNetBitmapWrapper src, int x, int y, int width, int height)
        {
            dst.DrawDotNetBitmapWrapper(src, x, y, width, height, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
        }

        /// <summary>
        /// Replaces the bitmap with the image read from the stream.
        /// </summary>
        public void LoadImage(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            WorkingBitmap = new Bitmap(ms);
        }

        /// <summary>Locks the bits (32 bpp ARGB) for the pixel methods until UnlockBits.</summary>
        public void LockBits()
        {
            LockBits(ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        }

        public void UnlockBits()
        {
            if (iBitmapData != null)
                new DotNetBitmapWrapperUnlocker(this).Dispose();
        }

        /// <summary>
        /// The pixel as 0xAARRGGBB; 0 outside the bitmap.
        /// </summary>
        public int GetPixel32(int x, int y)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Height)
                return 0;
            if (iBitmapData == null)
                return fWrappedDotNetBitmap.GetPixel(x, y).ToArgb();
            unsafe
            {
                return *(int*)(fLockedBitsPointer + fLockedStride * y + 4 * x);
            }
        }

        public int GetPixelAlpha32(int x, int y)
        {
            return (GetPixel32(x, y) >> 24) & 255;
        }

        public Color GetPixelColor(int x, int y)
        {
            return Color.FromArgb(GetPixel32(x, y));
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (iBitmapData == null)
            {
                fWrappedDotNetBitmap.SetPixel(x, y, color);
                return;
            }
            unsafe
            {
                *(int*)(fLockedBitsPointer + fLockedStride * y + 4 * x) = color.ToArgb();
            }
        }

        /// <summary>Sets an opaque pixel from blue, green and red.</summary>
        public void SetPixelBgr(int x, int y, int blue, int green, int red)
        {
            SetPixel(x, y, Color.FromArgb(255, red & 255, green & 255, blue & 255));
        }

        /// <summary>Sets the pixel to the colour with the alpha; weight is not used.</summary>
        public void SetPixelWithAlpha(int x, int y, int alpha, Color color, long weight)
        {
            if (x >= 0 && y >= 0 && x < Width && y < Height)
                SetPixel(x, y, Color.FromArgb(Math.Max(0, Math.Min(255, alpha)), color));
        }

        /// <summary>Crops the bitmap to the bounds of its non-transparent pixels.</summary>
        public void AutoClip()
        {
            int minX = Width, minY = Height, maxX = -1, maxY = -1;
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    if (GetPixelAlpha32(x, y) != 0)
                    {
                        minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
                        minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
                    }
            if (maxX >= 0)
                WorkingBitmap = CloneAsDotNetBitmapWrapper(Rectangle.FromLTRB(minX, minY, maxX + 1, maxY + 1), PixelFormat).fWrappedDotNetBitmap;
        }

        /// <summary>The BelrorelPixelFormat of the bitmap.</summary>
        public BelrorelPixelFormat ChoosePixelFormat()
        {
            return fWrappedDotNetBitmap == null ? BelrorelPixelFormat.Undefined : FromPixelFormat(PixelFormat);
        }

        public static BelrorelPixelFormat FromPixelFormat(PixelFormat pf)
        {
            switch (pf)
            {
                case PixelFormat.Format8bppIndexed: return BelrorelPixelFormat.Format8bppIndexed;
                case PixelFormat.Format24bppRgb: return BelrorelPixelFormat.Format24bppRgb;
                case PixelFormat.Format32bppPArgb: return BelrorelPixelFormat.Format32bppPArgb;
                default: return BelrorelPixelFormat.Format32bppArgb;
            }
        }

        public static PixelFormat ToPixelFormat(BelrorelPixelFormat pf)
        {
            switch (pf)
            {
                case BelrorelPixelFormat.Format8bppIndexed: return PixelFormat.Format8bppIndexed;
                case BelrorelPixelFormat.Format24bppRgb: return PixelFormat.Format24bppRgb;
                case BelrorelPixelFormat.Format32bppPArgb: return PixelFormat.Format32bppPArgb;
                default: return PixelFormat.Format32bppArgb;
            }
        }

        /// <summary>Makes target a copy of this bitmap.</summary>
        public void CopyTo(DotNetBitmapWrapper target)
        {
            target.WorkingBitmap = CloneAsDotNetBitmapWrapper().fWrappedDotNetBitmap;
        }

        /// <summary>Draws the fragment x, y, width, height of this bitmap over the whole of target.</summary>
        public void CopyTo(DotNetBitmapWrapper target, int x, int y, int width, int height)
        {
            target.DrawDotNetBitmapWrapper(this, new Rectangle(0, 0, target.Width, target.Height), new Rectangle(x, y, width, height), GraphicsUnit.Pixel);
        }

        /// <summary>A gray 8-bit indexed copy.</summary>
        public DotNetBitmapWrapper ToGrayScale()
        {
            Bitmap gray = new Bitmap(Width, Height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = gray.Palette;
            for (int i = 0; i < 256; i++)
                palette.Entries[i] = Color.FromArgb(i, i, i);
            gray.Palette = palette;
            BitmapData data = gray.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            byte[] row = new byte[data.Stride];
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    Color c = GetPixelColor(x, y);
                    row[x] = (byte)((c.R * 299 + c.G * 587 + c.B * 114) / 1000);
                }
                Marshal.Copy(row, 0, data.Scan0 + data.Stride * y, data.Stride);
            }
            gray.UnlockBits(data);
            return new DotNetBitmapWrapper { fWrappedDotNetBitmap = gray, Lines = null };
        }

        /// <summary>Makes every pixel opaque (32 bpp ARGB).</summary>
        public void SaturateAlphaChannel()
        {
            Bitmap argb = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(argb))
            {
                g.Clear(Color.White);
                g.DrawImage(fWrappedDotNetBitmap, new Rectangle(0, 0, Width, Height));
            }
            WorkingBitmap = argb;
        }

        /// <summary>
        /// Saves in the format of the file's extension (the save format's when it names one).
        /// </summary>
        public void SaveToFile(PelsaNex.Utils.IO.NeedFile file, SaveFormat saveFormat)
        {
            using (FileStream fs = new FileStream(file.FullPath, FileMode.Create))
                SaveToStream(fs, saveFormat, Path.GetExtension(file.FullPath));
        }

        /// <summary>
        /// Saves as the save format's first extension, else as extension; JPG with the format's quality.
        /// </summary>
        public void SaveToStream(Stream stream, SaveFormat saveFormat, string extension)
        {
            foreach (string ext in saveFormat.Extensions)
            {
                extension = ext;
                break;
            }
            ImageFormat format;
            switch ((extension ?? string.Empty).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                    EncoderParameters parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)saveFormat.ImageFormatSettings.JPGSaveQuality);
                    using (Bitmap rgb = new Bitmap(fWrappedDotNetBitmap))
                        rgb.Save(stream, codec, parameters);
                    return;
                case ".bmp": format = ImageFormat.Bmp; break;
                case ".gif": format = ImageFormat.Gif; break;
                case ".tif":
                case ".tiff": format = ImageFormat.Tiff; break;
                case ".ico": format = ImageFormat.Icon; break;
                case ".png": format = ImageFormat.Png; break;
                default: throw new BitmapFormatNotSupportedException(extension);
            }
            fWrappedDotNetBitmap.Save(stream, format);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the width of the bitmap.
        /// </summary>
        public int Width
        {
            get { return fWrappedDotNetBitmap == null ? 0 : fWrappedDotNetBitmap.Width; }
        }

        /// <summary>
        /// Gets the height of the bitmap.
        /// </summary>
        public int Height
        {
            get { return fWrappedDotNetBitmap == null ? 0 : fWrappedDotNetBitmap.Height; }
        }

        /// <summary>
        /// Gets the PixelFormat of the underlying bitmap.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get { return fWrappedDotNetBitmap.PixelFormat; }
        }

        /// <summary>
        /// Gets the bytes per pixel used in the bitmap.
        /// </summary>
        public int BytesPerPixel
        {
            get { return System.Drawing.Image.GetPixelFormatSize(WrappedDotNetBitmap.PixelFormat) / 8; }
        }

        /// <summary>
        /// Gets the width of the bitmap when compute-locked.
        /// </summary>
        public int LockedWidth
        {
            get { return fLockedWidth; }
        }

        /// <summary>
        /// Gets the height of the bitmap when compute-locked.
        /// </summary>
        public int LockedHeight
        {
            get { return fLockedHeight; }
        }

        /// <summary>
        /// Gets the stride of the bitmap when compute-locked.
        /// </summary>
        public int LockedStride
        {
            get { return fLockedStride; }
        }

        /// <summary>
        /// Gets the pointer to the first pixel of the bitmap when compute-locked.
        /// </summary>
        unsafe public byte* LockedBitsPtr
        {
            get { return fLockedBitsPointer; }
        }

        /// <summary>
        /// Gets the underlying bitmap.
        /// </summary>
        public System.Drawing.Bitmap WrappedDotNetBitmap
        {
            get { return fWrappedDotNetBitmap; }
        }
        #endregion

        /// <summary>
        /// Gets the line at lineNr of the locked bitmap data.
        /// </summary>
        /// <param name="lineNr">The line nr.</param>
        /// <returns>Pointer to the line data.</returns>
        unsafe private byte* GetLine(int lineNr)
        {
            if (lineNr < 0 || lineNr >= Height)
                throw new Exception("the number you submitted is out of range. Check this: " + iThisModule.Module + " " +
                    iThisModule.Version + ":unsafe byte* GetLine( int lineNr ).");
            return LockedBitsPtr + (LockedStride * lineNr);
        }

        /// <summary>
        /// Objects the disposed pattern.
        /// </summary>
        /// <param name="p">The p.</param>
        private void ObjectDisposedPattern(String p)
        {
            throw new Exception("("+iThisModule.Module.ToString() + " " + iThisModule.Version +"): " + "on " + p + ": Exception: the object is disposed!");
        }



        /// <summary>Represents the object which works automatically unlocks a DotNetBitmapData object.</summary>
        public class DotNetBitmapWrapperUnlocker : IDisposable
        {
            /// <summary>The i dot net bitmap wrapper.</summary>
            private DotNetBitmapWrapper iDotNetBitmapWrapper;
          
            /// <summary>
            /// Unlocks the bitmap locking. Could be automated due to the IDisposabla pattern.
            /// </summary>
            public void Dispose()
            {
                iDotNetBitmapWrapper.fWrappedDotNetBitmap.UnlockBits(iDotNetBitmapWrapper.iBitmapData);
                iDotNetBitmapWrapper.iBitmapData = null;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="DotNetBitmapWrapperUnlocker"/> class.
            /// </summary>
            /// <param name="dotNetBitmapWrapper">The dot net bitmap wrapper.</param>
            public DotNetBitmapWrapperUnlocker(DotNetBitmapWrapper dotNetBitmapWrapper)
            {
                iDotNetBitmapWrapper = dotNetBitmapWrapper;
            }
        }

        /// <summary>Represents the class which is the line collection for easy access to all lines.</summary>
        public class LineCollection
        {
            /// <summary>The i dot net bitmap wrapper.</summary>
            readonly private DotNetBitmapWrapper iDotNetBitmapWrapper;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="LineCollection"/> class.
            /// </summary>
            /// <param name="dotNetBitmapWrapper">The dot net bitmap wrapper.</param>
            internal LineCollection(DotNetBitmapWrapper dotNetBitmapWrapper) { iDotNetBitmapWrapper = dotNetBitmapWrapper; }
            

            /// <summary>
            /// Gets the line at lineNr unsafe.
            /// </summary>
            /// <param name="lineNr">The line nr.</param>
            /// <returns>Pointer to the line data.</returns>
            unsafe private byte* GetLine(int lineNr)
            {
                if (lineNr >= iDotNetBitmapWrapper.Height || lineNr < 0)
                    throw new Exception("the number you submitted is out of range. Check this: " + iThisModule.Module + " " + 
                        iThisModule.Version + ":unsafe byte* GetLine( int lineNr ).");
                return iDotNetBitmapWrapper.LockedBitsPtr + (iDotNetBitmapWrapper.LockedStride * lineNr);
            }

            /// <summary>
            /// Gets the line data specified by its position. 
            /// Accessed by the index operator.
            /// </summary>
            /// <param name="lineNr">The number of the line to access.</param>
            /// <returns>Pointer to the line data</returns>
            
            unsafe public byte* this[int lineNr]
            {
                get
                {
                    return GetLine(lineNr);
                }
            }
        }

        /// <summary>Represents the extended class that works on the base class.</summary>
        public class SharedPinnedDotNetBitmapWrapper : IDisposable, ICloneable, ILockable
        {
            /// <summary>Provides a class of safe C# methods to access the underlying system.drawing.bitmap data.</summary>
            private SafeDotNetBitmapWrapper fSafeDotNetBitmapWrapper;

            /// <summary>Provides a class of unsafe C# methods to access the underlying system.drawing.bitmap data.</summary>
            private UnsafeDotNetBitmapWrapper fUnsafeDotNetBitmapWrapper;

            /// <summary>Disposed flag.</summary>
            private bool iDisposed;

            /// <summary>The sync root.</summary>
            protected object iSyncRoot = new object();

            /// <summary>The i this module.</summary>
            private static readonly ModuleData iThisModule;

            /// <summary>
            /// We use standard bitmaps from the standard C# classes
            /// </summary>
            private Bitmap fWrappedDotNetBitmap;

            /// <summary>
            /// Shared pinned bits referenced from wrapper instances
            /// </summary>
            private SharedPinnedByteArray fSharedPinnedByteArray;

            /// <summary>
            /// Bytes per line
            /// </summary>
            private int fStride;

            /// <summary>
            /// Bytes per pixel.
            /// </summary>
            private int fBytesPerPixel;

            /// <summary>
            /// Owner instance of the bitmap bits. Null if current parent class is owner.
            /// </summary>
            private SharedPinnedDotNetBitmapWrapper fOwner;

            /// <summary>The f start offset.</summary>
            private int fStartOffset;

            /// <summary>The collection of lines of the bitmap.</summary>
            private SharedPinnedDotNetBitmapWrapper.LineCollection Lines;

            /// <summary>Gets the safe dot net bitmap wrapper.
            /// Supports handling with C# standart behaviour.</summary>
            public SafeDotNetBitmapWrapper Safe
            {
                get { return (fSafeDotNetBitmapWrapper != null) ? fSafeDotNetBitmapWrapper : fSafeDotNetBitmapWrapper = new SafeDotNetBitmapWrapper(this); }
            }

            /// <summary>Gets the unsafe dot net bitmap wrapper.
            /// Supports handling in unsafe contexts.</summary>
            public UnsafeDotNetBitmapWrapper Unsafe
            {
                get { return (fUnsafeDotNetBitmapWrapper != null) ? fUnsafeDotNetBitmapWrapper : fUnsafeDotNetBitmapWrapper = new UnsafeDotNetBitmapWrapper(this); }
            }




            // Disposing
            /// <summary>
            /// Dispose of this instance and its view (if any).
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Dispose of this instance.
            /// </summary>
            /// <param name="disposing">Set to true for .Dispose interface function.</param>
            protected virtual void Dispose(bool disposing)
            {
                if (!iDisposed)
                {
                    if (disposing)
                    {
                        if (fWrappedDotNetBitmap != null) fWrappedDotNetBitmap.Dispose();
                        fSharedPinnedByteArray.ReleaseReference();
                    }
                    iDisposed = true;
                }
            }

            // ICloneable

            /// <summary>
            /// Clones bitmap wrapper to a new instance.
            /// Top level clone, all .Net instance variables are null for the new instance.
            /// only DotNetBitmapWrapper instance variables are copied.
            /// </summary>
            /// <returns>object].</returns>
            
            public object Clone()
            {
                return CloneAsDotNetBitmapWrapper();
            }

            /// <summary>
            /// Clones a bitmap wrapper to a new instance with the same rectangle and the orginal pixleformat.
            /// Top level clone, all .Net instance variables are null for the new instance.
            /// only DotNetBitmapWrapper instance variables are copied.
            /// </summary>
            /// <returns>new instance.</returns>
            public SharedPinnedDotNetBitmapWrapper CloneAsDotNetBitmapWrapper()
            {
                return CloneAsDotNetBitmapWrapper(new Rectangle(0, 0, this.Width, this.Height), this.PixelFormat);
            }

            /// <summary>
            /// Clones a bitmap wrapper to a new instance with a diffrent rectangle and if nedded different pixelformat.
            /// Top level clone, all .Net instance variables are null for the new instance.
            /// only DotNetBitmapWrapper instance variables are copied.
            /// </summary>
            /// <param name="rect">Bounds of the underlying .net bitmap wrapper instance.</param>
            /// <param name="pixelFormat">PixelFormat of the .net bitmap wrapper instance. Can be different from the original</param>
            /// <returns>new instance.</returns>
            public SharedPinnedDotNetBitmapWrapper CloneAsDotNetBitmapWrapper(Rectangle rect, PixelFormat pixelFormat)
            {
                SharedPinnedDotNetBitmapWrapper newInstance = new SharedPinnedDotNetBitmapWrapper(rect.Width, rect.Height, pixelFormat);

                newInstance.Lines = new SharedPinnedDotNetBitmapWrapper.LineCollection(newInstance);
                return newInstance;
            }

            #region ILockable Members

            /// <summary>
            /// Locks this instance.
            /// </summary>
            
            public void Lock()
            {
                Monitor.Enter(iSyncRoot);
            }

            /// <summary>
            /// Locks the this instance for the context hard linked to this method parameters.
            /// </summary>
            /// <param name="seconds">The seconds to lock.</param>
            /// <param name="context">The context to lock-</param>
            public void Lock(int seconds, string context)
            {
                if (!iSyncRoot.CSUtil_ObjLockWithTimeoutExceptionThrow(seconds*1000, this.GetType(),
                    "Could not lock this class context for a maximum of " + (seconds) + "Seconds. Specified Context:" + context + "\nresult:\n"))
                    throw new Exception("Programming fail, you are probablyy using the ClassAsLockableInstance pattern as superclass." +
                        " If you are using this pattern, do not use the syncRoot instances to be null!" +
                        " Do never set the value of syncRoot" +
                        " to null,! Check subclasses for this behaviour!" +
                        " if you are not using the instance locking pattern, it be better to set it to null and ignore the condition given.");
            }

            /// <summary>
            /// Unlocks this instance.
            /// </summary>
            
            public void Unlock()
            {
                Monitor.Exit(iSyncRoot);
            }

            #endregion

            // Locking
            /// <summary>
            /// Acquires the lock via the using pattern.
            /// </summary>
            /// <param name="seconds">The seconds to lock.</param>
            /// <param name="context">The context to lock.</param>
            /// <returns>AutoLock of the context.</returns>
            public AutoLock AutoLock(int seconds, string context)
            { return new AutoLock(this, seconds, context); }

            /// <summary>
            /// Sets the new sync root.
            /// </summary>
            /// <param name="newSyncRoot">The new sync root.</param>
            public void SetNewSyncRoot(object newSyncRoot)
            {
                this.iSyncRoot = newSyncRoot;
            }

            #region DotNetBitmapWrapperLock

            /// <summary>
            /// Inits the internal wrapper in the constructors.
            /// </summary>
            private void InitInternalWrapper(int width, int height, PixelFormat format)
            {
                iSyncRoot = new object();

                // have to make the target format 32 bit, because we need
                // to be able to get a pixel pointer lateron (that points to 
                // a correct representation of a 32 bit pixel at all times).

                if (format != PixelFormat.Format32bppArgb &&
                    format != PixelFormat.Format32bppPArgb &&
                    format != PixelFormat.Format32bppRgb)
                    throw new Exception("SharedPinnedDotNetBitmapWrapper does only support 32bppArgb, 32bppPArgb or 32bppRgb as PixelFormat." +
                        " --> " + iThisModule.Module + "(" + iThisModule.Version + ")");

                fOwner = null;
                fSharedPinnedByteArray = new SharedPinnedByteArray(fStride * height);
                fWrappedDotNetBitmap = new Bitmap(width, height, width * sizeof(uint), PixelFormat.Format32bppArgb, BitmapBitsPtr);
            }
            #endregion
            // Constructors
            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="SharedPinnedDotNetBitmapWrapper" /> class.
            /// </summary>
            /// <param name="width">Width of the new bitmap.</param>
            /// <param name="height">Height of the new bitmap.</param>
            /// <param name="format">PixelFormat of the new bitmap.</param>
            public SharedPinnedDotNetBitmapWrapper(int width, int height, PixelFormat format)
            {
                // have to make the target format 32 bit, because we need
                // to be able to get a pixel pointer lateron (that points to 
                // a correct representation of a 32 bit pixel at all times).

                if (format != PixelFormat.Format32bppArgb &&
                    format != PixelFormat.Format32bppPArgb &&
                    format != PixelFormat.Format32bppRgb)
                    throw new Exception("SharedPinnedDotNetBitmapWrapper does only support 32bppArgb, 32bppPArgb or 32bppRgb as PixelFormat." +
                        " --> " + iThisModule.Module + "(" + iThisModule.Version + ")");

                fStride = width * sizeof(uint);
                fBytesPerPixel = sizeof(uint);
                InitInternalWrapper(width, height, format);
                Lines = new SharedPinnedDotNetBitmapWrapper.LineCollection(this);
            }

            /// <summary>Initializes a new instance of the <see cref="SharedPinnedDotNetBitmapWrapper" /> class.</summary>
            /// <param name="width">Width of the new bitmap.</param>
            /// <param name="height">Height of the new bitmap.</param>
            public SharedPinnedDotNetBitmapWrapper(int width, int height) : this(width, height, PixelFormat.Format32bppPArgb) { }

            /// <summary>
            /// Initializes a new instance of the <see cref="SharedPinnedDotNetBitmapWrapper" /> class.
            /// </summary>
            /// <param name="original">Bitmap to initialize the bitmap data object from.</param>
            public SharedPinnedDotNetBitmapWrapper(Image original) : this(original.Width, original.Height)
            {
                using (Graphics targetGraphics = AcquireGraphics())
                {
                    targetGraphics.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height));
                }
            }

            /// <summary>Initializes a new instance of the <see cref="SharedPinnedDotNetBitmapWrapper" /> class.</summary>
            /// <param name="stream">Stream to read in the bitmap.</param>
            public SharedPinnedDotNetBitmapWrapper(Stream stream) : this(new Bitmap(stream), true) {}

            /// <summary>Initializes a new instance of the <see cref="SharedPinnedDotNetBitmapWrapper" /> class.</summary>
            /// <param name="filename">Filename which contains the bitmap.</param>
            public SharedPinnedDotNetBitmapWrapper(string filename) : this(new Bitmap(filename), true) { }

            /// <summary>Initializes a new instance from a bitmap read for it, which is disposed once its pixels are drawn.</summary>
            /// <param name="read">Bitmap read from the stream or file.</param>
            /// <param name="disposeRead">Marks this overload.</param>
            private SharedPinnedDotNetBitmapWrapper(Bitmap read, bool disposeRead) : this(read) { read.Dispose(); }

            /// <summary>
            /// Constructor for clones.
            /// Create shared memory instance.
            /// but reference with pointer to shared memory which is equal or subset.
            /// </summary>
            /// <param name="source">Source bitmap to view.</param>
            /// <param name="viewArea">View.</param>
            protected SharedPinnedDotNetBitmapWrapper(SharedPinnedDotNetBitmapWrapper source, Rectangle viewArea)
            {
#if DEBUG
                if (source != null)
                    System.Diagnostics.Debug.Assert(source.fStartOffset == 0, "Can only create one level deep views, this one has to be passed to the view as source!");
#endif
                fSharedPinnedByteArray = source.fSharedPinnedByteArray;
                fSharedPinnedByteArray.AddReference();
                fStride = source.fStride;
                fBytesPerPixel = source.fBytesPerPixel;
                fOwner = source;
                fStartOffset = viewArea.Y*(source.fStride) + viewArea.X * source.fBytesPerPixel;
                // width * height in units of uint
                fWrappedDotNetBitmap = new Bitmap(viewArea.Width, viewArea.Height, source.Stride, source.PixelFormat, BitmapBitsPtr + fStartOffset);
                Lines = new SharedPinnedDotNetBitmapWrapper.LineCollection(this);
            }

            /// <summary>
            /// Initializes the module data.
            /// </summary>
            static SharedPinnedDotNetBitmapWrapper()
            {
                iThisModule = Modules.GetInfo("MODULE_NAME");
            }

            #endregion
            // Helpers DotNet Compatibility
            #region Methods

            /// <summary>Gets a Graphics instance to use with Microsoft GDI+.</summary>
            /// <returns>Graphics instance</returns>
            public System.Drawing.Graphics AcquireGraphics()
            {
                return System.Drawing.Graphics.FromImage(this.fWrappedDotNetBitmap);
            }

            /// <summary>Draws a dot net bitmap wrapper.</summary>
            /// <param name="drawnBmp">The drawn BMP.</param>
            /// <param name="destRect">The dest rect.</param>
            /// <param name="srcRect">The src rect.</param>
            /// <param name="graphicsUnit">The graphics unit.</param>
            public void DrawSharedPinnedDotNetBitmapWrapper(DotNetBitmapWrapper.SharedPinnedDotNetBitmapWrapper drawnBmp, Rectangle destRect, Rectangle srcRect, GraphicsUnit graphicsUnit)
            {
                Graphics g = AcquireGraphics();
                g.DrawImage(drawnBmp.WrappedDotNetBitmap, destRect, srcRect, graphicsUnit);
                g.Dispose();
            }

            /// <summary>Draws a dot net bitmap wrapper.</summary>
            /// <param name="drawnBmp">The drawn BMP.</param>
            /// <param name="destRect">The dest rect.</param>
            /// <param name="srcRect">The src rect.</param>
            /// <param name="graphicsUnit">The graphics unit.</param>
            /// <param name="interpolationMode">The interpolation mode.</param>
            public void DrawSharedPinnedDotNetBitmapWrapper(DotNetBitmapWrapper.SharedPinnedDotNetBitmapWrapper drawnBmp, Rectangle destRect, Rectangle srcRect, GraphicsUnit graphicsUnit, System.Drawing.Drawing2D.InterpolationMode interpolationMode)
            {
                Graphics g = AcquireGraphics();
                g.InterpolationMode = interpolationMode;
                g.DrawImage(drawnBmp.WrappedDotNetBitmap, destRect, srcRect, graphicsUnit);
                g.Dispose();
            }

            /// <summary>Draws a dot net bitmap wrapper.</summary>
            /// <param name="drawnBmp">The drawn BMP.</param>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            public void DrawSharedPinnedDotNetBitmapWrapper(DotNetBitmapWrapper.SharedPinnedDotNetBitmapWrapper drawnBmp, float x, float y)
            {
                Graphics g = AcquireGraphics();
                g.DrawImage(drawnBmp.WrappedDotNetBitmap, x, y);
                g.Dispose();
            }

            /// <summary>Draws a dot net bitmap wrapper</summary>
            /// <param name="drawnBmp">The drawn BMP.</param>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            /// <param name="width">The width.</param>
            /// <param name="height">The height.</param>
            /// <param name="interpolationMode">The interpolation mode.</param>
            public void DrawSharedPinnedDotNetBitmapWrapper(DotNetBitmapWrapper.SharedPinnedDotNetBitmapWrapper drawnBmp, float x, float y, float width, float height, System.Drawing.Drawing2D.InterpolationMode interpolationMode)
            {
                Graphics g = AcquireGraphics();
                g.InterpolationMode = interpolationMode;
                g.DrawImage(drawnBmp.WrappedDotNetBitmap, x, y, width, height);
                g.Dispose();
            }

            /// <summary>
            /// Draws a dot net bitmap wrapper.
            /// </summary>
            /// <param name="drawnBmp">The drawn BMP.</param>
            /// <param name="destRect">The dest rect.</param>
            /// <param name="sourceX">The source X.</param>
            /// <param name="sourceY">The source Y.</param>
            /// <param name="sourceWidth">Width of the source.</param>
            /// <param name="sourceHeight">Height of the source.</param>
            /// <param name="graphicsUnit">The graphics unit.</param>
            /// <param name="imageAttributes">The image attributes.</param>
            public void DrawSharedPinnedDotNetBitmapWrapper(DotNetBitmapWrapper.SharedPinnedDotNetBitmapWrapper drawnBmp, Rectangle destRect, float sourceX, float sourceY, float sourceWidth, float sourceHeight, GraphicsUnit graphicsUnit, ImageAttributes imageAttributes)
            {
                Graphics g = AcquireGraphics();
                g.DrawImage(drawnBmp.WrappedDotNetBitmap, destRect, sourceX, sourceY, sourceWidth, sourceHeight, graphicsUnit, imageAttributes);
                g.Dispose();
            }
            #endregion

            // Drawing
            #region Drawing



            /// <summary>
            /// Draws the given bitmap "drawnBmp" onto the current bitmap unscaled using the start given.
            /// Needs Unsafe code.
            /// </summary>
            /// <param name="drawnBmp">Other Image</param>
            /// <param name="startX">x position to draw</param>
            /// <param name="startY">y position to draw</param>
            public void DrawToSharedPinnedDotNetBitmapWrapperUnscaled(DotNetBitmapWrapper.SharedPinnedDotNetBitmapWrapper drawnBmp, int startX, int startY)
            {
                // need same pixel format for faster drawing!!!
                int copyWidth = Width > startX + drawnBmp.Width ? drawnBmp.Width : Width - startX;
                int copyHeight = Height > startY + drawnBmp.Height ? drawnBmp.Height : Height - startY;
                this.Lock();
                try
                {
                    drawnBmp.Lock();
                    try
                    {
                        unsafe
                        {
                            for (int i = 0; i < copyHeight; i++)
                            {
                                CSUtil.MiscUnsafe.MemCopy(
                                    this.Unsafe.GetBitmapWindowBitsPtr(startX, startY + i),
                                    drawnBmp.Unsafe.Lines[i],
                                    copyWidth * this.BytesPerPixel
                                    );
                            }
                        }
                    }
                    finally
                    {
                        drawnBmp.Unlock();
                    }
                }
                finally
                {
                    this.Unlock();
                }
            }
            #endregion

            /// <summary>
            /// Clears the given graphics data to the color given.
            /// </summary>
            /// <param name="color">Color to clear to</param>
            public void ClearGraphics(Color color)
            {
                this.Lock();
                try
                {
                    unsafe
                    {
                        for (int i = 0; i < this.Height; i++)
                        {
                            byte* linePtr = this.Unsafe.Lines[i];
                            for (int j = 0; j < this.Width; j++)
                            {
                                // bgra
                                linePtr[0] = color.B;
                                linePtr[1] = color.G;
                                linePtr[2] = color.R;
                                linePtr[3] = color.A;
                                linePtr += 4;
                            }
                        }
                    }
                }
                finally
                {
                    this.Unlock();
                }
            }

            #region GetPixel
            /// <summary>
            /// Return the Color of the Bitmap at the given Position. Normal system.drawing.color output.
            /// Returns actually 4 bytes of bgr
            /// </summary>
            /// <param name="x">x Position</param>
            /// <param name="y">y Position</param>
            /// <returns>Color of the Pixel</returns>
            public Color GetPixel(int x, int y)
            {
                // a - alpha, r - red, g - green, b - blue, combined as 0xaarrggbb.
                return System.Drawing.Color.FromArgb(WrappedDotNetBitmap.GetPixel(x, y).ToArgb());
            }

            #endregion

            #region Saving
            /// <summary>
            /// Saves the dotnet bitmap localy as image.
            /// See More on .Net Bitmap Interface
            /// </summary>
            /// <param name="filename">Filename to save.</param>
            /// <param name="encoder">Encoder to use.</param>
            /// <param name="encoderParams">Encoder parameters.</param>
            public void Save(string filename, System.Drawing.Imaging.ImageCodecInfo encoder, System.Drawing.Imaging.EncoderParameters encoderParams)
            {
                string dirName = Path.GetDirectoryName(filename);
                if (dirName.Length == 0)
                    filename = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + filename;
                else if (!Directory.Exists(dirName))
                    Directory.CreateDirectory(dirName);
                this.WrappedDotNetBitmap.Save(filename, encoder, encoderParams);
            }
            #endregion

            #region Properties
            /// <summary>
            /// Gets the width of the bitmap.
            /// </summary>
            /// 
            public int Width
            {
                get { return fWrappedDotNetBitmap.Width; }
            }

            /// <summary>
            /// Gets the height of the bitmap.
            /// </summary>
            /// 
            public int Height
            {
                get { return fWrappedDotNetBitmap.Height; }
            }

            /// <summary>
            /// Gets the PixelFormat of the underlying bitmap.
            /// </summary>
            /// 
            public PixelFormat PixelFormat
            {
                get { return fWrappedDotNetBitmap.PixelFormat; }
            }

            /// <summary>
            /// Gets the underlying bitmap.
            /// </summary>
            public System.Drawing.Bitmap WrappedDotNetBitmap
            {
                get { return fWrappedDotNetBitmap; }
            }


            private SharedPinnedByteArray SharedPinnedByteArrayAccessor
            {
                get { return (fOwner != null) ? fOwner.SharedPinnedByteArrayAccessor : fSharedPinnedByteArray; }
            }

            /// <summary>
            /// Gets the stride of the bitmap.
            /// </summary>
            public int Stride
            {
                get { return fStride; }
            }

            /// <summary>
            /// Gets the bytes per pixel used in the bitmap.
            /// </summary>
            public int BytesPerPixel
            {
                get { return fBytesPerPixel; }
            }

            private byte[] BitmapBits
            {
                get { return fSharedPinnedByteArray.Bits; }
            }

            private IntPtr BitmapBitsPtr
            {
                get { return fSharedPinnedByteArray.BitPtr; }
            }

            unsafe private byte* UnsafeBitmapBitsPtr
            {
                get { return (byte*)fSharedPinnedByteArray.BitPtr; }
            }

            unsafe private byte* GetUnsafeBitmapWindowBitsPtr(int windowX, int windowY)
            {
                return (byte*)(fSharedPinnedByteArray.BitPtr + fStartOffset + (windowY * (fStride)) + (windowX * BytesPerPixel));
            }
            #endregion

            /// <summary>
            /// Gets the line at lineNr unsafe.
            /// </summary>
            /// <param name="lineNr">The line nr.</param>
            /// <returns>Pointer to the line data.</returns>
            unsafe private byte* GetLine(int lineNr)
            {
                if (lineNr >= Height || lineNr < 0)
                    throw new Exception("the number you submitted is out of range. Check this: " + iThisModule.Module + " " + iThisModule.Version + ":unsafe byte* GetLine( int lineNr ).");
                // ptrToPixel = scan0 + (y * stride) + (x * bytesPerPixel); in 32 bit images there is no difference between stride and width
                //  * sizeof(uint) => 4 bytes per pixel, need to multiply to get linewidth in bytes
                return (byte*)BitmapBitsPtr + fStartOffset + (fStride * lineNr);
            }

            /// <summary>
            /// Gets the owner create this instance.
            /// Null if this instance instanced the data array.
            /// </summary>
            public SharedPinnedDotNetBitmapWrapper Owner
            {
                get { return fOwner; }
            }

            /// <summary>
            /// Limits the bitmap on part of itself or clone it to a given partial view using the smallest possible memory footprint
            /// as still-referenced bitmap data.
            /// </summary>
            /// <param name="viewArea">Rectangle to view</param>
            /// <returns>New instance as view, returns new instance if top level bitmap as view on itself.</returns>
            public SharedPinnedDotNetBitmapWrapper CreateView(Rectangle viewArea)
            {
#if DEBUG
                if (viewArea.Left < 0 || viewArea.Top < 0 || viewArea.Top + viewArea.Height > Height || viewArea.Left + viewArea.Width > Width)
                    throw new Exception("The views area goes out of the real underlying bitmaps range!" + " Check this: " + iThisModule.Module + " " + iThisModule.Version);
#endif
                return new SharedPinnedDotNetBitmapWrapper(this, viewArea);
            }

            /// <summary>Create a view on the current bitmap.</summary>
            /// <param name="x">Starting x of the view.</param>
            /// <param name="y">Starting y of the view.</param>
            /// <param name="width">Width of the view.</param>
            /// <param name="height">Height of the view.</param>
            /// <returns>SharedPinnedDotNetBitmapWrapper as the view on the portion of given current bitmap</returns>
            public SharedPinnedDotNetBitmapWrapper CreateView(int x, int y, int width, int height) { return CreateView(new Rectangle(x, y, width, height)); }

            /// <summary>Gets the start of the view, in byte units</summary>
            public int StartOffset
            {
                get { return fStartOffset; }
            }

            // ObjectDisposedPattern
            /// <summary>Objects the disposed pattern.</summary>
            /// <param name="p">The p.</param>
            private void ObjectDisposedPattern(String p)
            {
                throw new Exception("(" + iThisModule.Module.ToString() + " " + iThisModule.Version + "): " + "on " + p + ": Exception: the object is disposed!");
            }

            /// <summary>Provides wrapper access to the safe wrapper functions of the base class.</summary>
            public class SafeDotNetBitmapWrapper
            {
                /// <summary>The i wrapper.</summary>
                private SharedPinnedDotNetBitmapWrapper iWrapper;

                /// <summary>Initializes a new instance of the <see cref="SafeDotNetBitmapWrapper" /> class.</summary>
                /// <param name="refWrap">The reference wrap.</param>
                public SafeDotNetBitmapWrapper(SharedPinnedDotNetBitmapWrapper refWrap)
                {
                    iWrapper = refWrap;
                }

                // Public access to internal properties
                /// <summary>Gets the bitmap bits.</summary>
                public byte[] BitmapBits { get { return iWrapper.BitmapBits; } }

                /// <summary>Gets the bitmap bits PTR.</summary>
                public IntPtr BitmapBitsPtr { get { return iWrapper.BitmapBitsPtr; } }
            }

            /// <summary>Provides wrapper access to the unsafe wrapper functions of the base class.</summary>
            public class UnsafeDotNetBitmapWrapper
            {
                /// <summary>The i wrapper.</summary>
                private SharedPinnedDotNetBitmapWrapper iWrapper;

                /// <summary>Initializes a new instance of the <see cref="UnsafeDotNetBitmapWrapper" /> class.</summary>
                /// <param name="refWrap">The reference wrap.</param>
                public UnsafeDotNetBitmapWrapper(SharedPinnedDotNetBitmapWrapper refWrap)
                {
                    iWrapper = refWrap;
                }

                // Public access to internal properties
                /// <summary>Gets the bitmap bits PTR.</summary>
                unsafe public byte* BitmapBitsPtr { get { return iWrapper.UnsafeBitmapBitsPtr; } }

                /// <summary>Gets the bitmap window bits PTR.</summary>
                /// <param name="windowX">The window X.</param>
                /// <param name="windowY">The window Y.</param>
                /// <returns>byte*</returns>
                unsafe public byte* GetBitmapWindowBitsPtr(int windowX, int windowY) { return iWrapper.GetUnsafeBitmapWindowBitsPtr(windowX, windowY); }

                /// <summary>Gets the lines.</summary>
                public SharedPinnedDotNetBitmapWrapper.LineCollection Lines { get { return iWrapper.Lines; } }
            }

            /// <summary>Provides the class to hold the byte array of raw bitmap data string, and manipulate the actual string as long as references added.</summary>
            private class SharedPinnedByteArray
            {
                /// <summary>Destroyed only due to updating the handle to the bitmap. Set it true for further requests to use GetLine
                /// from wrapper, forcing exception to be thrown. (ExceptionPatten => GetLine, NeedsLockPatten => Destroy())</summary>
                private bool iDestroyed = false;

                /// <summary>The f bits.</summary>
                private byte[] fBits;

                /// <summary>The f handle.</summary>
                private GCHandle fHandle;

                /// <summary>The f bit PTR.</summary>
                private IntPtr fBitPtr;

                /// <summary>The f reference count.</summary>
                private int fRefCount = 0;

                /// <summary>Initializes a new instance of the <see cref="SharedPinnedByteArray" /> class.</summary>
                /// <param name="length">The length.</param>
                public SharedPinnedByteArray(int length)
                {
                    fBits = new byte[length];
                    fHandle = GCHandle.Alloc(fBits, GCHandleType.Pinned);
                    fBitPtr = fHandle.AddrOfPinnedObject();
                    AddReference();
                }

                // Dispose
                /// <summary>Destroys all instance contents of this instance.</summary>
                private void Destroy()
                {
                    fBits = null;
                    fHandle.Free();
                    fBitPtr = IntPtr.Zero;
                    iDestroyed = true;
                }

                // Access
                /// <summary>Gets the bits.</summary>
                public byte[] Bits
                {
                    get
                    {
                        // Update handle if garbage collection has moved it
                        long addr = fHandle.AddrOfPinnedObject().ToInt64();
                        long baseAddr = fBitPtr.ToInt64();
                        if (addr != baseAddr)
                        {
                            lock (this)
                            {
                                addr = fHandle.AddrOfPinnedObject().ToInt64();
                                baseAddr = fBitPtr.ToInt64();
                                if (addr != baseAddr)
                                {
                                    fBitPtr = fHandle.AddrOfPinnedObject();
                                }
                            }
                        }

                        // Check if pixel bitmap memory reference destroyed
                        if (iDestroyed)
                            throw new Exception("fatal system conditions: destroyed memory access!" + iThisModule.Module + " " + iThisModule.Version);
                        return fBits;
                    }
                }

                /// <summary>Gets the handle.</summary>
                public GCHandle Handle { get { return fHandle; } }

                /// <summary>Gets the bit PTR.</summary>
                public IntPtr BitPtr
                {
                    get
                    {
                        // Update handle if garbage collection has moved it
                        long addr = fHandle.AddrOfPinnedObject().ToInt64();
                        long baseAddr = fBitPtr.ToInt64();

                        if (addr != baseAddr)
                        {
                            lock (this)
                            {
                                addr = fHandle.AddrOfPinnedObject().ToInt64();
                                baseAddr = fBitPtr.ToInt64();
                                if (addr != baseAddr)
                                {
                                    fBitPtr = fHandle.AddrOfPinnedObject();
                                }
                            }
                        }

                        // Check if pixel bitmap memory reference destroyed
                        if (iDestroyed)
                            throw new Exception("fatal system conditions: destroyed memory access!" + iThisModule.Module + " " + iThisModule.Version);

                        return fBitPtr;
                    }
                }

                // Reference counting
                /// <summary>Gets the reference count.</summary>
                public int RefCount { get { return fRefCount; } }

                /// <summary>Adds the reference.</summary>
                public void AddReference() { fRefCount++; }

                /// <summary>Releases the reference.</summary>
                public void ReleaseReference()
                {
                    if (RefCount <= 0)
                        throw new Exception("reference counting failure" + iThisModule.Module + " " + iThisModule.Version);
                    else if (--fRefCount == 0)
                        Destroy();
                }
            }

            /// <summary>Represents the class which is the line collection for easy access to all lines.</summary>
            public class LineCollection
            {
                /// <summary>The i dot net bitmap wrapper.</summary>
                readonly private SharedPinnedDotNetBitmapWrapper iDotNetBitmapWrapper;

                /// <summary>Initializes a new instance of the <see cref="LineCollection" /> class.</summary>
                /// <param name="dotNetBitmapWrapper">The dot net bitmap wrapper.</param>
                /// 
                internal LineCollection(SharedPinnedDotNetBitmapWrapper dotNetBitmapWrapper) { iDotNetBitmapWrapper = dotNetBitmapWrapper; }

                /// <summary>Gets the line at lineNr of the wrapped bitmap.</summary>
                /// <param name="lineNr">The line nr.</param>
                /// <returns>Pointer to the line data.</returns>
                unsafe private byte* GetLine(int lineNr)
                {
                    return iDotNetBitmapWrapper.GetLine(lineNr);
                }

                /// <summary>Gets the line data specified by its position. 
                /// Accessed by the index operator.</summary>
                /// <param name="lineNr">The number of the line to access.</param>
                /// <returns>byte*</returns>
                unsafe public byte* this[int lineNr]
                {
                    get
                    {
                        return GetLine(lineNr);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A bitmap read from a file (the preview sizes are not used).
    /// </summary>
    public class DotNetBitmapWrapperFile : DotNetBitmapWrapper
    {
        public DotNetBitmapWrapperFile(string fullFilePath, int previewHeight, int previewWidth, int x, int y, bool preview)
            : base(fullFilePath)
        {
        }
    }
}
