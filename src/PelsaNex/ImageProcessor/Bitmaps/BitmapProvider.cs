using System;
using System.Collections.Generic;
using System.Drawing;
using PelsaNex.Utils;
using PelsaNex.Utils.Threading;
using CommonDelegates = PelsaNex.Utils.CommonDelegates;

namespace PelsaNex.ImageProcessor.Bitmaps
{
/// <summary>
/// Represents physical image into which pixels are manipulated and drawed.
/// </summary>
public class BitmapProvider : IDisposable, ICloneable, ISyncLock
{
    #region Private Const

    /// <summary>
    /// Message id used when <see cref="BitmapProvider"/> loads/saves with provider that doesn't support required <see cref="BelrorelPixelFormat"/>.
    /// </summary>
    private const string iNotSupportedName = "NotSupported";
    /// <summary>
    /// Module identifier for this class, separate from the segmented provider's.
    /// </summary>
    private const string iModuleName = "Bitmaps.BitmapProvider";

    #endregion
    #region Private Fields
        /// <summary>
        /// Lockable and SyncLockable property.
        /// </summary>
        private ILockable iSyncLock = null;
        /// <summary>
        /// Private memeber indicating whether this provider hasd disposed.
        /// </summary>
        private bool iDisposed;

        /// <summary>
        /// Opened formats DialogFileOpen formats list comprising of a pattern and a description string.
        /// </summary>
        private Dictionary<string, string> iOpenableFormats;
        /// <summary>
        /// Munual save formats list comprising of a format filter (set of extension associated with a format) and corespondig <see cref="SaveFormatProperties"/>.
        /// </summary>
        private Dictionary<string, SaveFormatProperties> iSavableFormats;
        private BelrorelImageChangeStateEventHandler iChanged;

        /// <summary>
        /// Information about file format
        /// </summary>
        private FormatProperties fFormatProperties;

        /// <summary>
        /// Internal data manager.
        /// </summary>
        private IBitmapProvider iBitmapLibrary;
        /// <summary>
        /// Parent image
        /// </summary>
        private BelrorelImage iParentBelrorelImage;
#endregion 
#region Public Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public object Clone()
        {
            BitmapProvider clone = new BitmapProvider((IBitmapProvider)((ICloneable)iBitmapLibrary).Clone());
            clone.iBitmapLibrary.Changed += clone.iBitmapLibrary_Changed;
            return clone;
        }

        #endregion
#region ISyncLock Members

        public PelsaNex.Utils.Threading.ILockable SyncLock
        {
            get
            {
                return iSyncLock;
            }
        }

        public void LinkToParentISyncLock(PelsaNex.Utils.Threading.ISyncLock parentSyncLock)
        {
            iSyncLock.LinkToParentISyncLock(parentSyncLock);
        }

        #endregion
#region Internal Methods

        /// <summary>
        /// Class constructor (default).
        /// </summary>
        public BitmapProvider()
        {
            this.fFormatProperties = null;
            this.iDisposed = false;
            this.iSyncLock = new LockableDefaultImplementation(iModuleName);
            this.iParentBelrorelImage = null;
            this.iOpenableFormats = new Dictionary<string, string>();
            this.iSavableFormats = new Dictionary<string, SaveFormatProperties>();

            FillFormats();

            // Create runs after the lock and format dictionaries exist, so it may use them. It is
            // called with zero size and an Unknown format, and it leaves iBitmapLibrary
            // unassigned.
            this.Create(0, 0, BelrorelPixelFormat.Unknown);
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="bitmapProvider">Template.</param>
        private BitmapProvider(IBitmapProvider bitmapProvider)
        {
            this.fFormatProperties = null;
            this.iDisposed = false;
            // Each wrapper gets its own lock object, even when it shares its library with another
            // wrapper.
            this.iSyncLock = new LockableDefaultImplementation(iModuleName);
            this.iParentBelrorelImage = null;
            this.iOpenableFormats = new Dictionary<string, string>();
            this.iSavableFormats = new Dictionary<string, SaveFormatProperties>();

            // The template is stored by reference, not copied, so both wrappers share the same
            // provider state. The format dictionaries are filled again, not copied.
            this.iBitmapLibrary = bitmapProvider;
            FillFormats();
        }

        /// <summary>
        /// The formats the .NET and PSD providers open and save.
        /// </summary>
        private void FillFormats()
        {
            foreach (IBitmapProvider provider in new IBitmapProvider[] { AcquireDefaultDotNetBitmapProvider(), BitmapProviderFactory.CreateProvider("PSDBitmapProvider") })
            {
                provider.FillOpenableFormats(iOpenableFormats);
                provider.FillSavableFormats(iSavableFormats);
                provider.Dispose();
            }
        }

        /// <summary>
        /// The provider that saves in the format: the loaded one when it takes the format, else a new
        /// one that takes over the flattened image.
        /// </summary>
        private IBitmapProvider AcquireSaver(string fullFilePath, SaveFormat saveFormat)
        {
            string extension = fullFilePath == null ? null : System.IO.Path.GetExtension(fullFilePath);
            if (GetSupportingLibraryName(AccessMode.Save, extension, saveFormat) == iBitmapLibrary.GetType().Name)
                return iBitmapLibrary;

            IBitmapProvider saver = AcquireProvider(AccessMode.Save, extension, saveFormat);
            saver.Assign(iBitmapLibrary);
            return saver;
        }

        private void FinishSave(IBitmapProvider saver, bool autoDispose)
        {
            if (saver != iBitmapLibrary)
                saver.Dispose();
            if (autoDispose)
                Clear();
        }

        internal void Create(int width, int height, BelrorelPixelFormat pixelFormat)
        {
            if (width <= 0 || height <= 0)
                return;

            FromDotNetBitmapWrapper(DotNetBitmapWrapper.Global_CreateNewBitmap(width, height, pixelFormat), pixelFormat);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (iDisposed)
                return;

            iDisposed = true;
            if (disposing)
                Clear();
        }

        internal void Clear()
        {
            if (iBitmapLibrary != null)
            {
                iBitmapLibrary.Changed -= iBitmapLibrary_Changed;
                iBitmapLibrary.Dispose();
                iBitmapLibrary = null;
            }
        }

        /// <summary>
        /// True when one of the providers opens files with the extension.
        /// </summary>
        internal bool IsFormatOpenable(string fileExtension)
        {
            return GetSupportingLibraryName(AccessMode.Load, fileExtension, null) != null;
        }

        /// <summary>
        /// True when one of the providers saves files with the extension.
        /// </summary>
        internal bool IsFormatSavable(string fileExtension)
        {
            return GetSupportingLibraryName(AccessMode.Save, fileExtension, null) != null;
        }

        internal bool IsFormatSavableWithLayers(string fileExtension)
        {
            string ext = (fileExtension ?? string.Empty).ToLowerInvariant();
            SaveFormatProperties properties;
            return (iSavableFormats.TryGetValue(ext, out properties) || iSavableFormats.TryGetValue("*" + ext, out properties)) && properties.SavesLayers;
        }

        /// <summary>
        /// Overload that takes a SaveFormat instead of an extension.
        /// </summary>
        internal bool IsFormatSavableWithLayers(SaveFormat saveFormat)
        {
            return IsFormatSavableWithLayers(GetExtensionFromSaveFormat(saveFormat, null));
        }

        public event BelrorelImageChangeStateEventHandler Changed
        {
            add
            {
                iChanged += value;
            }
            remove
            {
                iChanged -= value;
            }
        }

        protected virtual void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
            if (iChanged != null)
                iChanged(this, ea);
        }

        private void iBitmapLibrary_Changed(object sender, BelrorelImageChangeStateEventArgs ea)
        {
            OnChanged(ea);
        }


        /// <summary>
        /// Loads with the provider of the file's extension; its load status comes back (null from the .NET provider).
        /// </summary>
        internal ILoadStatus LoadFromFile(string fullFilePath, CommonDelegates.ProgressValueCallback progressCallback)
        {
            CheckAndInitializeForLoad(fullFilePath);
            return iBitmapLibrary.LoadFromFile(fullFilePath, progressCallback);
        }

        internal ILoadStatus LoadFromFile(string fullFilePath, Graphics gr, int previewWidth, int previewHeight, CommonDelegates.ProgressValueCallback progressCallback)
        {
            CheckAndInitializeForLoad(fullFilePath);
            return iBitmapLibrary.LoadFromFile(fullFilePath, gr, previewWidth, previewHeight, progressCallback);
        }

        /// <summary>
        /// The path passed alongside the stream chooses the provider by its extension.
        /// </summary>
        internal ILoadStatus LoadFromStream(System.IO.Stream stream, string fullFilePath, CommonDelegates.ProgressValueCallback progressCallback)
        {
            CheckAndInitializeForLoad(fullFilePath);
            return iBitmapLibrary.LoadFromStream(stream, progressCallback);
        }

        internal void LoadAsThumbnailFromFile(string fullFilePath, int maxWidth, int maxHeight)
        {
            CheckAndInitializeForLoad(fullFilePath);
            iBitmapLibrary.LoadAsThumbnailFromFile(fullFilePath, maxWidth, maxHeight);
        }

        internal void LoadAsThumbnailFromStream(System.IO.Stream stream, string fullFilePath, int maxWidth, int maxHeight)
        {
            CheckAndInitializeForLoad(fullFilePath);
            iBitmapLibrary.LoadAsThumbnailFromStream(stream, maxWidth, maxHeight);
        }

        /// <summary>
        /// Overload without a progress callback.
        /// </summary>
        internal void SaveToFile(string fullFilePath, SaveFormat saveFormat, bool autoDispose)
        {
            SaveToFile(fullFilePath, saveFormat, autoDispose, null);
        }

        internal void SaveToFile(string fullFilePath, SaveFormat saveFormat, bool autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
            IBitmapProvider saver = AcquireSaver(fullFilePath, saveFormat);
            saver.SaveToFile(fullFilePath, saveFormat, autoDispose && saver == iBitmapLibrary, progressCallback);
            FinishSave(saver, autoDispose);
        }

        internal void SaveToStream(System.IO.Stream stream, string fullFilePath, SaveFormat saveFormat, bool autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
            IBitmapProvider saver = AcquireSaver(fullFilePath, saveFormat);
            saver.SaveToStream(stream, saveFormat, autoDispose && saver == iBitmapLibrary, progressCallback);
            FinishSave(saver, autoDispose);
        }

        /// <summary>
        /// Virtual so derived classes can override it; the base version writes no file.
        /// </summary>
        public virtual void ExportAsJPG(string filePath)
        {
            SaveToFile(filePath, SaveFormat.Jpg, false);
        }


        public virtual void ExportAsJPGThumbnail(string filePath, int boxWidth, int boxHeight)
        {
            DotNetBitmapWrapper bmp = PSDBitmapProvider.FitThumbnail(AsDotNetBitmapWrapper(), boxWidth, boxHeight);
            bmp.SaveToFile(new PelsaNex.Utils.IO.NeedFile(filePath), SaveFormat.Jpg);
            bmp.Dispose();
        }

        internal DotNetBitmapWrapper AsDotNetBitmapWrapper()
        {
            return iBitmapLibrary.GetFlattenedDotNetBitmapWrapper();
        }

        internal void FromDotNetBitmapWrapper(DotNetBitmapWrapper dotNetBmp, BelrorelPixelFormat pixelFormat)
        {
            Clear();
            iBitmapLibrary = AcquireDefaultDotNetBitmapProvider();
            iBitmapLibrary.Changed += iBitmapLibrary_Changed;
            iBitmapLibrary.FromDotNetBitmapWrapper(dotNetBmp, pixelFormat);
            iBitmapLibrary.IsLoaded = true;
        }

        internal void FromBelrorelSegmentedBitmap(BelrorelSegmentedBitmap belrorelSegmentedBitmap, BelrorelPixelFormat pixelFormat)
        {
            DotNetBitmapWrapper bmp = new DotNetBitmapWrapper(belrorelSegmentedBitmap.Width, belrorelSegmentedBitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bmp.LockBits();
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                {
                    byte v = belrorelSegmentedBitmap.Data[x, y];
                    bmp.SetPixel(x, y, Color.FromArgb(v, v, v));
                }
            bmp.UnlockBits();
            FromDotNetBitmapWrapper(bmp, pixelFormat);
        }

        internal void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH)
        {
            iBitmapLibrary.ToDotNetBitmapWrapper(finalBitmap, xOrigin, yOrigin, fragmentW, fragmentH);
        }



        /// <summary>
        /// The layers of the provider; null when it has no layers interface.
        /// </summary>
        internal PelsaNex.ImageProcessor.Bitmaps.ILayers Layers
        {
            get
            {
                return iBitmapLibrary as ILayers;
            }
        }



    #endregion 
#region Public Interface Implementation - Properties

        public int Width
        {
            get
            {
                return iBitmapLibrary == null ? 0 : iBitmapLibrary.Width;
            }
        }

        public int Height
        {
            get
            {
                return iBitmapLibrary == null ? 0 : iBitmapLibrary.Height;
            }
        }

        /// <summary>
        /// Returns bitmaps <see cref="BelrorelPixelFormat"/> format.
        /// </summary>
        public BelrorelPixelFormat PixelFormat
        {
            get
            {
                // Unknown until a bitmap is loaded or created.
                return this.iBitmapLibrary == null ? BelrorelPixelFormat.Unknown : this.iBitmapLibrary.PixelFormat;
            }

        }


        /// <summary>
        /// Reports loaded even before any load has run.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return iBitmapLibrary != null && iBitmapLibrary.IsLoaded;
            }
        }

        public int OriginalImageWidth
        {
            get
            {
                return iBitmapLibrary == null ? 0 : iBitmapLibrary.OriginalWidth;
            }
        }

        public int OriginalImageHeight
        {
            get
            {
                return iBitmapLibrary == null ? 0 : iBitmapLibrary.OriginalHeight;
            }
        }

        public FormatProperties FormatProperties
        {
            get
            {
                return fFormatProperties ?? (fFormatProperties = new FormatProperties());
            }
        }

        public BelrorelImageResolutionInfo ResolutionInfo
        {
            get
            {
                return iBitmapLibrary == null ? null : iBitmapLibrary.ResolutionInfo;
            }
        }

        internal PelsaNex.ImageProcessor.Transforms.ITransformsProvider Transforms
        {
            get
            {
                return iBitmapLibrary == null ? null : iBitmapLibrary.Transforms;
            }
        }
#endregion 
#region Private Static Methods

        /// <summary>
        /// The provider name for the extension (or the save format's), from the providers' format lists; null
        /// when none takes it.
        /// </summary>
        private string GetSupportingLibraryName(AccessMode accessMode, string fileExtension, SaveFormat saveFormat)
        {
            // The PSD provider lists its format by extension (".psd"), the .NET one by filter ("*.jpg").
            string ext = (GetExtensionFromSaveFormat(saveFormat, fileExtension) ?? string.Empty).ToLowerInvariant();
            ICollection<string> formats = accessMode == AccessMode.Load ? (ICollection<string>)iOpenableFormats.Keys : iSavableFormats.Keys;
            if (formats.Contains(ext))
                return "PSDBitmapProvider";
            if (formats.Contains("*" + ext))
                return "DotNetBitmapProvider";
            return null;
        }

        /// <summary>
        /// A new provider for the mode and extension; BitmapFormatNotSupportedException when none takes it.
        /// </summary>
        private IBitmapProvider AcquireProvider(AccessMode accessMode, string fileExtension, SaveFormat saveFormat)
        {
            string libraryName = GetSupportingLibraryName(accessMode, fileExtension, saveFormat);
            if (libraryName == null)
                throw new BitmapFormatNotSupportedException(iNotSupportedName + " " + fileExtension);
            if (libraryName == "DotNetBitmapProvider")
                return AcquireDefaultDotNetBitmapProvider();
            return BitmapProviderFactory.CreateProvider(libraryName);
        }

        private IBitmapProvider AcquireDefaultDotNetBitmapProvider()
        {
            return new DotNetBitmapProvider("DotNetBitmapProvider");
        }

        private IBitmapProvider AcquireDefaultBelrorelSegmentedBitmapProvider()
        {
            return new BelrorelSegmentedBitmapProvider("BelrorelSegmentedBitmapProvider");
        }



        /// <summary>
        /// The save format's first extension, else the fallback (an automatic format names none).
        /// </summary>
        private string GetExtensionFromSaveFormat(SaveFormat saveFormat, string defaultRetExtensionIfAuto)
        {
            if (saveFormat != null)
                foreach (string ext in saveFormat.Extensions)
                    return ext;
            return defaultRetExtensionIfAuto;
        }
        #endregion
        #region Private Methods
        
        private void CheckAndInitializeForLoad(string fullFilePath)
        {
            IBitmapProvider provider = AcquireProvider(AccessMode.Load, System.IO.Path.GetExtension(fullFilePath), null);
            Clear();
            iBitmapLibrary = provider;
            iBitmapLibrary.ParentBelrorelImage = iParentBelrorelImage;
            iBitmapLibrary.Changed += iBitmapLibrary_Changed;
        }

        #endregion
        /// <summary>
        /// The image this provider belongs to; the next loaded library gets it as its parent.
        /// </summary>
        public void SetParentBelrorelImage(BelrorelImage parentBelrorelImage)
        {
            iParentBelrorelImage = parentBelrorelImage;
        }

        /// <summary>
        /// The values are fixed at 0 for Load and 1 for Save, so any code that casts them to int
        /// depends on these numbers.
        /// </summary>
        internal enum AccessMode : int
        {
            Load = 0,
            Save = 1,
        }

    }
}
