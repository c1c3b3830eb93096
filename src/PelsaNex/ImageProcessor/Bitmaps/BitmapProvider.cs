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
        }

        public object Clone()
        {
            return null;
        }

        #endregion
#region ISyncLock Members

        public PelsaNex.Utils.Threading.ILockable SyncLock
        {
            get
            {
                return null;
            }
        }

        public void LinkToParentISyncLock(PelsaNex.Utils.Threading.ISyncLock parentSyncLock)
        {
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
            // provider state. The format dictionaries start empty instead of being copied from it.
            this.iBitmapLibrary = bitmapProvider;
        }

        internal void Create(int width, int height, BelrorelPixelFormat pixelFormat)
        {
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        internal void Clear()
        {
        }

        /// <summary>
        /// Returns true for every extension, including null or empty strings, so this check never
        /// blocks a load.
        /// </summary>
        internal bool IsFormatOpenable(string fileExtension)
        {
            return true;
        }

        /// <summary>
        /// Like IsFormatOpenable, this accepts any extension, whether or not iSavableFormats holds
        /// an entry for it.
        /// </summary>
        internal bool IsFormatSavable(string fileExtension)
        {
            return true;
        }

        internal bool IsFormatSavableWithLayers(string fileExtension)
        {
            return true;
        }

        /// <summary>
        /// Overload that takes a SaveFormat instead of an extension. It also answers true for every
        /// value, including an automatic format choice.
        /// </summary>
        internal bool IsFormatSavebleWithLayers(SaveFormat saveFormat)
        {
            return true;
        }

        public event BelrorelImageChangeStateEventHandler Changed
        {
            add
            {
            }
            remove
            {
            }
        }

        protected virtual void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
        }

        private void iBitmapLibrary_Changed(object sender, BelrorelImageChangeStateEventArgs ea)
        {
        }


        /// <summary>
        /// Returns null; callers must treat a null status as possible.
        /// </summary>
        internal ILoadStatus LoadFromFile(string fullFilePath, CommonDelegates.ProgressValueCallback progressCallback)
        {
            return null;
        }

        internal ILoadStatus LoadFromFile(string fullFilePath, Graphics gr, int previewWidth, int previewHeight, CommonDelegates.ProgressValueCallback progressCallback)
        {
            return null;
        }

        /// <summary>
        /// The path passed alongside the stream is not used for format detection here, since the
        /// method does nothing.
        /// </summary>
        internal ILoadStatus LoadFromStream(System.IO.Stream stream, string fullFilePath, CommonDelegates.ProgressValueCallback progressCallback)
        {
            return null;
        }

        internal void LoadAsThumbnailFromFile(string fullFilePath, int maxWidth, int maxHeight)
        {
        }

        internal void LoadAsThumbnailFromStream(System.IO.Stream stream, string fullFilePath, int maxWidth, int maxHeight)
        {
        }

        /// <summary>
        /// Overload without a progress callback. It does nothing, as does the overload it would
        /// pair with.
        /// </summary>
        internal void SaveToFile(string fullFilePath, SaveFormat saveFormat, bool autoDispose)
        {
        }

        internal void SaveToFile(string fullFilePath, SaveFormat saveFormat, bool autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
        }

        internal void SaveToStream(System.IO.Stream stream, string fullFilePath, SaveFormat saveFormat, bool autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
        }

        /// <summary>
        /// Virtual so derived classes can override it; the base version writes no file.
        /// </summary>
        public virtual void ExportAsJPG(string filePath)
        {
        }


        public virtual void ExportAsJPGThumbnail(string filePath, int boxWidth, int boxHeight)
        {
        }

        internal DotNetBitmapWrapper AsDotNetBitmapWrapper()
        {
            return null;
        }

        internal void FromDotNetBitmapWrapper(DotNetBitmapWrapper dotNetBmp, BelrorelPixelFormat pixelFormat)
        {
        }

        internal void FromBelrorelSegmentedBitmap(BelrorelSegmentedBitmap belrorelSegmentedBitmap, BelrorelPixelFormat pixelFormat)
        {
        }

        internal void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH)
        {
        }



        /// <summary>
        /// Returns null, so callers must check for null before using layer operations through this
        /// wrapper.
        /// </summary>
        internal PelsaNex.ImageProcessor.Bitmaps.ILayers Layers
        {
            get
            {
                return null;
            }
        }



    #endregion 
#region Public Interface Implementation - Properties

        public int Width
        {
            get
            {
                return 0;
            }
        }

        public int Height
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns bitmaps <see cref="BelrorelPixelFormat"/> format.
        /// </summary>
        public BelrorelPixelFormat PixelFormat
        {
            get
            {
                // This getter requires iBitmapLibrary to be set. Only the private copy constructor
                // assigns it, so on an instance made by the public constructor this line throws
                // NullReferenceException.
                return this.iBitmapLibrary.PixelFormat;
            }

        }


        /// <summary>
        /// Reports loaded even before any load has run.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return true;
            }
        }

        public int OriginalImageWidth
        {
            get
            {
                return 0;
            }
        }

        public int OriginalImageHeight
        {
            get
            {
                return 0;
            }
        }

        public FormatProperties FormatProperties
        {
            get
            {
                return null;
            }
        }

        public BelrorelImageResolutionInfo ResolutionInfo
        {
            get
            {
                return null;
            }
        }

        internal PelsaNex.ImageProcessor.Transforms.ITransformsProvider Transforms
        {
            get
            {
                return null;
            }
        }
#endregion 
#region Private Static Methods

        /// <summary>
        /// Returns null for any access mode, extension or format, so no library name is ever
        /// resolved.
        /// </summary>
        private string GetSupportingLibraryName(AccessMode am, string fileExtension, SaveFormat saveFormat)
        {
            return null;
        }

        /// <summary>
        /// Returns null, so no provider is selected for a given mode or format.
        /// </summary>
        private IBitmapProvider AcquireProvider(AccessMode am, string fileExtension, SaveFormat saveFormat)
        {
            return null;
        }

        private IBitmapProvider AcquireDefaultDotNetBitmapProvider()
        {
            return null;
        }

        private IBitmapProvider AcquireDefaultBelrorelSegmentedBitmapProvider()
        {
            return null;
        }



        /// <summary>
        /// Returns null and ignores the fallback extension passed in.
        /// </summary>
        private string GetExtensionFromSaveFormat(SaveFormat saveFormat, string defaultRetExtensionIfAuto)
        {
            return null;
        }
        #endregion
        #region Private Methods
        
        private void CheckAndInitializeForLoad(string fullFilePath)
        {
        }

        #endregion
        /// <summary>
        /// The argument is ignored, and iParentBelrorelImage stays null as set in the constructors.
        /// </summary>
        public void SetParentBelrorelImage(BelrorelImage parentBelrorelImage)
        {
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
