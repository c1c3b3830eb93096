/*
 * Keeps one image as a native PolyImagePro session: a uint handle in iPolyImageProSession, where 0
 * means none. Every size, flattening and save request calls the engine with that handle. Loads and
 * FromDotNetBitmapWrapper store the handle the engine returns, and the constructor,
 * FromDotNetBitmapWrapper and Assign apply the default session settings. Assign takes the source's
 * lock and then its own, destroys the current session, and either clones a PolyImagePro source's
 * session or converts a DotNetBitmapProvider's bitmap. Clear and Dispose destroy the session, and
 * the transforms provider's session-changed event is forwarded as Changed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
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
    internal partial class PolyImageProBitmapProvider : ISyncLock, IBitmapProvider, ILayers, ICloneable
    {
        #region --- Fields ---

        private BelrorelImage fParentBelrorelImage;
        private string fProviderName;
        private bool fIsLoaded;
        /// <summary>
        /// -1 is what OriginalWidth and OriginalHeight report while the session handle is 0.
        /// </summary>
        private int fOriginalWidth;
        private int fOriginalHeight;
        /// <summary>
        /// Undefined until FromDotNetBitmapWrapper sets it; Assign refuses a source whose format is
        /// still Undefined.
        /// </summary>
        private BelrorelPixelFormat fPixelFormat;
        private bool iDisposed;
        /// <summary>
        /// Native session handle, where 0 means none. Clear destroys it, Assign replaces it with a
        /// clone or a conversion, and every Poly* query passes it to the engine.
        /// </summary>
        private uint iPolyImageProSession;
        /// <summary>
        /// Created once in the constructor; apart from Assign, its session-changed event is where
        /// Changed events come from.
        /// </summary>
        private PolyImageProTransformsProvider iPolyImageProTransforms;
        private BelrorelImageResolutionInfo fResolutionInfo;

        #endregion

        #region --- Constructors ---

        /// <summary>
        /// Builds and links the lock first, then the transforms provider and its subscription.
        /// SetPolyImageProDefaultSessionParams runs while the session handle is still 0.
        /// </summary>
        internal PolyImageProBitmapProvider(string providerName)
        {
            iSyncLock = new LockableDefaultImplementation("Bitmaps.PolyImageProBitmapProvider");
            iSyncLock.LinkToParentISyncLock(this);

            fProviderName = providerName;

            fIsLoaded = false;
            fOriginalWidth = -1;
            fOriginalHeight = -1;
            fPixelFormat = BelrorelPixelFormat.Undefined;

            // The transforms work on this provider's bitmap.
            iPolyImageProTransforms =
                new PolyImageProTransformsProvider(this);
            iPolyImageProTransforms.PolyImageProSessionValueChanged +=
                new PolyImageProTransformsProvider.PolyImageProSessionEventHandler(this.OnPolyImageProSessionChanged);

            fResolutionInfo = new BelrorelImageResolutionInfo();

            SetPolyImageProDefaultSessionParams();
        }

        #endregion

        #region --- Public methods ---

        /// <summary>
        /// Adds the same ten filters as DotNetBitmapProvider.FillOpenableFormats. Dictionary.Add
        /// throws ArgumentException on duplicate keys, so one dictionary cannot take both
        /// providers' lists.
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
        /// Savable formats come from the engine rather than from a fixed list.
        /// </summary>
        public void FillSavableFormats(Dictionary<string, SaveFormatProperties> savableFormats)
        {
            BelrorelEngine.PolyImageProEngine.FillSavableFormats(savableFormats);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees the native session the provider holds.
        /// </summary>
        public void Clear()
        {
            // Only a nonzero handle is destroyed, so a second call, or a call before any load,
            // does nothing. Zeroing the handle makes OriginalWidth and OriginalHeight fall back to
            // -1.
            if (iPolyImageProSession != 0)
                PolyImageProWrapper.cDestroySession(iPolyImageProSession);
            iPolyImageProSession = 0;
        }

        /// <summary>
        /// Stores the handle the engine returns for the file and reports a new
        /// PolyImageProLoadStatus.
        /// </summary>
        public ILoadStatus LoadFromFile(String fullFilePath, ProgressValueCallback progressCallback)
        {
            iPolyImageProSession = BelrorelEngine.PolyImageProEngine.LoadFromFile(fullFilePath, progressCallback);
            return new PolyImageProLoadStatus();
        }

        /// <summary>
        /// Preview variant: the graphics object and preview size go to the engine, which returns
        /// the handle.
        /// </summary>
        public ILoadStatus LoadFromFile(String fullFilePath, Graphics gr, int previewWidth,
            int previewHeight, ProgressValueCallback progressCallback)
        {
            iPolyImageProSession = BelrorelEngine.PolyImageProEngine.LoadFromFile(fullFilePath, gr, previewWidth, previewHeight, progressCallback);
            return new PolyImageProLoadStatus();
        }

        public ILoadStatus LoadFromStream(Stream stream, ProgressValueCallback progressCallback)
        {
            return null;
        }

        /// <summary>
        /// The engine fits the image to maxWidth by maxHeight and returns the handle, after which
        /// fIsLoaded is set.
        /// </summary>
        public void LoadAsThumbnailFromFile(String fullFilePath, int maxWidth, int maxHeight)
        {
            iPolyImageProSession = BelrorelEngine.PolyImageProEngine.LoadAsThumbnailFromFile(fullFilePath, maxWidth, maxHeight);
            fIsLoaded = true;
        }

        public void LoadAsThumbnailFromStream(Stream stream, int maxWidth, int maxHeight)
        {
        }

        /// <summary>
        /// Reads the handle first, lets ResolutionInfo pick its DPI, then has the engine write the
        /// session. With autoDispose the session is destroyed after a save that returns normally,
        /// so the provider holds no image afterwards.
        /// </summary>
        public void SaveToFile(String fullFilePath, SaveFormat saveFormat, bool autoDispose,
            ProgressValueCallback progressCallback)
        {
            uint polyImageProSession = GetInternalPolyImageProSession();

            // Adjust resolution to be saved if set
            ResolutionInfo.ChooseBestDpi();

            BelrorelEngine.PolyImageProEngine.SaveToFile(fullFilePath, saveFormat, polyImageProSession);

            if (autoDispose == true)
                Dispose();
        }

        public void SaveToStream(Stream stream, SaveFormat saveFormat, bool autoDispose,
            ProgressValueCallback progressCallback)
        {
        }

        /// <summary>
        /// The engine builds a new wrapper from the session. DotNetBitmapProvider.Assign reaches
        /// this when its source is a PolyImageProBitmapProvider, and Clone uses it too.
        /// </summary>
        public DotNetBitmapWrapper GetFlattenedDotNetBitmapWrapper()
        {
            return BelrorelEngine.PolyImageProEngine.ToDotNetBitmapWrapper(iPolyImageProSession);
        }

        /// <summary>
        /// Fragment arguments arrive in finalBitmap's pixel space and are scaled to the original
        /// image, unless the fragment already equals the original size by exact float comparison.
        /// Example: with an original of 4000 by 3000 and a finalBitmap of 1000 by 750, an xOrigin
        /// of 100 becomes 400 and a fragmentW of 500 becomes 2000.
        /// </summary>
        public void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin,
            float fragmentW, float fragmentH)
        {
            int origW = OriginalWidth;
            int origH = OriginalHeight;

            int pW = finalBitmap.Width;
            int pH = finalBitmap.Height;

            if (fragmentW == origW && fragmentH == origH)
                BelrorelEngine.PolyImageProEngine.ToDotNetBitmapWrapper(GetInternalPolyImageProSession(), finalBitmap,
                    xOrigin, yOrigin, fragmentW, fragmentH);
            else
                BelrorelEngine.PolyImageProEngine.ToDotNetBitmapWrapper(GetInternalPolyImageProSession(), finalBitmap,
                    xOrigin / pW * origW, yOrigin / pH * origH, fragmentW / pW * origW, fragmentH / pH * origH);
        }

        /// <summary>
        /// Replaces this image with a copy of otherProvider's. The source's lock is taken first and
        /// its own second, and they are released in reverse order on each return and throw here.
        /// Self-assignment returns before locking, and an Undefined source throws before anything
        /// changes.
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
                throw new Exception(
                    "Cannot assign from BelrorelPixelFormat.Undefined. (Is the source bitmap empty or corrupted data?)");
            }

            // Attempt of prevent memory leak
            Clear();

            // The current session is already destroyed at this point. For a PolyImagePro source
            // the engine clones the source's session, so each provider holds, and later destroys,
            // its own handle.
            PolyImageProBitmapProvider polyImageProBitmapProviderSource =
                otherProvider as PolyImageProBitmapProvider;
            if (polyImageProBitmapProviderSource != null)
            {
                iPolyImageProSession =
                    BelrorelEngine.PolyImageProEngine.CloneSession(polyImageProBitmapProviderSource.iPolyImageProSession);

                // The source's transforms are copied by value into this provider's own, which keep
                // this bitmap and the session listener.
                iPolyImageProTransforms.FromInternalTransforms(polyImageProBitmapProviderSource.iPolyImageProTransforms.ToInternalTransforms());

                // The new session gets the default settings, and Changed is raised with Assigned
                // while both locks are still held.
                fIsLoaded = polyImageProBitmapProviderSource.IsLoaded;
                SetPolyImageProDefaultSessionParams();
                OnChanged(new BelrorelImageChangeStateEventArgs(BelrorelImageChangeState.Assigned));
                SyncLock.ReleaseOwnerShip();
                otherProvider.SyncLock.ReleaseOwnerShip();
                return;
            }

            // A DotNetBitmapProvider source is copied from its held wrapper directly, not through
            // its flattening method. The copy goes into a fresh wrapper that
            // FromDotNetBitmapWrapper turns into a new session, with the pixel format chosen from
            // the copy.
            DotNetBitmapProvider dotNetBitmapProviderSource = otherProvider as DotNetBitmapProvider;
            if (dotNetBitmapProviderSource != null)
            {
                DotNetBitmapWrapper copy = new DotNetBitmapWrapper();
                dotNetBitmapProviderSource.GetDirectDotNetBitmapWrapperReference().CopyTo(copy);
                FromDotNetBitmapWrapper(copy, copy.ChoosePixelFormat());
                Transforms.FromInternalTransforms(dotNetBitmapProviderSource.Transforms.ToInternalTransforms());

                fIsLoaded = dotNetBitmapProviderSource.IsLoaded;
                SetPolyImageProDefaultSessionParams();
                OnChanged(new BelrorelImageChangeStateEventArgs(BelrorelImageChangeState.Assigned));
                SyncLock.ReleaseOwnerShip();
                otherProvider.SyncLock.ReleaseOwnerShip();
                return;
            }

            // For any other provider type both locks are released and NotSupportedException is
            // thrown; the session destroyed by Clear above stays 0.
            SyncLock.ReleaseOwnerShip();
            otherProvider.SyncLock.ReleaseOwnerShip();
            throw new NotSupportedException("Not yet implemented for not DotNetBitmapProvider and PolyImageProBitmapProvider");
        }

        /// <summary>
        /// The engine creates a new session from bmp, and its handle replaces the stored one. The
        /// given pixel format is recorded, fIsLoaded is set and the default settings are applied to
        /// the new session; no Changed event is raised here.
        /// </summary>
        public void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp, BelrorelPixelFormat pixelFormat)
        {
            iPolyImageProSession = BelrorelEngine.PolyImageProEngine.FromDotNetBitmapWrapper(bmp);
            fPixelFormat = pixelFormat;
            fIsLoaded = true;
            SetPolyImageProDefaultSessionParams();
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
            get { return true; }
            set { }
        }

        /// <summary>
        /// Width and Height ask the engine on every read, passing the current handle, including 0
        /// after Clear.
        /// </summary>
        public int Width
        {
            get { return PolyGetWidth(); }
        }

        public int Height
        {
            get { return PolyGetHeight(); }
        }

        /// <summary>
        /// Returns the constructor's -1 while there is no session; otherwise returns the engine's
        /// original width for the session.
        /// </summary>
        public int OriginalWidth
        {
            get { return iPolyImageProSession == 0 ? fOriginalWidth : PolyGetOriginalWidth(); }
        }

        public int OriginalHeight
        {
            get { return iPolyImageProSession == 0 ? fOriginalHeight : PolyGetOriginalHeight(); }
        }

        public BelrorelPixelFormat PixelFormat
        {
            get { return fPixelFormat; }
        }

        /// <summary>
        /// The same transforms provider object for the provider's whole life; Assign copies
        /// transforms into it.
        /// </summary>
        public ITransformsProvider Transforms
        {
            get { return iPolyImageProTransforms; }
        }

        public BelrorelImageResolutionInfo ResolutionInfo
        {
            get { return fResolutionInfo; }
        }

        #endregion

        #region --- Events --- API For observer design pattern ---

        public event EventHandler Cleared;
        public event BelrorelImageChangeStateEventHandler Changed;

        #endregion

        #region --- Locking ---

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
            PolyImageProBitmapProvider clonedProvider =
				new PolyImageProBitmapProvider(fProviderName) { ParentBelrorelImage = fParentBelrorelImage };

            // Copy the bitmap into the new object
            DotNetBitmapWrapper bmp = GetFlattenedDotNetBitmapWrapper(); // Make a local copy
            // The clone gets its own session, built from a flattened copy of this one, with the
            // pixel format chosen from that copy.
            clonedProvider.FromDotNetBitmapWrapper(bmp, bmp.ChoosePixelFormat());

            // Transforms over the original image must be done from PolyImagePro Engine side.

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
        /// There are no layers, so any index gives null.
        /// </summary>
        public ILayer this[int index]
        {
            get { return null; }
        }

        /// <summary>
        /// This member and every merge, edit, remove, move and add member below throw
        /// InvalidOperationException; Count is always 0.
        /// </summary>
        public DotNetBitmapWrapper MergeAsDotNetBitmapWrapper(bool considerLayerVisibility)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.MergeAsDotNetBitmapWrapper can not be called when there is no layers at all.");
        }

        public void MergeToDotNetBitmapWrapper(bool considerLayerVisibility, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, MaskOversize mo)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.MergeToDotNetBitmapWrapper can not be called when there is no layers at all.");
        }

        public void MergeToDotNetBitmapWrapper(bool considerLayerVisibility, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, int editedLayerIndex, LayerEditParams lep, bool doNotUseVirtualMode, MaskOversize mo)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.MergeToDotNetBitmapWrapper can not be called when there is no layers at all.");
        }

        public void MergeOneLayerToDotNetBitmapWrapper(bool considerLayerVisibility, int layerIndex, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, MaskOversize mo)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.MergeOneLayerToDotNetBitmapWrapper can not be called when there is no layers at all.");
        }

        public void AcceptEditChanges(int layerIndex, LayerEditParams lep)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.AcceptEditChanges can not be called when there is no layers at all.");
        }

        public void RemoveAt(int index)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.RemoveAt can not be called when there is no layers at all.");
        }

        public void MoveUp(int index)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.MoveUp can not be called when there is no layers at all.");
        }

        public void MoveDown(int index)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.MoveDown can not be called when there is no layers at all.");
        }

        public void Add(DotNetBitmapWrapper layerBitmap, string layerName, System.Drawing.Point insertPoint)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.Add can not be called when there is no layers at all.");
        }

        public void Add(DotNetBitmapWrapper layerBitmap, string layerName, int insertAt, System.Drawing.Point insertPoint)
        {
            throw new InvalidOperationException("PolyImageProBitmapProvider.Add can not be called when there is no layers at all.");
        }

        #endregion

        #region --- GUI demand ---

        #region --- Protected event bindings ---

        /// <summary>
        /// Raises Changed only when there are subscribers. Assign calls this with both locks held,
        /// so handlers run inside them.
        /// </summary>
        protected void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
            if (Changed != null)
                Changed(this, ea);
        }

        /// <summary>
        /// Every session change reported by the transforms provider becomes a Changed event with
        /// default-constructed arguments.
        /// </summary>
        private void OnPolyImageProSessionChanged(object sender, EventArgs e)
        {
            OnChanged(new BelrorelImageChangeStateEventArgs());
        }

        #endregion

        #region --- Protected bindings to BelrorelEngine ---

        /// <summary>
        /// Used by BelrorelImage to correctly perform copy and paste of image. Do not touch.
        /// </summary>
        /// <returns></returns>
        public uint GetInternalPolyImageProSession()
        {
            // The handle stays owned by this provider; after Clear, Dispose or a save with
            // autoDispose, a copy held by a caller names a destroyed session.
            return iPolyImageProSession;
        }

        /// <summary>
        /// The engine clones the given session, so the caller keeps its own handle and this
        /// provider owns the clone.
        /// </summary>
        public void FromPolyImageProSession(uint polyImageProSession)
        {
            iPolyImageProSession = BelrorelEngine.PolyImageProEngine.CloneSession(polyImageProSession);
            fIsLoaded = true;
        }

        /// <summary>
        /// Gets attributes from PolyImagePro.
        /// </summary>
        /// <returns></returns>
        private int PolyGetWidth()
        {
            return BelrorelEngine.PolyImageProEngine.GetWidth(iPolyImageProSession);
        }

        /// <summary>
        /// Gets attributes from PolyImagePro.
        /// </summary>
        /// <returns></returns>
        private int PolyGetHeight()
        {
            return BelrorelEngine.PolyImageProEngine.GetHeight(iPolyImageProSession);
        }

        /// <summary>
        /// Gets attributes from PolyImagePro.
        /// </summary>
        /// <returns></returns>
        private int PolyGetBPP()
        {
            return BelrorelEngine.PolyImageProEngine.GetBPP(iPolyImageProSession);
        }

        /// <summary>
        /// Gets attributes from PolyImagePro.
        /// </summary>
        /// <returns></returns>
        private bool PolyGetIsGray()
        {
            return BelrorelEngine.PolyImageProEngine.GetIsGray(iPolyImageProSession);
        }

        /// <summary>
        /// Original-size queries, which OriginalWidth and OriginalHeight use only when the handle
        /// is nonzero.
        /// </summary>
        private int PolyGetOriginalWidth()
        {
            return BelrorelEngine.PolyImageProEngine.GetOriginalWidth(iPolyImageProSession);
        }

        private int PolyGetOriginalHeight()
        {
            return BelrorelEngine.PolyImageProEngine.GetOriginalHeight(iPolyImageProSession);
        }

        /// <summary>
        /// Reads the engine's last error and always throws a PolyImageProException naming
        /// functionName and that error.
        /// </summary>
        private void ThrowPolyException(String functionName)
        {
            uint lastError = BelrorelEngine.PolyImageProEngine.GetLastError();
            throw new PolyImageProException(
                String.Format("Error (Func:{0}):  Poly symbol = {1} and low-level error = {2}",
                functionName, lastError, 0));
        }

        /// <summary>
        /// The settings are set per handle, so each new session from FromDotNetBitmapWrapper or
        /// Assign gets the RGBA pixel type and a line width of 1 again.
        /// </summary>
        private void SetPolyImageProDefaultSessionParams()
        {
            PolyImageProEngine engine = BelrorelEngine.PolyImageProEngine;
            engine.SetPixelType(iPolyImageProSession, engine.PT_RGBA());
            engine.SetLineWidth(iPolyImageProSession, 1);
        }

        #endregion

        #region Used from parent BelrorelImage file

        /// <summary>
        /// The iDisposed flag makes repeated calls harmless; disposing logs a message, stops
        /// listening to the transforms and frees the native session.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (iDisposed == false)
            {
                iDisposed = true;
                if (disposing == true)
                {
                    Utils.Debug.Message("PolyImageProBitmapProvider.Dispose");
                    // A new delegate for the same target and method compares equal to the one
                    // added in the constructor, so this removes that subscription.
                    iPolyImageProTransforms.PolyImageProSessionValueChanged -=
                        new PolyImageProTransformsProvider.PolyImageProSessionEventHandler(this.OnPolyImageProSessionChanged);
                    // Destroys the native session and zeroes the handle; this happens only when
                    // disposing is true.
                    Clear();
                }
            }
        }

        public byte[] GetAlphaMask()
        {
            Debug.NotImplementedYet (System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType);
            return null;
        }

        private void AddAlphaMask(DotNetBitmapWrapper bmp)
        {
            Debug.NotImplementedYet (System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType);
        }

        private byte[] GetDotNetBitmapAlphaMask(DotNetBitmapWrapper bmp)
        {
            Debug.NotImplementedYet (System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType);
            return null;
        }

        #endregion

        #endregion
    }
}
