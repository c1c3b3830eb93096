using System;
using System.Collections.Generic;
using System.Drawing;
using PelsaNex.Utils;
using PelsaNex.Utils.Threading;
using CommonDelegates = PelsaNex.Utils.CommonDelegates;

namespace PelsaNex.ImageProcessor.Bitmaps
{
internal partial class BelrorelSegmentedBitmapProvider: ISyncLock , IBitmapProvider, ILayers, ICloneable
{
    #region Private Const
    /// <summary>
    /// Module identifier for this class; BitmapProvider uses a separate one.
    /// </summary>
    private const string iModuleName = "Bitmaps.BelrorelSegmentedBitmapProvider";
    #endregion 

    #region Private fields
        
        /// <summary>
        /// Parent <see cref="BelrorelImage"/>  (default null).
        /// </summary>
        private BelrorelImage fParentBelrorelImage;
        /// <summary>
        /// Registered ProviderName.
        /// </summary>
        private string fProviderName;
        /// <summary>
        /// Is image loaded
        /// </summary>
        private bool fIsLoaded;
        /// <summary>
        /// Bitmaps PixelFormat
        /// </summary>
        private BelrorelPixelFormat fPixelFormat;
        private System.EventHandler iCleared;
        private BelrorelImageChangeStateEventHandler iChanged;

        /// <summary>
        /// Lockable and SyncLockable property.
        /// </summary>
        private ILockable iSyncLock = null;
        /// <summary>
        /// Private memeber indicating whether this provider hasd disposed.
        /// </summary>
        private bool iDisposed;
        /// <summary>
        /// Mapping to generic storage class <see cref="BelrorelSegmentedBitmap"/>.
        /// </summary>
        private BelrorelSegmentedBitmap iBelrorelSegmentedBitmap;
        /// <summary>
        /// Holds SelectionChosen and Rotation and reamaining possible transforms
        /// </summary>
        private Transforms.BelrorelSegmentedBitmapTransformsProvider iBelrorelSegmentedBitmapTransforms;
        private BelrorelImageResolutionInfo fResolutionInfo;

    #endregion
    #region Public Methods

        public void FillOpenableFormats(Dictionary<string, string> openableFormats)
        {
        }

        public void FillSavableFormats(Dictionary<string, SaveFormatProperties> savableFormats)
        {
        }

        /// <summary>
        /// Dispose leaves iDisposed false and releases nothing, so calling it more than once has no
        /// effect.
        /// </summary>
        public void Dispose()
        {
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Returns null rather than a status object, so callers must check for null before reading
        /// any load result.
        /// </summary>
        public ILoadStatus LoadFromFile(string fullFilePath, CommonDelegates.ProgressValueCallback progressCallback)
        {
            return null;
        }

        public ILoadStatus LoadFromFile(string fullFilePath, Graphics gr, int previewWidth, int previewHeight, CommonDelegates.ProgressValueCallback progressCallback)
        {
            return null;
        }

        public ILoadStatus LoadFromStream(System.IO.Stream stream, CommonDelegates.ProgressValueCallback progressCallback)
        {
            return null;
        }

        public void LoadAsThumbnailFromFile(string fullFilePath, int maxWidth, int maxHeight)
        {
        }

        public void LoadAsThummbnailFromStream(System.IO.Stream strem, int maxWidth, int maxHeight)
        {
        }

        public void SaveToFile(string fullFilePath, SaveFormat saveFormat, bool autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
        }

        public void SaveToStream(System.IO.Stream stream, SaveFormat saveFormat, bool autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
        }

        /// <summary>
        /// Always returns null. Callers expecting a bitmap to draw or dispose must handle null.
        /// </summary>
        public DotNetBitmapWrapper GetFlattenedDotNetBitmapWrapper()
        {
            return null;
        }

        public void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH)
        {
        }

        public void Assign(IBitmapProvider otherProvider)
        {
        }

        public void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp, BelrorelPixelFormat pixelFormat)
        {
        }

        public BelrorelImage ParentBelrorelImage
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public string ProviderName
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public bool IsLoaded
        {
            get
            {
                // This getter reports loaded for every instance, even though the constructor sets
                // fIsLoaded to false. The setter discards its value, so the flag cannot be toggled
                // from outside.
                return true;
            }
            set
            {
            }
        }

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

        public BelrorelPixelFormat PixelFormat
        {
            get
            {
                // PixelFormat is the one public property here that reads instance state. Width,
                // Height and the original sizes always return 0.
                return fPixelFormat;
            }
        }

        public int OriginalWidth
        {
            get
            {
                return 0;
            }
        }

        public int OriginalHeight
        {
            get
            {
                return 0;
            }
        }

        public Transforms.ITransformsProvider Transforms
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

        /// <summary>
        /// The add and remove accessors discard the handler, so subscribers are never called and
        /// iCleared stays unassigned.
        /// </summary>
        public event EventHandler Cleared
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Handlers passed here are not stored in iChanged, so OnChanged has nothing to raise.
        /// </summary>
        public event BelrorelImageChangeStateEventHandler Changed
        {
            add
            {
            }
            remove
            {
            }
        }

        #endregion
        #region ISyncLock Members

        public ILockable SyncLock
        {
            get
            {
                return null;
            }
        }

        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clone returns null rather than a copy, so any cast or member access on the result needs
        /// a null check.
        /// </summary>
        public object Clone()
        {
            return null;
        }

        #endregion
        #region ILayers Members

        /// <summary>
        /// The layer count is always 0. Any index passed to the indexer is therefore outside the
        /// counted range, yet the indexer returns null rather than throwing.
        /// </summary>
        public int Count
        {
            get
            {
                return 0;
            }
        }

        public ILayer this[int index]
        {
            get
            {
                return null;
            }
        }

        public DotNetBitmapWrapper MergeAsDotNetBitmapWrapper(bool considerLayerVisibility)
        {
            return null;
        }

        public void MergeToDotNetBitmapWrapper(bool considerLayerVisibility, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, MaskOversize mo)
        {
        }

        public void MergeToDotNetBitmapWrapper(bool considerLayerVisibility, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, int editedLayerIndex, LayerEditParams lep, bool doNotUseVirtualMode, MaskOversize mo)
        {
        }

        public void MergeOneLayerToDotNetBitmapWrapper(bool considerLayerVisibility, int layerIndex, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, MaskOversize mo)
        {
        }

        public void AcceptEditChanges(int layerIndex, LayerEditParams lep)
        {
        }

        public void RemoveAt(int index)
        {
        }

        public void MoveUp(int index)
        {
        }

        public void MoveDown(int index)
        {
        }

        public void Add(DotNetBitmapWrapper layerBitmap, string layerName, Point insertPoint)
        {
        }

        public void Add(DotNetBitmapWrapper layerBitmap, string layerName, int insertAt, Point insertPoint)
        {
        }

        #endregion
#region Internal Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        internal BelrorelSegmentedBitmapProvider(string providerName)
        {
            // Init fields
            fParentBelrorelImage = null;
            fIsLoaded = false;
            // New providers report 32bpp premultiplied ARGB until something changes this field,
            // because the PixelFormat getter reads it directly.
            fPixelFormat = BelrorelPixelFormat.Format32bppPArgb;

            this.iBelrorelSegmentedBitmap = new BelrorelSegmentedBitmap();
            this.iBelrorelSegmentedBitmapTransforms = new Transforms.BelrorelSegmentedBitmapTransformsProvider(this);
            // The transforms provider is built with this instance before the resolution info, sync
            // lock and provider name are set. Anything it reads from its owner during construction
            // sees those fields still null.
            this.iBelrorelSegmentedBitmapTransforms.Changed += new Transforms.BelrorelTransformChangeStateEventHandler(this.OnTransformProviderChanged);
            this.fResolutionInfo = new BelrorelImageResolutionInfo();
            // The lock object is created per instance and bound to this provider.
            // LinkToParentISyncLock accepts a parent but leaves this field as it is.
            this.iSyncLock = new LockableDefaultImplementation(iModuleName);
            this.iDisposed = false;

            // The name is stored last, but the ProviderName getter returns null, so callers never
            // see this value through the property.
            this.fProviderName = providerName;
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        protected void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
        }

        private void OnTransformProviderChanged(object sender, EventArgs e)
        {
            OnChanged(new BelrorelImageChangeStateEventArgs());
        }
        #endregion
#region Internal Interface Implementation - Methods

        /// <summary>
        /// Returns null instead of the iBelrorelSegmentedBitmap created in the constructor, so no caller
        /// gets that storage object through this method.
        /// </summary>
        public BelrorelSegmentedBitmap GetDirectBelrorelSegmentedBitmapReference()
        {
            return null;
        }

        /// <summary>
        /// The argument is ignored, so the existing segmented bitmap reference stays in place.
        /// </summary>
        public void AssignNewBelrorelSegmentedBitmap(BelrorelSegmentedBitmap newBelrorelSegmentedBitmap)
        {
        }



#endregion
    }
}
