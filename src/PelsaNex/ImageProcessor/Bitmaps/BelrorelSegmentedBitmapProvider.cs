/*
 * Wraps a one-byte-per-pixel segmented bitmap behind the bitmap provider interface, so it can be
 * loaded, saved, drawn and cloned like the other providers. Loading and saving use the bitmap's
 * own stream methods in the ".lcf" format. Conversions to and from 32bpp ARGB wrappers treat each
 * byte as a gray level. Every load, conversion or clone replaces the whole held bitmap through
 * AssignNewBelrorelSegmentedBitmap, which marks the provider loaded and raises Changed. Clear
 * instead swaps in an empty bitmap and raises Cleared, and changes from the transforms provider
 * are forwarded as Changed events.
 */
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
    /// Passed to the LockableDefaultImplementation created in the constructor.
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
        /// <summary>
        /// Raised only by Clear, and never by loads or assignments.
        /// </summary>
        private System.EventHandler iCleared;
        /// <summary>
        /// Raised through OnChanged when a new bitmap is assigned or the transforms provider
        /// reports a change.
        /// </summary>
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
        /// <summary>
        /// Created once in the constructor and not replaced afterwards, so its instance is the same
        /// for the provider's whole life.
        /// </summary>
        private BelrorelImageResolutionInfo fResolutionInfo;

    #endregion
    #region Public Methods

        public void FillOpenableFormats(Dictionary<string, string> openableFormats)
        {
            // Dictionary.Add throws ArgumentException if "*.lcf" is already a key, so each
            // dictionary must be filled by this provider at most once.
            openableFormats.Add(cFilesFilter, cFilesFilterSpec);
        }

        public void FillSavableFormats(Dictionary<string, SaveFormatProperties> savableFormats)
        {
            // The properties list ".lcf" as the only extension for this format.
            savableFormats.Add(cFilesFilter, new SaveFormatProperties(cFilesFilterSpec, new string[] { ".lcf" }, false, 0, 1.0f, false, false, false, false));
        }

        /// <summary>The own format of segmented bitmaps (see BelrorelSegmentedBitmap).</summary>
        private const string cFilesFilter = "*.lcf", cFilesFilterSpec = "Segmented bitmap";

        public void Dispose()
        {
            // Repeated calls do nothing, because Dispose(true) checks iDisposed first.
            Dispose(true);
        }

        public void Clear()
        {
            // The loaded flag is reset and Cleared is raised, but Changed is not raised.
            iBelrorelSegmentedBitmap = new BelrorelSegmentedBitmap();
            fIsLoaded = false;
            if (iCleared != null) iCleared(this, EventArgs.Empty);
        }

        public ILoadStatus LoadFromFile(string fullFilePath, CommonDelegates.ProgressValueCallback progressCallback)
        {
            // The using block closes the file whether LoadFromStream returns or throws.
            using (System.IO.FileStream fs = System.IO.File.OpenRead(fullFilePath))
                return LoadFromStream(fs, progressCallback);
        }

        /// <summary>The whole bitmap is loaded; the preview size is not used.</summary>
        public ILoadStatus LoadFromFile(string fullFilePath, Graphics gr, int previewWidth, int previewHeight, CommonDelegates.ProgressValueCallback progressCallback)
        {
            // The Graphics object and preview sizes are ignored.
            return LoadFromFile(fullFilePath, progressCallback);
        }

        public ILoadStatus LoadFromStream(System.IO.Stream stream, CommonDelegates.ProgressValueCallback progressCallback)
        {
            // The data is read into a fresh bitmap first, so an exception while reading leaves the
            // current bitmap and loaded state unchanged.
            BelrorelSegmentedBitmap bmp = new BelrorelSegmentedBitmap();
            bmp.LoadFromStream(stream);
            AssignNewBelrorelSegmentedBitmap(bmp);
            // The returned status is built with an empty array of formats.
            return new BelrorelLoadingStatus(new IBelrorelImageFormat[0]);
        }

        public void LoadAsThumbnailFromFile(string fullFilePath, int maxWidth, int maxHeight)
        {
        }

        public void LoadAsThumbnailFromStream(System.IO.Stream stream, int maxWidth, int maxHeight)
        {
        }

        /// <summary>Saves in the own format (.lcf) whatever the save format.</summary>
        public void SaveToFile(string fullFilePath, SaveFormat saveFormat, bool autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
            // saveFormat and progressCallback play no part. If writing throws, the provider is not
            // disposed even when autoDispose is true.
            iBelrorelSegmentedBitmap.SaveToFile(fullFilePath);
            if (autoDispose) Dispose();
        }

        public void SaveToStream(System.IO.Stream stream, SaveFormat saveFormat, bool autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
            iBelrorelSegmentedBitmap.SaveToStream(stream);
            if (autoDispose) Dispose();
        }

        /// <summary>
        /// A new gray bitmap: each value becomes an opaque pixel of that level.
        /// </summary>
        public DotNetBitmapWrapper GetFlattenedDotNetBitmapWrapper()
        {
            BelrorelSegmentedBitmap seg = iBelrorelSegmentedBitmap;
            // The output has the same size as the segmented data, with four bytes per pixel.
            DotNetBitmapWrapper bmp = new DotNetBitmapWrapper(seg.Width, seg.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (bmp.LockBits(System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                unsafe
                {
                    for (int y = 0; y < seg.Height; y++)
                        for (int x = 0; x < seg.Width; x++)
                            ((uint*)bmp.Lines[y])[x] = 0xff000000u | (uint)(seg.Data[x, y] * 0x010101);
                }
            return bmp;
        }

        public void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH)
        {
            // The temporary gray bitmap is disposed after drawing. The fragment at xOrigin/yOrigin
            // with the given size is stretched over the whole of finalBitmap.
            using (DotNetBitmapWrapper bmp = GetFlattenedDotNetBitmapWrapper())
                finalBitmap.DrawDotNetBitmapWrapper(bmp, new Rectangle(0, 0, finalBitmap.Width, finalBitmap.Height),
                    xOrigin, yOrigin, fragmentW, fragmentH, GraphicsUnit.Pixel, null);
        }

        public void Assign(IBitmapProvider otherProvider)
        {
            // Going through the other provider's flattened bitmap lets any provider type be
            // copied, but colour is reduced to gray by FromDotNetBitmapWrapper.
            FromDotNetBitmapWrapper(otherProvider.GetFlattenedDotNetBitmapWrapper(), otherProvider.PixelFormat);
        }

        /// <summary>
        /// Takes the gray level (the mean of red, green and blue) of each pixel.
        /// </summary>
        public void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp, BelrorelPixelFormat pixelFormat)
        {
            BelrorelSegmentedBitmap seg = new BelrorelSegmentedBitmap(bmp.Width, bmp.Height);
            // Locking as 32bpp ARGB gives four bytes per pixel whatever the source format, which
            // the x * 4 offset below relies on.
            using (bmp.LockBits(System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                unsafe
                {
                    for (int y = 0; y < seg.Height; y++)
                        for (int x = 0; x < seg.Width; x++)
                        {
                            byte* p = bmp.Lines[y] + x * 4;
                            // With a 32bpp ARGB lock, p[0], p[1] and p[2] are blue, green and red,
                            // and alpha is ignored. The +1 nudges the integer division: (10 + 20 +
                            // 31 + 1) / 3 = 20. The largest case, (765 + 1) / 3 = 255, still fits
                            // a byte.
                            seg.Data[x, y] = (byte)((p[0] + p[1] + p[2] + 1) / 3);
                        }
                }
            // Replacing the bitmap here marks the provider loaded and raises Changed with the
            // Assigned state.
            AssignNewBelrorelSegmentedBitmap(seg);
        }

        public BelrorelImage ParentBelrorelImage
        {
            get
            {
                return fParentBelrorelImage;
            }
            set
            {
                fParentBelrorelImage = value;
            }
        }

        public string ProviderName
        {
            get
            {
                return fProviderName;
            }
            set
            {
                fProviderName = value;
            }
        }

        public bool IsLoaded
        {
            get
            {
                return fIsLoaded;
            }
            // The setter lets an owner mark the provider loaded after filling it, apart from
            // AssignNewBelrorelSegmentedBitmap.
            set
            {
                fIsLoaded = value;
            }
        }

        public int Width
        {
            get
            {
                // The size is read from the current bitmap each time, so it follows every
                // assignment and Clear.
                return iBelrorelSegmentedBitmap.Width;
            }
        }

        public int Height
        {
            get
            {
                return iBelrorelSegmentedBitmap.Height;
            }
        }

        public BelrorelPixelFormat PixelFormat
        {
            get
            {
                // The constructor sets this to Format32bppPArgb, and nothing in this class changes
                // it, including conversions.
                return fPixelFormat;
            }
        }

        public int OriginalWidth
        {
            get
            {
                // No separate original size is kept, so this always equals the current width;
                // OriginalHeight below does the same for height.
                return Width;
            }
        }

        public int OriginalHeight
        {
            get
            {
                return Height;
            }
        }

        public Transforms.ITransformsProvider Transforms
        {
            get
            {
                return iBelrorelSegmentedBitmapTransforms;
            }
        }

        public BelrorelImageResolutionInfo ResolutionInfo
        {
            get
            {
                return fResolutionInfo;
            }
        }

        public event EventHandler Cleared
        {
            add
            {
                iCleared += value;
            }
            remove
            {
                iCleared -= value;
            }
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

        #endregion
        #region ISyncLock Members

        public ILockable SyncLock
        {
            get
            {
                return iSyncLock;
            }
        }

        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The copy keeps the provider name and parent image. Event subscribers are not copied,
            // and the constructor gives the copy its own transforms provider and lock.
            BelrorelSegmentedBitmapProvider res = new BelrorelSegmentedBitmapProvider(fProviderName) { ParentBelrorelImage = fParentBelrorelImage };
            // The bitmap is cloned rather than shared, so edits to either provider's data do not
            // reach the other.
            res.AssignNewBelrorelSegmentedBitmap((BelrorelSegmentedBitmap)iBelrorelSegmentedBitmap.Clone());
            // This restores the source's flag, because AssignNewBelrorelSegmentedBitmap always
            // sets it to true.
            res.fIsLoaded = fIsLoaded;
            return res;
        }

        #endregion
        #region ILayers Members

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
            // The format is fixed here whatever bitmap is later assigned.
            fPixelFormat = BelrorelPixelFormat.Format32bppPArgb;

            // An empty bitmap is in place from the start, so Width, Height and saving work before
            // any load.
            this.iBelrorelSegmentedBitmap = new BelrorelSegmentedBitmap();
            this.iBelrorelSegmentedBitmapTransforms = new Transforms.BelrorelSegmentedBitmapTransformsProvider(this);
            // This subscription turns each transform change into this provider's Changed event.
            this.iBelrorelSegmentedBitmapTransforms.Changed += new Transforms.BelrorelTransformChangeStateEventHandler(this.OnTransformProviderChanged);
            this.fResolutionInfo = new BelrorelImageResolutionInfo();
            this.iSyncLock = new LockableDefaultImplementation(iModuleName);
            this.iDisposed = false;

            this.fProviderName = providerName;
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Once set, iDisposed makes later calls return at once, so the bitmap is disposed at
            // most once.
            if (iDisposed)
                return;
            iDisposed = true;
            // The segmented bitmap is disposed only on the explicit Dispose path.
            if (disposing)
                iBelrorelSegmentedBitmap.Dispose();
        }

        protected void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
            // With no subscribers, nothing is raised.
            if (iChanged != null) iChanged(this, ea);
        }

        private void OnTransformProviderChanged(object sender, EventArgs e)
        {
            // Transform changes are reported with default event arguments, with no Assigned state.
            OnChanged(new BelrorelImageChangeStateEventArgs());
        }
        #endregion
#region Internal Interface Implementation - Methods

        public BelrorelSegmentedBitmap GetDirectBelrorelSegmentedBitmapReference()
        {
            // The live object is returned, not a copy, so edits made through it reach this
            // provider without raising Changed.
            return iBelrorelSegmentedBitmap;
        }

        public void AssignNewBelrorelSegmentedBitmap(BelrorelSegmentedBitmap newBelrorelSegmentedBitmap)
        {
            // The old bitmap is dropped, not disposed, so a caller that still holds it keeps it
            // usable.
            iBelrorelSegmentedBitmap = newBelrorelSegmentedBitmap;
            fIsLoaded = true;
            OnChanged(new BelrorelImageChangeStateEventArgs(BelrorelImageChangeState.Assigned));
        }



#endregion
    }
}
