/*
 * Provides a bitmap provider backed by a loaded PSD document (PsdFile), which this object owns and
 * swaps under its ILockable. File, stream and bitmap sources all build a PsdFile, validate it
 * where the path does so, and then commit it as the current document, mostly through TakeLoaded.
 * Thumbnail loads also keep a reduced composite, which then stands in for the document's size,
 * flattening and drawing, and blocks saving. Layer edits change the PsdFile's layer list and then
 * call its LayersChanged; the PsdFile's Changed event is re-raised as this provider's Changed.
 * Merges with edit parameters render a corrected, edge-faded copy of one layer into the composite
 * without altering the stored layer until AcceptEditChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PelsaNex.Utils.Threading;
using CommonDelegates = PelsaNex.Utils.CommonDelegates;
using PelsaNex.Utils;
using PelsaNex.ImageProcessor.Transforms;
using DWORD = System.UInt32;
using PelsaNex.ImageProcessor.PhotoshopFile;

namespace PelsaNex.ImageProcessor.Bitmaps
{
    // When this provider sees that a PSD bitmap is a standard 1..8 pages PSD (no groups), it will return a BelrorelPSDImage class
    // instead of a PSDBitmapProvider instance. But if the PSD file has groups, then a PSDBitmapProvider instance is to be returned
    internal partial class PSDBitmapProvider : ISyncLock, IBitmapProvider, ILayers, ICloneable
    {
        /// <summary>
        /// Only counts when iLoadedAsThumbnail is also true. TakeLoaded clears that flag without
        /// releasing the bitmap, so a leftover thumbnail is then ignored.
        /// </summary>
        private DotNetBitmapWrapper iThumbnailBitmap = null;        // This is only used when we are simulating virtual loading.
        
        #region Private fields and properties 
        private BelrorelImage               fParentBelrorelImage = null;
        /// <summary>
        /// Starts as NoBitmapLoaded, becomes iModuleName on load, and goes back to NoBitmapLoaded
        /// in Dispose. Clear raises Cleared only when the name differs from NoBitmapLoaded.
        /// </summary>
        private String                 fProviderName = Constants.NoBitmapLoaded;
        private Boolean                fIsLoaded = false;
        private BelrorelPixelFormat         fPixelFormat = BelrorelPixelFormat.BelrorelStandardInternalPixelFormat;
        /// <summary>
        /// Stays -1 until a load copies the base layer's size into it.
        /// </summary>
        private int                    fOriginalWidth = -1;
        private int                    fOriginalHeight = -1;
        /// <summary>
        /// Either this provider's own lock or the parent's, after LinkToParentISyncLock. LockIfAny
        /// and UnlockIfAny skip a null lock.
        /// </summary>
        private ILockable              iSyncLock = null;
        private Boolean                iDisposed = false;
        /// <summary>
        /// The current document. It is disposed and unsubscribed in Dispose, and replaced in
        /// FromDotNetBitmapWrapper. Most members read it without a null check, so they need a prior
        /// load.
        /// </summary>
        private PsdFile                iPSDWrapper   = null;
        private PhotoshopFileTransformsProvider  iPhotoshopFileTransforms = null;
        /// <summary>
        /// The namespace string. It names the default lock and becomes ProviderName after a
        /// successful load.
        /// </summary>
        private readonly String        iModuleName = typeof(PSDBitmapProvider).Namespace;
        private Boolean                iLoadedAsThumbnail = false;
        private ModuleData             iThisModule = null;
        
        /// <summary>
        /// Null until a load; LoadResolutionInfo rebuilds it on each load.
        /// </summary>
        private BelrorelImageResolutionInfo  fResolutionInfo = null;
        #endregion

        #region Public properties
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

        public String ProviderName
        {
            get
            {
                return this.fProviderName;
            }
            set
            {
                this.fProviderName = value;
            }
        }
        public Boolean IsLoaded
        {
            get
            {
                return this.fIsLoaded;
            }
            set
            {
                this.fIsLoaded = value;
            }
        }
        public Int32 Width
        {
            // Reads from the loaded PSD's base layer (the thumbnail's size when loaded as one), so this
            // throws if no file has been loaded.
            get
            {
                return (iThumbnailBitmap != null && iLoadedAsThumbnail) ? iThumbnailBitmap.Width : this.iPSDWrapper.BaseLayer.Rect.Width;
            }
        }
        public Int32 Height
        {
            get
            {
                // Same rule as Width: the thumbnail's height in thumbnail mode, otherwise the base
                // layer's.
                return (iThumbnailBitmap != null && iLoadedAsThumbnail) ? iThumbnailBitmap.Height : this.iPSDWrapper.BaseLayer.Rect.Height;
            }
        }
        public Int32 OriginalWidth
        {
            get
            {
                return this.fOriginalWidth;
            }
        }
        public Int32 OriginalHeight
        {
            get
            {
                return this.fOriginalHeight;
            }
        }
        public BelrorelPixelFormat PixelFormat
        {
            get
            {
                return this.fPixelFormat;
            }
        }
        public ITransformsProvider Transforms
        {
            get
            {
                return iPhotoshopFileTransforms;
            }
        }
        public BelrorelImageResolutionInfo  ResolutionInfo
        {
            get
            {
                return fResolutionInfo;
            }
        }
        #endregion

        #region Events
        public event EventHandler Cleared;
        public event BelrorelImageChangeStateEventHandler Changed;
        #endregion

        #region ISyncLock implementation
        public ILockable SyncLock
        {
            get
            {
                return this.iSyncLock;
            }
        }
        
        /// <summary>
        /// A null parent gives this provider a new private lock. Otherwise it uses the parent's
        /// lock object, so the parent and this provider serialize on one lock.
        /// </summary>
        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
            if (parentSyncLock == null)
            {
                iSyncLock = new LockableDefaultImplementation(iModuleName);
                return;
            }

            iSyncLock = parentSyncLock.SyncLock;
        }
        #endregion

        #region Construction/Destruction
        /// <summary>
        /// This constructor is called by the parent BelrorelImage when it is loading a bitmap.
        /// </summary>
        /// <param name="providerName"></param>
        internal PSDBitmapProvider(String providerName)
        {
            this.fProviderName = providerName;
            iSyncLock = new LockableDefaultImplementation(iModuleName);
            // The transforms provider is bound to this instance; Transforms returns it.
            iPhotoshopFileTransforms = new PhotoshopFileTransformsProvider(this);
        }


        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because everything owned has just been released.
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// This overloaded Dispose member implements the real disposal pattern. Here, we can distinguish when the object is
        /// being disposed by an explicit call (from Dispose() with "disposing" = true) or by the GC Finalizer (from Finalize()
        /// with "disposing" = false
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(Boolean disposing)
        {
            // Repeated calls return here, so disposal runs once.
            if (this.iDisposed)
                return;

            if (disposing)
            {
                // Held while the thumbnail and the document are released, so other locked members
                // never see them half released.
                LockIfAny(this.iSyncLock);
                try
                {
                    // If the iPSDWrapper is not null, then the provider Was explicitly 
                    // called (from fParentBelrorelImage.DisposeProximateBitmapProvider()).
                    // so I need to dispose of it.

                    if (iThumbnailBitmap != null)
                    {
                        iThumbnailBitmap.Dispose();
                        iThumbnailBitmap = null;
                        iLoadedAsThumbnail = false;
                    }

                    if (iPSDWrapper != null)
                    {
                        // Unhooked before disposal, so nothing the disposed document raises
                        // reaches this provider's Changed handlers.
                        iPSDWrapper.Changed -= iPSDWrapper_Changed;

                        // Clear all resources held by the released provider.
                        iPSDWrapper.Dispose();
                        iPSDWrapper = null;

                        // Finally, set the provider name to NoBitmapLoaded so it can be requeried again.
                        this.fProviderName = Constants.NoBitmapLoaded;
                        this.fIsLoaded = false;
                    }
                }

                finally
                {
                    UnlockIfAny(this.iSyncLock);
                }
            }

            // Also set on the non-disposing path, which touches no other managed objects.
            this.iDisposed = true;
        }

        #endregion

        #region IBitmapProvider
        public void FillOpenableFormats(Dictionary<String, String> openableFormats)
        {
            // Dictionary.Add throws ArgumentException if ".psd" is already in the dictionary.
            openableFormats.Add(".psd", "Adobe Photoshop");

        }
        public void FillSavableFormats(Dictionary<String, SaveFormatProperties> savableFormats)
        {
            // Registers the PSD save entry under ".psd"; as with the openable list, a duplicate
            // key throws.
            savableFormats.Add(".psd", new SaveFormatProperties(
                "Adobe Photoshop File (.psd)",
                new String[1] { ".psd" },
                false,
                2,
                1.0f / 4.0f,
                true, false, false, false));

        }

        public void Clear()
        {
            // Raises Changed with no states, then Cleared for a loaded provider. The document
            // itself is not released here.
            OnChanged(new BelrorelImageChangeStateEventArgs());

            if ((Cleared != null) && !Constants.NoBitmapLoaded.Equals(this.ProviderName))
                Cleared(this, EventArgs.Empty);
        }

        public ILoadStatus LoadFromFile(String fullFilePath, CommonDelegates.ProgressValueCallback progressCallback)
        {
            // The preview graphics and sizes are passed as null and 0; the longer overload does
            // not use them.
            return LoadFromFile(fullFilePath, null, 0, 0, progressCallback);
        }

        /// <summary>
        /// The FileStream is opened only to check that the file exists and is larger than 4 bytes.
        /// PsdFile then reads the whole file by its path on its own (no preview is made).
        /// </summary>
        public ILoadStatus LoadFromFile(String fullFilePath, Graphics gr, Int32 previewWidth, Int32 previewHeight, CommonDelegates.ProgressValueCallback progressCallback)
        {
            FileStream  bitmapFile = null;
            PsdFile     psdWrapper = null;

            try
            {
                // The lock is taken inside the outer try, so the catch and the file close run on
                // every failure after this point.
                LockIfAny(this.iSyncLock);
                try
                {
                    bitmapFile = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read);
                    // Files of 4 bytes or fewer are rejected before PsdFile parses anything.
                    if (bitmapFile.Length <= 4)
                        throw new Exception("Image file is too small!");

                    psdWrapper = new PsdFile();
                    // PsdFile.Load signals failure by returning null, which is turned into
                    // PsdFileLoadException.
                    if (psdWrapper.Load(fullFilePath, progressCallback) == null)
                        throw new PsdFileLoadException(iThisModule, "The PSD file is corrupt!");

                    // If the PSD file has groups (more than 8 logical images or [logical or not] layers) a proper PSDBitmapProvider instance should
                    // be loaded upon call to BelrorelImage.LoadFromFile(), not this!!! So here I won't take care about validating the number
                    // of layers and its levels.

                    // Now, really VALIDATE the PSD file.

                    // The PSD is now loaded into memory! Now I need to Validate it...
                    if (psdWrapper.Width != psdWrapper.BaseLayer.Rect.Width)
                        throw new Exception("The PSD file is corrupt!");

                    // Along with the width check above, the document size must equal the base
                    // layer's rectangle, because Width, Height and the original sizes are read
                    // from that layer.
                    if (psdWrapper.Height != psdWrapper.BaseLayer.Rect.Height)
                        throw new Exception("The PSD file is corrupt!");

                    // Provider state changes only here, after every check has passed; an earlier
                    // throw leaves the previous state as it was.
                    return TakeLoaded(psdWrapper);
                }
                finally
                {
                    UnlockIfAny(this.iSyncLock);
                }
            }
            catch (Exception exc)
            {
                // Disposes the PsdFile made by this call on any failure. Removing a handler that
                // was never added is a no-op, so the unhook is harmless when TakeLoaded did not
                // run.
                if (psdWrapper != null)
                {
                    psdWrapper.Changed -= iPSDWrapper_Changed;

                    psdWrapper.Dispose();
                    psdWrapper = null;
                }

                throw exc;
            }
            finally
            {
                // The stream was only a size probe, since PsdFile reads by path, and it is closed
                // whether or not the load succeeded.
                if (bitmapFile != null)
                    bitmapFile.Close();
            }
        }

        /// <summary>
        /// Commits a loaded document. It records the base layer's size, marks the provider loaded
        /// and not in thumbnail mode, links the document to this provider, forwards its Changed
        /// events, detaches any parent image and reloads the resolution. Callers hold the lock.
        /// FromDotNetBitmapWrapper disposes the previous document before calling it.
        /// </summary>
        private ILoadStatus TakeLoaded(PsdFile psdWrapper)
        {
                    this.fProviderName = iModuleName;
                    this.fOriginalHeight = psdWrapper.BaseLayer.Rect.Height;
                    this.fOriginalWidth = psdWrapper.BaseLayer.Rect.Width;
                    this.fIsLoaded = true;
                    this.iLoadedAsThumbnail = false;

                    iPSDWrapper = psdWrapper;
                    iPSDWrapper.Linker = this;
                    iPSDWrapper.Changed += iPSDWrapper_Changed;
                    // Each load drops the parent image link; ParentBelrorelImage must be set again
                    // afterwards.
                    fParentBelrorelImage = null;
                    LoadResolutionInfo();


                    return new BelrorelLoadingStatus(new IBelrorelImageFormat[] { psdWrapper });
        }

        public ILoadStatus LoadFromStream(Stream stream, CommonDelegates.ProgressValueCallback progressCallback)
        {
            // Unlike LoadFromFile, the stream path has no size check and no base-layer check.
            // Load's null result is the only validation before committing.
            PsdFile psdWrapper = new PsdFile();
            LockIfAny(this.iSyncLock);
            try
            {
                if (psdWrapper.Load(stream, progressCallback) == null)
                    throw new PsdFileLoadException(iThisModule, "The PSD file is corrupt!");
                return TakeLoaded(psdWrapper);
            }
            catch
            {
                psdWrapper.Dispose();
                // Plain "throw" rethrows with the original stack after the new PsdFile has been
                // disposed.
                throw;
            }
            finally
            {
                UnlockIfAny(this.iSyncLock);
            }
        }

        public void LoadAsThumbnailFromStream(Stream stream, Int32 maxWidth, Int32 maxHeight)
        {
            LoadFromStream(stream, null);
            // Order matters. LoadFromStream has just cleared iLoadedAsThumbnail, so
            // GetFlattenedDotNetBitmapWrapper renders the real composite. Setting the flag first
            // could return an older thumbnail instead.
            iThumbnailBitmap = FitThumbnail(GetFlattenedDotNetBitmapWrapper(), maxWidth, maxHeight);
            iLoadedAsThumbnail = true;
        }

        /// <summary>
        /// The bitmap shrunk (aspect kept) to fit in maxWidth x maxHeight.
        /// </summary>
        internal static DotNetBitmapWrapper FitThumbnail(DotNetBitmapWrapper bmp, Int32 maxWidth, Int32 maxHeight)
        {
            // The scale is capped at 1, so images are never enlarged: 800x600 into 160x160 gives
            // min(0.2, 0.267) = 0.2, about 160x120. Sizes are truncated to int.
            float r = Math.Min(1f, Math.Min((float)maxWidth / bmp.Width, (float)maxHeight / bmp.Height));
            if (r < 1f)
                PelsaNex.ImageProcessor.PolyImagePro.BelrorelEngine.BitmapProcessor.ResizeInterpolated(bmp, (int)(bmp.Width * r), (int)(bmp.Height * r));
            // Returns the same object it was given, after ResizeInterpolated has been called on
            // it.
            return bmp;
        }

        internal static bool IsThumbnailResource(ImageResource res)
        {
            // Accepts either of the two thumbnail resource IDs; LoadThumbnail takes whichever
            // List.Find meets first.
            return res.ResourceID == (short)ImageResourceType.ThumbnailRes2 || res.ResourceID == (short)ImageResourceType.ThumbnailRes;
        }

        /// <summary>
        /// The thumbnail resource of the file (a JPEG after a 28-byte header), else the composite
        /// image fitted in 160 x 160 when fromComposite is set.
        /// </summary>
        internal DotNetBitmapWrapper LoadThumbnail(PsdFile psdFile, Boolean fromComposite)
        {
            // Resource data shorter than 28 bytes makes the MemoryStream constructor throw
            // ArgumentOutOfRangeException.
            ImageResource res = psdFile.ImageResources.Find(IsThumbnailResource);
            if (res != null)
                return new DotNetBitmapWrapper(new MemoryStream(res.Data, 28, res.Data.Length - 28));
            if (!fromComposite)
                return null;
            DotNetBitmapWrapper bmp = null;
            // The fallback flattens the whole document from 0,0 and then fits it into 160 x 160.
            psdFile.GetFlattenedBitmap(ref bmp, 0, 0, psdFile.Width, psdFile.Height);
            return FitThumbnail(bmp, 160, 160);
        }

        /// <summary>
        /// Only the horizontal DPI is taken. The DPI setter makes it non-negative and Units stays
        /// at its Inches default. iPSDWrapper must already be set.
        /// </summary>
        private void LoadResolutionInfo()
        {
            fResolutionInfo = new BelrorelImageResolutionInfo();
            fResolutionInfo.DPI = iPSDWrapper.Resolution.HDpi;
        }

        private static void LockIfAny(ILockable syncLock)
        {
            if (syncLock != null)
                syncLock.Lock();
        }

        private static void UnlockIfAny(ILockable syncLock)
        {
            if (syncLock != null)
                syncLock.Unlock();
        }

        /// <summary>
        /// Loads and validates the full PSD and keeps its composite, fitted in maxWidth by maxHeight,
        /// as the thumbnail.
        /// </summary>
        public void LoadAsThumbnailFromFile(String fullFilePath, Int32 maxWidth, Int32 maxHeight)
        {
            FileStream bitmapFile = null;
            PsdFile psdWrapper = null;

            try
            {
                // As in LoadFromFile, the lock is taken inside the outer try, so failures still
                // dispose the new PsdFile and close the probe stream.
                LockIfAny(this.iSyncLock);
                try
                {
                    bitmapFile = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read);
                    if (bitmapFile.Length <= 4)
                        throw new Exception("Image file is too small!");

                    psdWrapper = new PsdFile();
                    if (psdWrapper.Load(fullFilePath, null) == null)
                        throw new PsdFileLoadException(iThisModule, "The PSD file is corrupt!");

                    // If the PSD file has groups (more than 8 logical images or [logical or not] layers) a proper PSDBitmapProvider instance should
                    // be loaded upon call to BelrorelImage.LoadFromFile(), not this!!! So here I won't take care about validating the number
                    // of layers and its levels.

                    // Now, really VALIDATE the PSD file.

                    // The PSD is now loaded into memory! Now I need to Validate it...
                    if (psdWrapper.Width != psdWrapper.BaseLayer.Rect.Width)
                        throw new Exception("The PSD file is corrupt!");

                    if (psdWrapper.Height != psdWrapper.BaseLayer.Rect.Height)
                        throw new Exception("The PSD file is corrupt!");

                    // Commits inline instead of through TakeLoaded: no Linker is set and Changed
                    // is not subscribed, so this document's events are not forwarded.
                    this.fProviderName = iModuleName;
                    this.fOriginalHeight = psdWrapper.BaseLayer.Rect.Height;
                    this.fOriginalWidth = psdWrapper.BaseLayer.Rect.Width;
                    this.fIsLoaded = true;
                    this.iLoadedAsThumbnail = true;

                    iPSDWrapper = psdWrapper;
                    DotNetBitmapWrapper flattened = null;
                    // Flattens through psdWrapper directly, so setting iLoadedAsThumbnail above
                    // cannot redirect this call to a stored thumbnail.
                    psdWrapper.GetFlattenedBitmap(ref flattened, 0, 0, psdWrapper.Width, psdWrapper.Height);
                    iThumbnailBitmap = FitThumbnail(flattened, maxWidth, maxHeight);

                    fParentBelrorelImage = null;
                    LoadResolutionInfo();
                }
                finally
                {
                    UnlockIfAny(this.iSyncLock);
                }
            }
            catch(Exception exc)
            {
                if (psdWrapper != null)
                {
                    psdWrapper.Dispose();
                    psdWrapper = null;
                }

                throw exc;
            }
            finally
            {
                if (bitmapFile != null)
                    bitmapFile.Close();
            }
        }

        public void SaveToFile(String fullFilePath, SaveFormat saveFormat, Boolean autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
            LockIfAny(this.iSyncLock);
            try
            {
                // Saving needs a committed full load; a thumbnail-mode provider is refused next.
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call SaveToFile() from a non Loaded provider!");

                else if (iThumbnailBitmap != null && iLoadedAsThumbnail)
                    throw new Exception("Cannot Save PSD if it was loaded as a thumbnail. Please report this error to the developers.");

                int jpgQuality = saveFormat.ImageFormatSettings.JPGSaveQuality;
                iPSDWrapper.Save(fullFilePath, autoDispose, this, progressCallback);
            }
            finally
            {
                // The loaded flag is cleared whenever autoDispose is set, even if Save threw.
                // Later locked calls then reject the provider as not loaded.
                if (autoDispose)
                    fIsLoaded = false;

                UnlockIfAny(this.iSyncLock);
            }
        }

        public void SaveToStream(Stream stream, SaveFormat saveFormat, Boolean autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
            LockIfAny(this.iSyncLock);
            try
            {
                // Same rules as SaveToFile: refuse an unloaded or thumbnail-mode provider before
                // writing to the stream.
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call SaveToStream() from a non Loaded provider!");

                else if (iThumbnailBitmap != null && iLoadedAsThumbnail)
                    throw new Exception("Cannot Save PSD if it was loaded as a thumbnail. Please report this error to the developers.");


                int jpgQuality = saveFormat.ImageFormatSettings.JPGSaveQuality;
                iPSDWrapper.Save(stream, autoDispose, this, progressCallback);
            }
            finally
            {
                // As in SaveToFile, autoDispose clears the loaded flag on success and on failure.
                if (autoDispose)
                    fIsLoaded = false;

                UnlockIfAny(this.iSyncLock);
            }
            
        }

        public DotNetBitmapWrapper GetFlattenedDotNetBitmapWrapper()
        {
            // In thumbnail mode the stored thumbnail object itself is returned, without the lock.
            if (iThumbnailBitmap != null && iLoadedAsThumbnail)
                return iThumbnailBitmap;

            LockIfAny(this.iSyncLock);
            try
            {
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call GetFlattenedDotNetBitmapWrapper() from a non Loaded provider!");

                DotNetBitmapWrapper   finalBitmap = null;

                // The result starts null and is whatever GetFlattenedBitmap assigns through ref,
                // covering the whole document from 0,0.
                iPSDWrapper.GetFlattenedBitmap(ref finalBitmap, 0, 0, this.iPSDWrapper.Width, this.iPSDWrapper.Height);

                return finalBitmap;
            }
            finally
            {
                UnlockIfAny(this.iSyncLock);
            }

        }

        /// <summary>
        /// This runs without the lock. In thumbnail mode the thumbnail is drawn, at its own size.
        /// </summary>
        public void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, Single xOrigin, Single yOrigin, Single fragmentW, Single fragmentH)
        {
            // The fragment sizes are not used. A thumbnail is copied at its own size to the
            // truncated origin; otherwise the whole document is flattened at the origin.
            if (iThumbnailBitmap != null && iLoadedAsThumbnail)
                iThumbnailBitmap.CopyTo(finalBitmap, (int)xOrigin, (int)yOrigin, iThumbnailBitmap.Width, iThumbnailBitmap.Height);

            else
                iPSDWrapper.GetFlattenedBitmap(ref finalBitmap, xOrigin, yOrigin, this.iPSDWrapper.Width, this.iPSDWrapper.Height);
        }

        /// <summary>
        /// Takes the flattened image of the other provider as a one-layer PSD.
        /// </summary>
        public void Assign(IBitmapProvider otherProvider)
        {
            // Without this check the provider would rebuild itself from its own composite as a
            // single layer and lose its layers.
            if (Object.ReferenceEquals(this, otherProvider))
                return;

            FromDotNetBitmapWrapper(otherProvider.GetFlattenedDotNetBitmapWrapper(), otherProvider.PixelFormat);
        }

        /// <summary>
        /// Makes an RGB PSD of the bitmap, with the bitmap as its one layer.
        /// </summary>
        public void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp, BelrorelPixelFormat pixelFormat)
        {
            // The new document is built outside the lock; only the swap below is locked. The layer
            // and the composite each get their own CloneAsDotNetBitmapWrapper result, not bmp
            // itself.
            PsdFile psdWrapper = new PsdFile(bmp.Width, bmp.Height, PsdFile.ColorModes.RGB);
            Layer layer = new Layer(psdWrapper, bmp.Width, bmp.Height);
            layer.FromDotNetBitmapWrapper(bmp.CloneAsDotNetBitmapWrapper());
            // Wired the same way Add wires new layers, so edits to this layer reach the document's
            // Changed.
            layer.Changed += psdWrapper.AnyLayer_Changed;
            psdWrapper.Layers.Add(layer);
            psdWrapper.FromDotNetBitmap(bmp.CloneAsDotNetBitmapWrapper());

            LockIfAny(this.iSyncLock);
            try
            {
                // The previous document is unhooked and disposed before TakeLoaded replaces it.
                if (iPSDWrapper != null)
                {
                    iPSDWrapper.Changed -= iPSDWrapper_Changed;
                    iPSDWrapper.Dispose();
                }
                TakeLoaded(psdWrapper);
            }
            finally
            {
                UnlockIfAny(this.iSyncLock);
            }
            // Raised after the lock is released, so Changed handlers do not run while this
            // provider holds it.
            OnChanged(new BelrorelImageChangeStateEventArgs(BelrorelImageChangeState.Assigned));
        }

        public Object Clone()
        {
            throw new Exception("To do!");
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// The provider is the sender, including for events forwarded from the document.
        /// </summary>
        protected void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
            if (this.Changed != null)
                Changed(this, ea);
        }

        /// <summary>
        /// Re-raises the document's change events with the same arguments, so subscribers of the
        /// provider see layer edits.
        /// </summary>
        void iPSDWrapper_Changed(object sender, BelrorelImageChangeStateEventArgs ea)
        {
            // Here I can redirect any editing event (such as layer added, removed, or resized?)
            OnChanged(ea);
        }
        
        /// <summary>
        /// Null before a load and after Dispose.
        /// </summary>
        internal PsdFile GetInternalPSDFileWrapper()
        {
            return iPSDWrapper;
        }
        #endregion


        #region Methods to be implemented
        /// <summary>
        /// The layers of the loaded PSD, index 0 at the bottom.
        /// </summary>
        public Int32 Count
        {
            get
            {
                // Returns 0 rather than throwing when nothing is loaded, so MoveUp and the default
                // merge simply do nothing then.
                return (iPSDWrapper == null || iPSDWrapper.Layers == null) ? 0 : iPSDWrapper.Layers.Count;
            }
        }

        public ILayer this[Int32 index]
        {
            get
            {
                // There is no null check, so indexing before a load throws.
                return iPSDWrapper.Layers[index];
            }
        }

        public DotNetBitmapWrapper MergeAsDotNetBitmapWrapper(Boolean considerLayerVisibility)
        {
            LockIfAny(this.iSyncLock);
            try
            {
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call MergeAsDotNetBitmapWrapper() from non Loaded image!");

                // The lock is still held here, and GetFlattenedDotNetBitmapWrapper takes it again.
                // This needs an ILockable that lets its holder re-enter.
                return GetFlattenedDotNetBitmapWrapper();
            }
            finally
            {
                UnlockIfAny(this.iSyncLock);
            }
        }

        public void MergeToDotNetBitmapWrapper(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset, Single fragmentW, Single fragmentH, MaskOversize mo)
        {
            LockIfAny(this.iSyncLock);
            try
            {
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call MergeToDotNetBitmapWrapper() from non Loaded image!");
            }
            finally
            {
                UnlockIfAny(this.iSyncLock);
            }
        }

        public void MergeOneLayerToDotNetBitmapWrapper(Boolean considerLayerVisibility, Int32 layerIndex, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset, Single fragmentW, Single fragmentH, MaskOversize mo)
        {
            LockIfAny(this.iSyncLock);
            try
            {
                throw new Exception("MergeOneLayerToDotNetBitmapWrapper: Not supported in PSD single layer images!");
            }
            finally
            {
                UnlockIfAny(this.iSyncLock);
            }
        }

        public void MergeToDotNetBitmapWrapper(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                               Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            // Forwards every argument unchanged to the dispatcher below.
            MergeToDotNetBitmapWrapperByEditParams(considerLayerVisibility, finalBitmap, xOriginOffset, yOriginOffset, fragmentW, fragmentH,
                                               editedLayerIndex, lep, doNotUseVirtualMode, mo);
        }

        /// <summary>
        /// Order of precedence: any photo correction wins first, then a non-normal blending mode,
        /// then default rendering. Photo corrections render the same with virtual mode on or off.
        /// </summary>
        private void MergeToDotNetBitmapWrapperByEditParams(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                                        Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            // Photo Corrections
            if (!lep.ArePhotoCorrectionsZero())

            {
                // This path does not look at layer visibility; the correction is always rendered.
                MergeToDotNetBitmapWrapperWithPhotoCorrections(considerLayerVisibility, finalBitmap, xOriginOffset, yOriginOffset, fragmentW, fragmentH,
                                                     editedLayerIndex, lep, doNotUseVirtualMode, mo);

                return;
            }


            // Blending
            if (lep.BlendingMode && !lep.AreBlendingParamsZero())
            {
                // Both the BlendingMode flag and non-zero blending parameters are needed. A flag
                // with zero parameters falls through to default rendering.
                MergeToDotNetBitmapWrapperWithBlending(considerLayerVisibility, finalBitmap, xOriginOffset, yOriginOffset, fragmentW, fragmentH,
                                                editedLayerIndex, lep, doNotUseVirtualMode, mo);
                return;
            }


            // RENDER DEFAULT BITMAP!!

            MergeToDotNetBitmapWrapperDefault(considerLayerVisibility, finalBitmap, xOriginOffset, yOriginOffset, fragmentW, fragmentH, editedLayerIndex,
                                              lep, doNotUseVirtualMode, mo);
        }

        private void MergeToDotNetBitmapWrapperWithGeometryParams(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                                                  Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            GetFlattenedDotNetBitmapWrapper();
        }

        private void MergeToDotNetBitmapWrapperWithPhotoCorrections(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                                                    Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            MergeEdited(finalBitmap, xOriginOffset, yOriginOffset, fragmentW, fragmentH, editedLayerIndex, lep);
        }

        private void MergeToDotNetBitmapWrapperWithBlending(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                                            Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            // With visibility counted, a hidden edited layer leaves finalBitmap untouched.
            if (considerLayerVisibility && editedLayerIndex > -1 && !this[editedLayerIndex].Visible)
                return;
            MergeEdited(finalBitmap, xOriginOffset, yOriginOffset, fragmentW, fragmentH, editedLayerIndex, lep);
        }

        // The composite with the edited layer replaced by its edited copy, drawn into finalBitmap.
        private void MergeEdited(DotNetBitmapWrapper finalBitmap, Single x, Single y, Single w, Single h, Int32 editedLayerIndex, LayerEditParams lep)
        {
            // Builds the edited layer and asks the document to merge with that layer replaced at
            // the new opacity. The requested fragment is then copied in at truncated integer
            // coordinates.
            Byte opacity;
            DotNetBitmapWrapper edited = EditedLayer(editedLayerIndex, lep, out opacity);
            iPSDWrapper.MergeLayers(editedLayerIndex, edited, opacity).CopyTo(finalBitmap, (int)x, (int)y, (int)w, (int)h);
        }

        // A copy of the layer's pixels with the photo corrections and the blending (edges faded over
        // the radius, the fade starting the oversize further out) applied, and its new opacity.
        private DotNetBitmapWrapper EditedLayer(Int32 index, LayerEditParams lep, out Byte opacity)
        {
            Layer layer = iPSDWrapper.Layers[index];
            // The layer's opacity is scaled by LayerOpacity as a percentage clamped to 0..100:
            // opacity 200 with 50 gives 100, and with 150 (clamped to 100) stays 200.
            opacity = (Byte)(layer.Opacity * Math.Max(0, Math.Min(100, lep.LayerOpacity)) / 100);
            // Taken in 32bpp ARGB, the size of the layer rectangle, so each pixel is 4 bytes with
            // alpha at offset 3, as the mask loops below expect.
            DotNetBitmapWrapper bmp = layer.GetDirectDotNetBitmapWrapperReference().CloneAsDotNetBitmapWrapper(
                new Rectangle(0, 0, layer.Rect.Width, layer.Rect.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Corrections run single-threaded at normal priority before any edge fading.
            if (!lep.ArePhotoCorrectionsZero())
                new PelsaNex.ImageProcessor.Transforms.DotNetBitmapPhotoCorrection(null).Correct(bmp, lep.YellowCorrection, lep.MagentaCorrection,
                    lep.CyanCorrection, lep.DensityCorrection, lep.GammaCorrection, lep.ContrastCorrection, lep.SaturationCorrection, lep.HistoBlackPos,
                    lep.HistoGrayPos, lep.HistoWhitePos, lep.HistoTable, PelsaNex.ImageProcessor.Transforms.MultithreadedExecution.SingleThread, System.Threading.ThreadPriority.Normal);
            // pad = r + o gives the border the blurs need: r = 3, o = 2 on a 100x50 layer makes
            // pad 5 and a 110x60 mask.
            Int32 r = lep.LayerBlendingRadius, o = lep.LayerBlendingMaskOversize, w = bmp.Width, h = bmp.Height, pad = r + o;
            // With no radius, the oversize alone has no effect, and an empty bitmap has no edges;
            // the corrected pixels come back unfaded.
            if (r <= 0 || w == 0 || h == 0)
                return bmp;
            // The alpha channel on a transparent border of pad pixels: grown by the oversize, then blurred.
            Int32 pw = w + 2 * pad, ph = h + 2 * pad;
            // The mask starts at zero, so the padding acts as transparency surrounding the layer.
            Single[] mask = new Single[pw * ph];
            using (bmp.LockBits(ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                unsafe
                {
                    // Copies each pixel's alpha into the centre of the padded mask.
                    for (Int32 j = 0; j < h; j++)
                        for (Int32 i = 0; i < w; i++)
                            mask[(j + pad) * pw + i + pad] = bmp.LockedBitsPtr[j * bmp.LockedStride + i * 4 + 3];
                    if (o > 0)
                    {
                        // Blur by o, then threshold, grows the opaque area by o pixels in each
                        // direction: a lone 255 pixel averages 255/25 = 10.2 for o = 2, and the
                        // whole 5x5 block becomes 255.
                        BoxBlur(mask, pw, ph, o);
                        for (Int32 k = 0; k < mask.Length; k++) mask[k] = mask[k] > 0.5f ? 255 : 0;
                    }
                    // The second blur turns the hard mask edge into a ramp r pixels wide on each
                    // side.
                    BoxBlur(mask, pw, ph, r);
                    for (Int32 j = 0; j < h; j++)
                        for (Int32 i = 0; i < w; i++)
                        {
                            // Multiplies the original alpha by mask/255 (capped at 255) and
                            // truncates: alpha 255 where the mask is 127.5 becomes 127. Pixels
                            // deep inside keep their alpha.
                            Byte* a = bmp.LockedBitsPtr + j * bmp.LockedStride + i * 4 + 3;
                            *a = (Byte)(*a * Math.Min(255, mask[(j + pad) * pw + i + pad]) / 255);
                        }
                }
            }
            return bmp;
        }

        // Box blur of radius r over the rows, then the columns.
        private static void BoxBlur(Single[] v, Int32 w, Int32 h, Int32 r)
        {
            for (Int32 pass = 0; pass < 2; pass++)
            {
                Int32 n = pass == 0 ? w : h, lines = pass == 0 ? h : w, step = pass == 0 ? 1 : w, lineStep = pass == 0 ? w : 1;
                // Each line is copied out first, so values written back do not feed later sums on
                // the same line.
                Single[] line = new Single[n];
                for (Int32 l = 0; l < lines; l++)
                {
                    Single sum = 0;
                    for (Int32 k = 0; k < n; k++) line[k] = v[l * lineStep + k * step];
                    // Starting at -r loads the first r samples into the sum before the first
                    // output at k = 0.
                    for (Int32 k = -r; k < n; k++)
                    {
                        if (k + r < n) sum += line[k + r];
                        // Drops the sample that has just left the window on the left.
                        if (k - r - 1 >= 0) sum -= line[k - r - 1];
                        if (k >= 0) v[l * lineStep + k * step] = sum / (2 * r + 1);
                    }
                }
            }
        }

        private void MergeToDotNetBitmapWrapperDefault(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                                       Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            // With visibility counted, the document is drawn only if at least one layer is
            // visible. The draw itself is the stored composite, not a per-layer merge.
            if (considerLayerVisibility)
            {
                Boolean doRender = false;
                Int32 i = -1;

                for (i = 0; i < this.Count; i++)
                {
                    if (this[i].Visible)
                    {
                        doRender = true;
                        break;
                    }
                }

                if (!doRender)
                    return;
            }
            

            // Render the flattened PSD bitmap directly onto the finalBitmap wrapper.
            iPSDWrapper.GetFlattenedBitmap(ref finalBitmap, xOriginOffset, yOriginOffset, this.iPSDWrapper.Width, this.iPSDWrapper.Height);
        }

        #region Methods to place a hypothetical layer while virtual render or edit
        /// <summary>
        /// A simple method to calculate a screen window in virtual mode, based upon a given layer window specification.
        /// </summary>
        /// <param name="layerRect"></param>
        /// <param name="psdBitmapWindow"></param>
        /// <param name="virtualMode"></param>
        /// <returns></returns>
        private Rectangle  CalcScreenWindow(RectangleF layerRect, RectangleF psdBitmapWindow, Int32 screenBitmapWidth, Int32 screenBitmapHeight, Single aspectX, Single aspectY)
        {
            return Rectangle.Empty;
        }

        private Rectangle CalcLayerWindow(RectangleF layerRect, RectangleF psdBitmapWindow, Single virtualMode)
        {
            return Rectangle.Empty;
        }
        #endregion

        /// <summary>
        /// Bakes the same edited copy that MergeEdited previews into the stored layer, including
        /// the new opacity. It then raises Assigned through the document.
        /// </summary>
        public void AcceptEditChanges(Int32 layerIndex, LayerEditParams lep)
        {
            Byte opacity;
            Layer layer = iPSDWrapper.Layers[layerIndex];
            layer.FromDotNetBitmapWrapper(EditedLayer(layerIndex, lep, out opacity));
            layer.Opacity = opacity;
            iPSDWrapper.LayersChanged(BelrorelImageChangeState.Assigned);
        }

        #endregion


        #region Methods to deal with an array of layers, also done by PSDBitmapProvider,
        //         which can have more layers than 1 (as it internally holds the PSD File).

        public void RemoveAt(Int32 index)
        {
            // The reference is taken before removal so the layer can still be unhooked and
            // disposed afterwards.
            Layer layer = iPSDWrapper.Layers[index];
            iPSDWrapper.Layers.RemoveAt(index);
            layer.Changed -= iPSDWrapper.AnyLayer_Changed;
            layer.Dispose();
            iPSDWrapper.LayersChanged(BelrorelImageChangeState.LayerDeleted);
        }

        /// <summary>
        /// Swaps the layer with the one above it; the top layer stays.
        /// </summary>
        public void MoveUp(Int32 index)
        {
            // Only swaps when a layer exists above; for the top layer (Count - 1) this is a no-op.
            if (index + 1 < Count)
                SwapLayers(index, index + 1);
        }

        public void MoveDown(Int32 index)
        {
            // Index 0, the bottom layer, and negative indexes are left alone.
            if (index > 0)
                SwapLayers(index, index - 1);
        }

        private void SwapLayers(Int32 a, Int32 b)
        {
            Layer layer = iPSDWrapper.Layers[a];
            iPSDWrapper.Layers[a] = iPSDWrapper.Layers[b];
            iPSDWrapper.Layers[b] = layer;
            // A single LayerMoved is raised after both slots are written.
            iPSDWrapper.LayersChanged(BelrorelImageChangeState.LayerMoved);
        }

        public void Add(DotNetBitmapWrapper layerBitmap, String layerName, Point insertPoint)
        {
            // Inserting at Count puts the new layer on top.
            Add(layerBitmap, layerName, Count, insertPoint);
        }

        /// <summary>
        /// Inserts the bitmap as a new layer at insertAt, its top-left corner at insertPoint.
        /// </summary>
        public void Add(DotNetBitmapWrapper layerBitmap, String layerName, Int32 insertAt, Point insertPoint)
        {
            // The layer takes the bitmap's size, is placed with its top-left corner at
            // insertPoint, and receives the bitmap's pixels.
            Layer layer = new Layer(iPSDWrapper, layerBitmap.Width, layerBitmap.Height) { Name = layerName };
            layer.SetNewRect(insertPoint.X, insertPoint.Y, layerBitmap.Width, layerBitmap.Height);
            layer.FromDotNetBitmapWrapper(layerBitmap);
            layer.Changed += iPSDWrapper.AnyLayer_Changed;
            iPSDWrapper.Layers.Insert(insertAt, layer);
            iPSDWrapper.LayersChanged(BelrorelImageChangeState.LayerAdded);
        }

        private string Global_GetInsufficientMemoryForBitmapCreate_ErrorMessage(int width, int height)
        {
            // Gives, for example, "...allocate a 640 x 480 pixels bitmap." followed by a line
            // break, to which the two helpers below append their own sentence.
            return "There seems to be not enough memory to allocate a " + width.ToString() +
                   " x " + height.ToString() + " pixels bitmap.\r\n";
        }

        private string Get_InsufficientMemoryForBitmapOperation_ErrorMessage(int width, int height)
        {
            return  Global_GetInsufficientMemoryForBitmapCreate_ErrorMessage(width, height) +
                    "This operation cannot be completed.";
        }

        private string Get_InsufficientMemoryForBitmapClippingOperation_ErrorMessage(int width, int height)
        {
            return Global_GetInsufficientMemoryForBitmapCreate_ErrorMessage(width, height) +
                   "Bitmap pixel clipping cannot be performed.";
        }

        #endregion
    }
}
