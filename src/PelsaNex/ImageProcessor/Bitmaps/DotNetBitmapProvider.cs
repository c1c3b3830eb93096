/*
 * Keeps one image as a .NET bitmap wrapper in iDotNetBitmap and serves the bitmap-provider
 * contract from it. Load methods build a wrapper, let it choose a pixel format, and hand both to
 * FromDotNetBitmapWrapper, which records the original size and resolution and raises Changed.
 * Saving and cloning go through GetFlattenedDotNetBitmapWrapper, which copies the held wrapper
 * into a new one. The transforms provider made in the constructor works on this provider, and its
 * TransformChanged event is forwarded as Changed. Assign takes the source's lock and then its own,
 * and releases them in reverse order; the layer members report no layers and throw.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using PelsaNex;
using PelsaNex.Utils;
using PelsaNex.Utils.Threading;
using PelsaNex.Utils.IO;
using PelsaNex.Utils.CommonDelegates;
using PelsaNex.ImageProcessor.PolyImagePro;
using PelsaNex.ImageProcessor.Transforms;

namespace PelsaNex.ImageProcessor.Bitmaps
{
    internal partial class DotNetBitmapProvider : ISyncLock, IBitmapProvider, ILayers, ICloneable
    {
        #region --- Fields ---

        /// <summary>
        /// Name handed to the lock implementation created in the constructor.
        /// </summary>
        private const string iModuleName = "Bitmaps.DotNetBitmapProvider";

        private BelrorelImage fParentBelrorelImage;
        private string fProviderName;
        private bool fIsLoaded;
        /// <summary>
        /// Stays Undefined until FromDotNetBitmapWrapper sets it; Assign refuses a source whose
        /// format is still Undefined.
        /// </summary>
        private BelrorelPixelFormat fPixelFormat;
        /// <summary>
        /// Set by the first Dispose(bool) call so that later calls do nothing.
        /// </summary>
        private bool iDisposed;
        /// <summary>
        /// The bitmap that the size, save, copy and clone members read; each load, Clear and
        /// FromDotNetBitmapWrapper replaces it with another wrapper object.
        /// </summary>
        private DotNetBitmapWrapper iDotNetBitmap;
        private DotNetBitmapTransformsProvider iDotNetBitmapTransforms;
        /// <summary>
        /// Its DPI is overwritten from the bitmap's horizontal resolution on each
        /// FromDotNetBitmapWrapper call when that resolution is at least 1.
        /// </summary>
        private BelrorelImageResolutionInfo fResolutionInfo;
        /// <summary>
        /// Captured in FromDotNetBitmapWrapper and read by OriginalWidth and OriginalHeight.
        /// </summary>
        private Size fOriginalSize;

        #endregion

        #region --- Constructors ---

        /// <summary>
        /// Builds the lock first and links it to this provider, then the transforms provider, whose
        /// changes are relayed as Changed. iDotNetBitmap stays null until a load, Clear or
        /// FromDotNetBitmapWrapper, so Width, Height and the save and copy members need one of
        /// those first.
        /// </summary>
        internal DotNetBitmapProvider(string providerName)
        {
            iSyncLock = new LockableDefaultImplementation(iModuleName);
            iSyncLock.LinkToParentISyncLock(this);

            fProviderName = providerName;

            fIsLoaded = false;
            fPixelFormat = BelrorelPixelFormat.Undefined;

            // The transforms work on this provider's bitmap.
            iDotNetBitmapTransforms =
                new DotNetBitmapTransformsProvider(this);
            iDotNetBitmapTransforms.TransformChanged +=
                new TransformsProvider.TransformChangedEventHandler(this.OnTransformChanged);

            fResolutionInfo = new BelrorelImageResolutionInfo();
        }

        #endregion

        #region --- Public methods ---

        /// <summary>
        /// Adds ten filter-to-spec entries. Dictionary.Add throws ArgumentException on a key
        /// already present, so the same dictionary cannot be filled twice, or by another provider
        /// that adds the same filters.
        /// </summary>
        public void FillOpenableFormats(Dictionary<string, string> openableFormats)
        {
            openableFormats.Add(SaveFormat.EmfFilesFilter, SaveFormat.EmfFilesFilterSpec);
            openableFormats.Add(SaveFormat.WmfFilesFilter, SaveFormat.WmfFilesFilterSpec);
            openableFormats.Add(SaveFormat.TifFilesFilter, SaveFormat.TifFilesFilterSpec);
            openableFormats.Add(SaveFormat.TiffFilesFilter, SaveFormat.TiffFilesFilterSpec);
            openableFormats.Add(SaveFormat.GifFilesFilter, SaveFormat.GifFilesFilterSpec);
            openableFormats.Add(SaveFormat.BmpFilesFilter, SaveFormat.BmpFilesFilterSpec);
            openableFormats.Add(SaveFormat.IconFilesFilter, SaveFormat.IconFilesFilterSpec);
            openableFormats.Add(SaveFormat.JpgFilesFilter, SaveFormat.JpgFilesFilterSpec);
            openableFormats.Add(SaveFormat.JpegFilesFilter, SaveFormat.JpegFilesFilterSpec);
            openableFormats.Add(SaveFormat.PngFilesFilter, SaveFormat.PngFilesFilterSpec);
        }

        /// <summary>
        /// Adds eight entries: the openable list without EMF and WMF, which can be opened but are
        /// not offered for saving. The same duplicate-key rule as in FillOpenableFormats applies.
        /// </summary>
        public void FillSavableFormats(Dictionary<string, SaveFormatProperties> savableFormats)
        {
            savableFormats.Add(SaveFormat.JpgFilesFilter, SaveFormat.JpgFilesFilterSaveFormatProperties);
            savableFormats.Add(SaveFormat.JpegFilesFilter, SaveFormat.JpegFilesFilterSaveFormatProperties);
            savableFormats.Add(SaveFormat.PngFilesFilter, SaveFormat.PngFilesFilterSaveFormatProperties);

            savableFormats.Add(SaveFormat.BmpFilesFilter, SaveFormat.BmpFilesFilterSaveFormatProperties);

            savableFormats.Add(SaveFormat.GifFilesFilter, SaveFormat.GifFilesFilterSaveFormatProperties);

            savableFormats.Add(SaveFormat.TifFilesFilter, SaveFormat.TifFilesFilterSaveFormatProperties);
            savableFormats.Add(SaveFormat.TiffFilesFilter, SaveFormat.TiffFilesFilterSaveFormatProperties);

            savableFormats.Add(SaveFormat.IconFilesFilter, SaveFormat.IconFilesFilterSaveFormatProperties);
        }

        /// <summary>
        /// Standard dispose pattern: Dispose(true) does the work, then finalization of this object
        /// is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Swaps in a new empty wrapper and raises Cleared. It bypasses FromDotNetBitmapWrapper, so
        /// no Changed event is raised and the pixel format and original size keep their values.
        /// </summary>
        public void Clear()
        {
            iDotNetBitmap = new DotNetBitmapWrapper();
            OnCleared();
        }

        /// <summary>
        /// Reads the file through a file wrapper, passing zeros for the four size arguments and
        /// false, where the preview overload passes scaled sizes and true. It then installs the
        /// wrapper with the format the wrapper chooses; the result is always null.
        /// </summary>
        public ILoadStatus LoadFromFile(String fullFilePath, ProgressValueCallback progressCallback)
        {
            iDotNetBitmap = new DotNetBitmapWrapperFile(fullFilePath, 0, 0, 0, 0, false);

            BelrorelPixelFormat pixelFormat = iDotNetBitmap.ChoosePixelFormat();
            FromDotNetBitmapWrapper(iDotNetBitmap, pixelFormat);

            // Set only after FromDotNetBitmapWrapper returns, so a read that throws leaves
            // IsLoaded as it was.
            fIsLoaded = true;
            return null;
        }

        /// <summary>
        /// The wrapper gets the preview height and then the preview width, each divided by nine
        /// with integer division, followed by true. For an 800 by 600 preview that is 66, then 88.
        /// </summary>
        public ILoadStatus LoadFromFile(String fullFilePath, Graphics gr, int previewWidth,
            int previewHeight, ProgressValueCallback progressCallback)
        {
            iDotNetBitmap = new DotNetBitmapWrapperFile(fullFilePath, previewHeight / 9, previewWidth / 9, 0, 0, true);
            BelrorelPixelFormat pixelFormat = iDotNetBitmap.ChoosePixelFormat();
            FromDotNetBitmapWrapper(iDotNetBitmap, pixelFormat);
            fIsLoaded = true;
            return null;
        }

        /// <summary>
        /// Builds an empty wrapper and loads the stream into it before the pixel format is chosen.
        /// If LoadImage throws, iDotNetBitmap already holds that empty wrapper and IsLoaded is
        /// unchanged.
        /// </summary>
        public ILoadStatus LoadFromStream(Stream stream, ProgressValueCallback progressCallback)
        {
            iDotNetBitmap = new DotNetBitmapWrapper();
            iDotNetBitmap.LoadImage(stream);
            FromDotNetBitmapWrapper(iDotNetBitmap, iDotNetBitmap.ChoosePixelFormat());
            fIsLoaded = true;
            return null;
        }

        /// <summary>
        /// Loads at full size, which records the original size, then resizes the held bitmap to fit
        /// maxWidth by maxHeight with its aspect ratio kept.
        /// </summary>
        public void LoadAsThumbnailFromFile(String fullFilePath, int maxWidth, int maxHeight)
        {
            LoadFromFile(fullFilePath, null);
            FitThumbnail(maxWidth, maxHeight);
        }

        /// <summary>
        /// Compares the image's width-to-height ratio with that of the bounds. A 400 by 200 image
        /// in 100 by 100 bounds has r = 2, which is at least 1, so it becomes 100 by 50; a 200 by
        /// 400 image has r = 0.5 and becomes 50 by 100. Smaller images are enlarged the same way,
        /// so 50 by 25 becomes 100 by 50. Casts truncate, so 300 by 200 gives 100 by 66.
        /// </summary>
        private void FitThumbnail(int maxWidth, int maxHeight)
        {
            int w = iDotNetBitmap.Width;
            int h = iDotNetBitmap.Height;
            float r = (float) w / h;

            int neww = 0;
            int newh = 0;

            // An image at least as wide as the bounds for its height is fitted by width, any other
            // by height. A source height of 0 makes r infinite, which gives a new height of 0.
            if (r >= (float) maxWidth / maxHeight)
            {
                neww = maxWidth;
                newh = (int) (neww / r);
            }

            else
            {
                newh = maxHeight;
                neww = (int) (newh * r);
            }

            // After the engine resizes the held wrapper, Width and Height report the fitted size.
            BelrorelEngine.BitmapProcessor.ResizeInterpolated(iDotNetBitmap, neww, newh);
        }

        /// <summary>
        /// Same as LoadAsThumbnailFromFile, but the image is read from the stream through
        /// LoadFromStream.
        /// </summary>
        public void LoadAsThumbnailFromStream(Stream stream, int maxWidth, int maxHeight)
        {
            LoadFromStream(stream, null);
            FitThumbnail(maxWidth, maxHeight);
        }

        /// <summary>
        /// Saves a flattened copy, so the held wrapper object is never passed to the save. With
        /// autoDispose the provider is disposed only after the save returns, and not at all if the
        /// save throws.
        /// </summary>
        public void SaveToFile(String fullFilePath, SaveFormat saveFormat, bool autoDispose,
            ProgressValueCallback progressCallback)
        {
            DotNetBitmapWrapper flattenedValue = GetFlattenedDotNetBitmapWrapper();
            flattenedValue.SaveToFile(new NeedFile (fullFilePath), saveFormat);
            flattenedValue = null;
            if (autoDispose == true)
                Dispose();
        }

        /// <summary>
        /// Flattens as SaveToFile does and writes to the caller's stream, passing null as the third
        /// argument.
        /// </summary>
        public void SaveToStream(Stream stream, SaveFormat saveFormat, bool autoDispose,
            ProgressValueCallback progressCallback)
        {
            GetFlattenedDotNetBitmapWrapper().SaveToStream(stream, saveFormat, null);
            if (autoDispose == true)
                Dispose();
        }

        /// <summary>
        /// Returns a new wrapper that CopyTo filled from the held one, so the caller gets its own
        /// wrapper object. The save methods, Clone and DotNetBitmapProvider.Assign use it so they
        /// never hand out iDotNetBitmap.
        /// </summary>
        public DotNetBitmapWrapper GetFlattenedDotNetBitmapWrapper()
        {
            DotNetBitmapWrapper result = new DotNetBitmapWrapper();
            iDotNetBitmap.CopyTo(result);
            return result;
        }

        /// <summary>
        /// Copies a fragment of the held wrapper into finalBitmap. The float coordinates and sizes
        /// are cast to int, which truncates toward zero: 10.9 becomes 10 and -0.5 becomes 0.
        /// </summary>
        public void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin,
            float fragmentW, float fragmentH)
        {
            iDotNetBitmap.CopyTo(finalBitmap, (int)xOrigin, (int)yOrigin, (int)fragmentW, (int)fragmentH);
        }

        /// <summary>
        /// Replaces this image with a copy of otherProvider's. Both locks are held for the whole
        /// copy; the source's lock is taken first and released last. For an Undefined source both
        /// locks are released before the exception, and self-assignment returns before any locking.
        /// </summary>
        public void Assign(IBitmapProvider otherProvider)
        {
            if (Object.ReferenceEquals(this, otherProvider))
                return;

            otherProvider.SyncLock.RequestOwnerShip();
            SyncLock.RequestOwnerShip();
            if (otherProvider.PixelFormat == BelrorelPixelFormat.Undefined)
            {
                SyncLock.ReleaseOwnerShip();
                otherProvider.SyncLock.ReleaseOwnerShip();
                throw new Exception("Cannot assign from BelrorelPixelFormat.Undefined. (Is the source bitmap empty or corrupted data?)");
            }

            // Attempt of prevent memory leak
            FromDotNetBitmapWrapper(new DotNetBitmapWrapper(), BelrorelPixelFormat.Undefined);

            // The old bitmap has just been replaced by an empty wrapper with Undefined format.
            // Changed with the Cleared state is raised for that wrapper and again for the copy,
            // before Assigned. The source is flattened and then copied again, and the pixel format
            // comes from the copy, not from otherProvider.PixelFormat.
            DotNetBitmapWrapper copy = new DotNetBitmapWrapper();
            otherProvider.GetFlattenedDotNetBitmapWrapper().CopyTo(copy);
            FromDotNetBitmapWrapper(copy, copy.ChoosePixelFormat());
            // Transforms are copied through their internal form into this provider's own
            // transforms provider, so the TransformChanged subscription made in the constructor
            // stays in place.
            Transforms.FromInternalTransforms(otherProvider.Transforms.ToInternalTransforms());

            // IsLoaded is taken from the source, then Changed is raised with Assigned while both
            // locks are still held.
            fIsLoaded = otherProvider.IsLoaded;
            OnChanged(new BelrorelImageChangeStateEventArgs(BelrorelImageChangeState.Assigned));
            SyncLock.ReleaseOwnerShip();
            otherProvider.SyncLock.ReleaseOwnerShip();
            return;
        }

        /// <summary>
        /// Keeps bmp itself as the held bitmap, so bmp must not be null, and later changes made
        /// through bmp show here. The original size comes from bmp. A horizontal resolution of at
        /// least 1 is rounded into the DPI: 95.6 gives 96, and 72.5 gives 72 because Math.Round
        /// rounds halves to even. Changed is raised with the Cleared state; setting IsLoaded is
        /// left to the caller.
        /// </summary>
        public void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp, BelrorelPixelFormat pixelFormat)
        {
            iDotNetBitmap = bmp;
            fPixelFormat = pixelFormat;
            fOriginalSize = bmp.Size;
            // A file without a resolution keeps the default.
            if (bmp.Bitmap != null && bmp.Bitmap.HorizontalResolution >= 1)
                fResolutionInfo.DPI = (int)Math.Round(bmp.Bitmap.HorizontalResolution);
            OnChanged(new BelrorelImageChangeStateEventArgs(BelrorelImageChangeState.Cleared));
        }

        #endregion

        #region --- Properties ---

        public BelrorelImage ParentBelrorelImage
        {
            get { return fParentBelrorelImage; }
            set { fParentBelrorelImage = value; }
        }

        public String ProviderName
        {
            get { return fProviderName; }
            set { fProviderName = value; }
        }

        public bool IsLoaded
        {
            get { return fIsLoaded; }
            set { fIsLoaded = value; }
        }

        /// <summary>
        /// Width and Height are read from the held wrapper, so after a thumbnail fit they give the
        /// fitted size. OriginalWidth and OriginalHeight keep the loaded size.
        /// </summary>
        public int Width
        {
            get { return iDotNetBitmap.Width; }
        }

        public int Height
        {
            get { return iDotNetBitmap.Height; }
        }

        public BelrorelPixelFormat PixelFormat
        {
            get { return fPixelFormat; }
        }

        public int OriginalWidth
        {
            // The size given to FromDotNetBitmapWrapper (by every load), before a thumbnail resize.
            get { return fOriginalSize.Width; }
        }

        public int OriginalHeight
        {
            get { return fOriginalSize.Height; }
        }

        /// <summary>
        /// The same transforms provider object for the provider's whole life; Assign and Clone copy
        /// transforms into it rather than replacing it.
        /// </summary>
        public ITransformsProvider Transforms
        {
            get { return iDotNetBitmapTransforms; }
        }

        public BelrorelImageResolutionInfo ResolutionInfo
        {
            get { return fResolutionInfo; }
        }

        #endregion

        #region --- Events --- API For observer design pattern ---

        /// <summary>
        /// In this code Cleared is raised by Clear; Changed is raised by FromDotNetBitmapWrapper,
        /// by Assign and by every transform change.
        /// </summary>
        public event EventHandler Cleared;
        public event BelrorelImageChangeStateEventHandler Changed;

        #endregion

        #region --- Locking ---

        /// <summary>
        /// Created in the constructor and linked to this provider before any other field is set.
        /// </summary>
        private ILockable iSyncLock;
        public ILockable SyncLock
        {
            get { return iSyncLock; }
        }

        /// <summary>
        /// Passes the parent on to the lock object.
        /// </summary>
        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
            iSyncLock.LinkToParentISyncLock(parentSyncLock);
        }

        /// <summary>
        /// Returns a 1:1 copy of this image.
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            // Create new image bitmap provider object
            DotNetBitmapProvider clonedProvider = 
				new DotNetBitmapProvider(fProviderName) { ParentBelrorelImage = fParentBelrorelImage }; 

            // Copy the bitmap into the new object
            DotNetBitmapWrapper bmp = GetFlattenedDotNetBitmapWrapper(); // Make a local copy
            // The clone gets a flattened copy, so the two providers hold different wrapper
            // objects, and its pixel format is chosen again from that copy.
            clonedProvider.FromDotNetBitmapWrapper(bmp, bmp.ChoosePixelFormat());

            // Apply transforms
            clonedProvider.Transforms.FromInternalTransforms(Transforms.ToInternalTransforms());

            return clonedProvider;
        }

        #endregion

        #region --- Layers interface ---

        /// <summary>
        /// Owner will not create layers on its own cosnt.
        /// Layers can be added by the user only directly.
        /// </summary>
        public int Count
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns null for any index, including a negative one, because there are no layers.
        /// </summary>
        public ILayer this[int index]
        {
            get { return null; }
        }

        /// <summary>
        /// This member and the merge, edit, remove, move and add members below all throw
        /// InvalidOperationException; Count is always 0 here.
        /// </summary>
        public DotNetBitmapWrapper MergeAsDotNetBitmapWrapper(bool considerLayerVisibility)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.MergeAsDotNetBitmapWrapper can not be called when there is no layers at all.");
        }

        public void MergeToDotNetBitmapWrapper(bool considerLayerVisibility, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, MaskOversize mo)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.MergeToDotNetBitmapWrapper can not be called when there is no layers at all.");
        }

        public void MergeToDotNetBitmapWrapper(bool considerLayerVisibility, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, int editedLayerIndex, LayerEditParams lep, bool doNotUseVirtualMode, MaskOversize mo)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.MergeToDotNetBitmapWrapper can not be called when there is no layers at all.");
        }

        public void MergeOneLayerToDotNetBitmapWrapper(bool considerLayerVisibility, int layerIndex, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, MaskOversize mo)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.MergeOneLayerToDotNetBitmapWrapper can not be called when there is no layers at all.");
        }

        public void AcceptEditChanges(int layerIndex, LayerEditParams lep)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.AcceptEditChanges can not be called when there is no layers at all.");
        }

        public void RemoveAt(int index)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.RemoveAt can not be called when there is no layers at all.");
        }

        public void MoveUp(int index)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.MoveUp can not be called when there is no layers at all.");
        }

        public void MoveDown(int index)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.MoveDown can not be called when there is no layers at all.");
        }

        public void Add(DotNetBitmapWrapper layerBitmap, string layerName, System.Drawing.Point insertPoint)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.Add can not be called when there is no layers at all.");
        }

        public void Add(DotNetBitmapWrapper layerBitmap, string layerName, int insertAt, System.Drawing.Point insertPoint)
        {
            throw new InvalidOperationException("DotNetBitmapProvider.Add can not be called when there is no layers at all.");
        }

        #endregion

        #region --- GUI demand ---

        #region --- Protected event bindings ---

        /// <summary>
        /// Raises Changed only when there are subscribers. Assign calls this while holding both
        /// locks, so handlers run inside them on the calling thread.
        /// </summary>
        protected void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
            if (Changed != null)
                Changed(this, ea);
        }

        protected void OnCleared()
        {
            if (Cleared != null)
                Cleared(this, EventArgs.Empty);
        }

        /// <summary>
        /// Any transform change becomes a Changed event with default-constructed arguments rather
        /// than a specific state.
        /// </summary>
        private void OnTransformChanged(object sender, EventArgs e)
        {
            OnChanged(new BelrorelImageChangeStateEventArgs());
        }
        #endregion

        #region --- Protected bindings to BelrorelEngine ---

        /// <summary>
        /// Used by BelrorelImage to correctly perform copy and paste of image. Do not touch.
        /// </summary>
        /// <returns></returns>
        public DotNetBitmapWrapper GetDirectDotNetBitmapWrapperReference()
        {
            // Returns the held wrapper itself. PolyImageProBitmapProvider.Assign copies from it,
            // and any change made through the returned reference changes this provider's image.
            return iDotNetBitmap;
        }

        /// <summary>
        /// Replaces the held wrapper without touching the pixel format, original size, resolution
        /// or IsLoaded, and raises no event.
        /// </summary>
        public void AssignNewDotNetBitmapWrapper(DotNetBitmapWrapper newDotNetBitmap)
        {
            iDotNetBitmap = newDotNetBitmap;
        }

        /// <summary>
        /// Flattens 24bppRGB images to 8bppIndexed
        /// </summary>
        private void ToGrayScale()
        {
            // The wrapper is replaced by the result of its own ToGrayScale, and the format is set
            // to 8bppIndexed whatever it was before.
            iDotNetBitmap = iDotNetBitmap.ToGrayScale();
            fPixelFormat = BelrorelPixelFormat.Format8bppIndexed;
        }

        /// <summary>
        /// Alpha channel cannot be saturated with future DotNetBitmapTransformsProvider transforms. Alpha must be added back when converting DotNetBitmapTransformsProvider to flatened DotNetBitmapWrapper ready to save.
        /// </summary>
        private void SaturateAlphaChannel()
        {
            // Only 24bppRgb is promoted to 32bppArgb; any other format keeps its value after the
            // alpha change.
            iDotNetBitmap.SaturateAlphaChannel();
            if (fPixelFormat == BelrorelPixelFormat.Format24bppRgb)
                fPixelFormat = BelrorelPixelFormat.Format32bppArgb;
        }

        #endregion

        #region Used from parent BelrorelImage file

        /// <summary>
        /// The flag is set first, so repeated calls do nothing. The only other work is a debug
        /// message when the call comes through Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (iDisposed == false)
            {
                iDisposed = true;
                if (disposing == true)
                    Utils.Debug.Message("DotNetBitmapBitmapProvider.Dispose");
            }
        }

        #endregion

        #endregion
    }
}
