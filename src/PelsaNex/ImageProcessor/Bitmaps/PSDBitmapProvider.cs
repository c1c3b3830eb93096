using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PelsaNex.Utils.Threading;
using PelsaNex.Utils;
using PelsaNex.ShortCuts;
using PelsaNex.ImageProcessor.Transforms;
using PelsaNex.ResourceManager;
using DWORD = System.UInt32;
using PelsaNex.ImageProcessor.PhotoshopFile;

namespace PelsaNex.ImageProcessor.Bitmaps
{
    // When this provider sees that a PSD bitmap is a standard 1..8 pages PSD (no groups), it will return a BelrorelPSDImage class
    // instead of a PSDBitmapProvider instance. But if the PSD file has groups, then a PSDBitmapProvider instance is to be returned
    internal partial class PSDBitmapProvider : ISyncLock, IBitmapProvider, ILayers, ICloneable
    {
        /// <summary>
        /// Set only by LoadAsThumbnailFromFile. Together with iLoadedAsThumbnail, it routes the
        /// flattening calls to thumbnail behaviour and blocks saving.
        /// </summary>
        private DotNetBitmapWrapper iThumbnailBitmap = null;        // This is only used when we are simulating virtual loading.
        
        #region Private fields and properties 
        private BelrorelImage               fParentBelrorelImage = null;
        private String                 fProviderName = Constants.NoBitmapLoaded;
        private Boolean                fIsLoaded = false;
        private BelrorelPixelFormat         fPixelFormat = BelrorelPixelFormat.BelrorelStandardInternalPixelFormat;
        private int                    fOriginalWidth = -1;
        private int                    fOriginalHeight = -1;
        private ILockable              iSyncLock = null;
        private Boolean                iDisposed = false;
        private PsdFile                iPSDWrapper   = null;
        private PhotoshopFileTransformsProvider  iPhotoshopFileTransforms = null;
        private readonly String        iModuleName = typeof(PSDBitmapProvider).Namespace;
        private Boolean                iLoadedAsThumbnail = false;
        private ModuleData             iThisModule = null;
        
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
            // Reads from the loaded PSD's base layer, so this throws if no file has been loaded.
            // After loading, it is the same value as OriginalWidth, because loading checks that
            // the two sizes agree.
            get
            {
                return this.iPSDWrapper.BaseLayer.Rect.Width;
            }
        }
        public Int32 Height
        {
            get
            {
                return this.iPSDWrapper.BaseLayer.Rect.Height;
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
        /// With no parent, this gets a private lock. Otherwise it shares the parent's lock object,
        /// so both serialize on the same lock.
        /// </summary>
        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
            if (parentSyncLock == null)
            {
                iSyncLock = new SyncLocker();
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
            iSyncLock = new SyncLocker();
            iPhotoshopFileTransforms = new PhotoshopFileTransformsProvider(this);
        }


        public void Dispose()
        {
            Dispose(true);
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
            // Repeated Dispose calls are no-ops.
            if (this.iDisposed)
                return;

            if (disposing)
            {
                // Resources are released under the shared lock so that a load or save cannot be
                // running at the same time.
                If_Lock(this.iSyncLock);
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
                        // Unsubscribes before disposing, so the disposed wrapper keeps no
                        // reference back to this provider.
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
                    If_Unlock(this.iSyncLock);
                }
            }

            this.iDisposed = true;
        }

        #endregion

        #region IBitmapProvider
        /// <summary>
        /// Adds to a dictionary, so calling this twice with the same dictionary throws on the
        /// duplicate ".psd" key.
        /// </summary>
        public void FillOpenableFormats(Dictionary<String, String> openableFormats)
        {
            openableFormats.Add(".psd", "Adobe Photoshop");

        }
        public void FillSavableFormats(Dictionary<String, SaveFormatProperties> savableFormats)
        {
            savableFormats.Add(".psd", new SaveFormatProperties(
                "Adobe Photoshop File (.psd)",
                new String[1] { ".psd" },
                false,
                2,
                1.0f / 4.0f,
                true, false, false, false));

        }

        /// <summary>
        /// Always raises Changed with an empty state list. Cleared is raised only when a bitmap had
        /// been loaded, judged by the provider name.
        /// </summary>
        public void Clear()
        {
            OnChanged(new BelrorelImageChangeStateEventArgs());

            if ((Cleared != null) && !Constants.NoBitmapLoaded.Equals(this.ProviderName))
                Cleared(this, EventArgs.Empty);
        }

        public ILoadStatus LoadFromFile(String fullFilePath, CommonDelegates.ProgressValueCallback progressCallback)
        {
            throw new Exception("To do!");
        }

        /// <summary>
        /// The FileStream is opened only to check that the file exists and is larger than 4 bytes.
        /// PsdFile then reads the file by its path on its own.
        /// </summary>
        public ILoadStatus LoadFromFile(String fullFilePath, Graphics gr, Int32 previewWidth, Int32 previewHeight, CommonDelegates.ProgressValueCallback progressCallback)
        {
            FileStream  bitmapFile = null;
            PsdFile     psdWrapper = null;

            try
            {
                If_Lock(this.iSyncLock);
                try
                {
                    bitmapFile = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read);
                    if (bitmapFile.Length <= 4)
                        throw new Exception("Image file is too small!");

                    psdWrapper = new PsdFile( fullFilePath );

                    // If the PSD file has groups (more than 8 logical images or [logical or not] layers) a proper PSDBitmapProvider instance should
                    // be loaded upon call to BelrorelImage.LoadFromFile(), not this!!! So here I won't take care about validating the number
                    // of layers and its levels.

                    // Now, really VALIDATE the PSD file.

                    // The PSD is now loaded into memory! Now I need to Validate it...
                    if (psdWrapper.Width != psdWrapper.BaseLayer.Rect.Width)
                        throw new Exception("The PSD file is corrupt!");

                    if (psdWrapper.Height != psdWrapper.BaseLayer.Rect.Height)
                        throw new Exception("The PSD file is corrupt!");

                    // State changes only after validation passes, so a rejected file leaves the
                    // provider as it was.
                    this.fProviderName = iModuleName;
                    this.fOriginalHeight = psdWrapper.BaseLayer.Rect.Height;
                    this.fOriginalWidth = psdWrapper.BaseLayer.Rect.Width;
                    this.fIsLoaded = true;
                    this.iLoadedAsThumbnail = false;

                    // The provider takes ownership of the wrapper here. Dispose later unsubscribes
                    // from it and disposes it.
                    iPSDWrapper = psdWrapper;
                    iPSDWrapper.Linker = this;
                    iPSDWrapper.Changed += iPSDWrapper_Changed;
                    // The parent link is cleared on every load.
                    fParentBelrorelImage = null;
                    LoadResolutionInfo();


                    return new BelrorelLoadingStatus(new IBelrorelImageFormat[] { psdWrapper });
                }
                finally
                {
                    If_Unlock(this.iSyncLock);
                }
            }
            catch (Exception exc)
            {
                // Disposes the half-loaded wrapper so that a failed load does not leak it. Note
                // that throw exc resets the exception's stack trace.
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
                if (bitmapFile != null)
                    bitmapFile.Close();
            }
        }

        [Obsolete("Method not supported for access from the file system.")]
        public ILoadStatus LoadFromStream(Stream stream, CommonDelegates.ProgressValueCallback progressCallback)
        {
            throw new Exception("Not supported.");
        }

        public void LoadAsThummbnailFromStream(Stream stream, Int32 maxWidth, Int32 maxHeight)
        {
            throw new Exception("To do!");
        }

        /// <summary>
        /// Loads and validates the full PSD, but keeps only a blank maxWidth by maxHeight bitmap as
        /// the thumbnail. Its bits stay locked and its Scan0 is wrapped directly. The loaded
        /// psdWrapper is never stored in iPSDWrapper.
        /// </summary>
        public void LoadAsThumbnailFromFile(String fullFilePath, Int32 maxWidth, Int32 maxHeight)
        {
            FileStream bitmapFile = null;
            PsdFile psdWrapper = null;

            try
            {
                If_Lock(this.iSyncLock);
                try
                {
                    bitmapFile = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read);
                    if (bitmapFile.Length <= 4)
                        throw new Exception("Image file is too small!");

                    psdWrapper = new PsdFile(fullFilePath);

                    // If the PSD file has groups (more than 8 logical images or [logical or not] layers) a proper PSDBitmapProvider instance should
                    // be loaded upon call to BelrorelImage.LoadFromFile(), not this!!! So here I won't take care about validating the number
                    // of layers and its levels.

                    // Now, really VALIDATE the PSD file.

                    // The PSD is now loaded into memory! Now I need to Validate it...
                    if (psdWrapper.Width != psdWrapper.BaseLayer.Rect.Width)
                        throw new Exception("The PSD file is corrupt!");

                    if (psdWrapper.Height != psdWrapper.BaseLayer.Rect.Height)
                        throw new Exception("The PSD file is corrupt!");

                    this.fProviderName = iModuleName;
                    this.fOriginalHeight = psdWrapper.BaseLayer.Rect.Height;
                    this.fOriginalWidth = psdWrapper.BaseLayer.Rect.Width;
                    this.fIsLoaded = true;
                    // This flag, together with iThumbnailBitmap, makes the save methods refuse to
                    // save and makes GetFlattenedDotNetBitmapWrapper return the thumbnail.
                    this.iLoadedAsThumbnail = true;

                    PixelFormat pixelFrmt = WinAPI.BelrorelPixelFormat2PixelFormat(fPixelFormat);
                    Bitmap bmp = new Bitmap(maxWidth, maxHeight, pixelFrmt);
                    BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, pixelFrmt);

                    iThumbnailBitmap = new DotNetBitmapWrapper(false, maxWidth, maxHeight, pixelFrmt,
                        KnownDPI.ImageNativeResolution.ImageResolution, KnownDPI.ImageNativeResolution.ImageResolution, bmpData.Scan0, WinAPI.BytesPerLine(maxWidth, pixelFrmt));

                    fParentBelrorelImage = null;
                    LoadResolutionInfo();
                }
                finally
                {
                    If_Unlock(this.iSyncLock);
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

        /// <summary>
        /// The output is PNG when the save format lists a ".png" extension, compared
        /// case-insensitively; otherwise the wrapper gets PNG set to false. The JPEG quality has
        /// already been clamped to 0..100 by FormatProperties.
        /// </summary>
        public void SaveToFile(String fullFilePath, SaveFormat saveFormat, Boolean autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
            If_Lock(this.iSyncLock);
            try
            {
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call SaveToFile() from a non Loaded provider!");

                else if (iThumbnailBitmap != null && iLoadedAsThumbnail)
                    throw new Exception("Cannot Save PSD if it was loaded as a thumbnail. Please report this error to the developers.");

                int jpgQuality = saveFormat.ImageFormatSettings.JPGSaveQuality;
                iPSDWrapper.SaveToFile( fullFilePath, autoDispose, saveFormat.Extensions.Contains(".png", StringComparer.CurrentCultureIgnoreCase), jpgQuality);
            }
            finally
            {
                // With autoDispose, the provider is marked not loaded even if the save threw, so
                // it cannot be saved again.
                if (autoDispose)
                    fIsLoaded = false;

                If_Unlock(this.iSyncLock);
            }
        }

        public void SaveToStream(Stream stream, SaveFormat saveFormat, Boolean autoDispose, CommonDelegates.ProgressValueCallback progressCallback)
        {
            If_Lock(this.iSyncLock);
            try
            {
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call SaveToStream() from a non Loaded provider!");

                else if (iThumbnailBitmap != null && iLoadedAsThumbnail)
                    throw new Exception("Cannot Save PSD if it was loaded as a thumbnail. Please report this error to the developers.");


                int jpgQuality = saveFormat.ImageFormatSettings.JPGSaveQuality;
                iPSDWrapper.SaveToStream(stream, autoDispose, saveFormat.Extensions.Contains(".png", StringComparer.CurrentCultureIgnoreCase), jpgQuality);
            }
            finally
            {
                if (autoDispose)
                    fIsLoaded = false;

                If_Unlock(this.iSyncLock);
            }
            
        }

        /// <summary>
        /// The thumbnail is returned without taking the lock or checking the loaded flag. A full
        /// image is flattened at its full PSD size, starting at 0,0.
        /// </summary>
        public DotNetBitmapWrapper GetFlattenedDotNetBitmapWrapper()
        {
            if (iThumbnailBitmap != null && iLoadedAsThumbnail)
                return iThumbnailBitmap;

            If_Lock(this.iSyncLock);
            try
            {
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call GetFlattenedDotNetBitmapWrapper() from a non Loaded provider!");

                DotNetBitmapWrapper   finalBitmap = null;

                iPSDWrapper.GetFlattenedBitmap(ref finalBitmap, 0, 0, this.iPSDWrapper.Width, this.iPSDWrapper.Height);

                return finalBitmap;
            }
            finally
            {
                If_Unlock(this.iSyncLock);
            }

        }

        /// <summary>
        /// This runs without the lock. In thumbnail mode only the thumbnail's size is passed, and
        /// iPSDWrapper is still dereferenced.
        /// </summary>
        public void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, Single xOrigin, Single yOrigin, Single fragmentW, Single fragmentH)
        {
            if (iThumbnailBitmap != null && iLoadedAsThumbnail)
                iPSDWrapper.GetFlattenedBitmap(ref finalBitmap, xOrigin, yOrigin, iThumbnailBitmap.Width, iThumbnailBitmap.Height);

            else
                iPSDWrapper.GetFlattenedBitmap(ref finalBitmap, xOrigin, yOrigin, this.iPSDWrapper.Width, this.iPSDWrapper.Height);
        }

        public void Assign(IBitmapProvider otherProvider)
        {
            throw new Exception("");
        }

        public void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp, BelrorelPixelFormat pixelFormat)
        {
            throw new Exception("To do!");
        }

        public Object Clone()
        {
            throw new Exception("To do!");
        }
        #endregion

        #region Internal methods
        protected void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
            if (this.Changed != null)
                Changed(this, ea);
        }

        void iPSDWrapper_Changed(object sender, BelrorelImageChangeStateEventArgs ea)
        {
            // Here I can redirect any editing event (such as layer added, removed, or resized?)
            OnChanged(ea);
        }
        
        internal PsdFile GetInternalPSDFileWrapper()
        {
            return iPSDWrapper;
        }
        #endregion


        #region Methods to be implemented
        /// <summary>
        /// Always reports zero layers. As a result, the visibility check in
        /// MergeToDotNetBitmapWrapperDefault finds nothing visible.
        /// </summary>
        public Int32 Count
        {
            get
            {
                return 0;
            }
        }

        public ILayer this[Int32 index]
        {
            get
            {
                return null;
            }
        }

        public DotNetBitmapWrapper MergeAsDotNetBitmapWrapper(Boolean considerLayerVisibility)
        {
            If_Lock(this.iSyncLock);
            try
            {
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call MergeAsDotNetBitmapWrapper() from non Loaded image!");

                return null;
            }
            finally
            {
                If_Unlock(this.iSyncLock);
            }
        }

        public void MergeToDotNetBitmapWrapper(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset, Single fragmentW, Single fragmentH, MaskOversize mo)
        {
            If_Lock(this.iSyncLock);
            try
            {
                if (!this.fIsLoaded)
                    throw new Exception("Cannot call MergeToDotNetBitmapWrapper() from non Loaded image!");
            }
            finally
            {
                If_Unlock(this.iSyncLock);
            }
        }

        public void MergeOneLayerToDotNetBitmapWrapper(Boolean considerLayerVisibility, Int32 layerIndex, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset, Single fragmentW, Single fragmentH, MaskOversize mo)
        {
            If_Lock(this.iSyncLock);
            try
            {
                throw new Exception("MergeOneLayerToDotNetBitmapWrapper: Not supported in PSD single layer images!");
            }
            finally
            {
                If_Unlock(this.iSyncLock);
            }
        }

        public void MergeToDotNetBitmapWrapper(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                               Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            MergeToDotNetBitmapWrapperPrivate2(considerLayerVisibility, finalBitmap, xOriginOffset, yOriginOffset, fragmentW, fragmentH,
                                               editedLayerIndex, lep, doNotUseVirtualMode, mo);
        }

        /// <summary>
        /// Order of precedence: any photo correction wins first, then a non-normal blending mode,
        /// then default rendering. Photo corrections with virtual mode on render nothing at all.
        /// </summary>
        private void MergeToDotNetBitmapWrapperPrivate2(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                                        Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            // Photo Corrections
            if (lep.Brightness.Enabled || lep.Contrast.Enabled ||
                lep.Saturation.Enabled || lep.Levels.Enabled || lep.ColorBalance.Enabled ||
                lep.Hsl.Enabled || lep.ChannelMixer.Enabled || lep.Sepia.Enabled ||
                lep.Negative.Enabled || lep.FindEdges.Enabled || lep.Contour.Enabled ||
                lep.Emboss.Enabled || lep.Gamma.Enabled)

            {
                if (doNotUseVirtualMode)
                    MergeToDotNetBitmapWrapperWithPhotoCorrections(considerLayerVisibility, finalBitmap, xOriginOffset, yOriginOffset, fragmentW, fragmentH,
                                                         editedLayerIndex, lep, doNotUseVirtualMode, mo);

                return;
            }


            // Blending
            if (lep.BlendingMode.Enabled && lep.BlendingMode.Data != BlendModeEnum.bmNormal)
            {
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
            throw new Exception("To do!");
        }

        private void MergeToDotNetBitmapWrapperWithBlending(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                                            Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            // A hidden edited layer is skipped when visibility is taken into account.
            if (considerLayerVisibility && editedLayerIndex > -1 && !lep.Visible.Data)
                return;
        }

        private void MergeToDotNetBitmapWrapperDefault(Boolean considerLayerVisibility, DotNetBitmapWrapper finalBitmap, Single xOriginOffset, Single yOriginOffset,
                                                       Single fragmentW, Single fragmentH, Int32 editedLayerIndex, LayerEditParams lep, Boolean doNotUseVirtualMode, MaskOversize mo)
        {
            // When visibility counts, rendering needs at least one visible layer. Because Count is
            // 0, nothing is drawn in that case.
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

        public void AcceptEditChanges(Int32 layerIndex, LayerEditParams lep)
        {
            throw new Exception("To do!");
        }

        #endregion


        #region Methods to deal with an array of layers, also done by PSDBitmapProvider,
        //         which can have more layers than 1 (as it internally holds the PSD File).

        public void RemoveAt(Int32 index)
        {
            throw new Exception("RemoveAt: Not supported in PSD single layer images!");
        }

        public void MoveUp(Int32 index)
        {
            throw new Exception("MoveUp: Not supported in PSD single layer images!");
        }

        public void MoveDown(Int32 index)
        {
            throw new Exception("MoveDown: Not supported in PSD single layer images!");
        }

        public void Add(DotNetBitmapWrapper layerBitmap, String layerName, Point insertPoint)
        {
            throw new Exception("Add: Not supported in PSD single layer images!");
        }

        public void Add(DotNetBitmapWrapper layerBitmap, String layerName, Int32 insertAt, Point insertPoint)
        {
            throw new Exception("Add: Not supported in PSD single layer images!");
        }

        /// <summary>
        /// Builds the shared first line of the out-of-memory messages, e.g. "...allocate a 4000 x
        /// 3000 pixels bitmap." followed by CRLF.
        /// </summary>
        private string Global_GetInsufficientMemoryForBitmapCreate_ErrorMessage(int width, int height)
        {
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
