/*
 * Declares the vocabulary shared by the image back ends: pixel formats, change kinds, the provider
 * and layer contracts, and save-format descriptions. The concrete classes here are thin.
 * BelrorelLoadingStatus merges the load statuses of several formats into one answer. SaveFormat
 * and SaveFormatProperties describe where and how to save. BelrorelLayerCollection, BelrorelLayer
 * and BelrorelName wrap ILayers and ILayer for the layer panels, creating a fresh wrapper on every
 * access while every read and write reaches the same underlying layer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PelsaNex.Utils;
using PelsaNex.Utils.Threading;
using PelsaNex.Utils.CommonDelegates;
using PelsaNex.ImageProcessor.Transforms;

namespace PelsaNex.ImageProcessor
{
    /// <summary>
    /// Pixel formats of the library's images.
    /// </summary>
    public enum BelrorelPixelFormat
    {
        Undefined = 0,
        /// <summary>
        /// Unknown is an alias of Undefined; both are 0, so Format8bppIndexed takes 1 and the
        /// following members count on from there.
        /// </summary>
        Unknown = Undefined,
        Format8bppIndexed,
        Format24bppRgb,
        /// <summary>
        /// BelrorelStandardInternalPixelFormat below shares this value (3), so the two cannot be
        /// told apart when compared or switched on.
        /// </summary>
        Format32bppArgb,
        Format32bppPArgb,
        /// <summary>
        /// The format layers are kept in.
        /// </summary>
        BelrorelStandardInternalPixelFormat = Format32bppArgb,
    }

    /// <summary>
    /// Texts the library compares against.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// nameof makes the text equal to the constant's own name, so renaming the constant changes
        /// the value that gets compared.
        /// </summary>
        public const string NoBitmapLoaded = nameof(NoBitmapLoaded);
    }
}

namespace PelsaNex.ImageProcessor.Bitmaps
{
    /// <summary>
    /// What changed in an image.
    /// </summary>
    public enum BelrorelImageChangeState
    {
        Assigned,
        Cleared,
        Created,
        LayerAdded,
        LayerDeleted,
        LayerMoved,
        LayerVisibilityChanged,
    }

    /// <summary>
    /// Carries a BelrorelImageChangeStateEventArgs telling which of the change kinds above
    /// happened.
    /// </summary>
    public delegate void BelrorelImageChangeStateEventHandler(object sender, BelrorelImageChangeStateEventArgs e);

    /// <summary>
    /// How far a blending mask reaches past its layer.
    /// </summary>
    public enum MaskOversize
    {
        /// <summary>
        /// The only member, so every mask here stays within its layer.
        /// </summary>
        None,
    }

    /// <summary>
    /// Blend modes of a layer.
    /// </summary>
    public enum BlendModeEnum
    {
        /// <summary>
        /// The only blend mode, so every layer blends normally.
        /// </summary>
        bmNormal,
    }

    /// <summary>
    /// One storage back end of a BelrorelImage (.NET bitmap, PSD file, ...).
    /// </summary>
    public interface IBitmapProvider : ISyncLock, IDisposable
    {
        /// <summary>
        /// The caller supplies the dictionary, so the formats of several providers can gather in
        /// one.
        /// </summary>
        void FillOpenableFormats(Dictionary<string, string> openableFormats);
        void FillSavableFormats(Dictionary<string, SaveFormatProperties> savableFormats);
        void Clear();
        /// <summary>
        /// Returns an ILoadStatus rather than throwing for unsupported content, so callers can warn
        /// about what was skipped and still use the image.
        /// </summary>
        ILoadStatus LoadFromFile(string fullFilePath, ProgressValueCallback progressCallback);
        ILoadStatus LoadFromFile(string fullFilePath, Graphics gr, int previewWidth, int previewHeight, ProgressValueCallback progressCallback);
        ILoadStatus LoadFromStream(Stream stream, ProgressValueCallback progressCallback);
        void LoadAsThumbnailFromFile(string fullFilePath, int maxWidth, int maxHeight);
        void LoadAsThumbnailFromStream(Stream stream, int maxWidth, int maxHeight);
        void SaveToFile(string fullFilePath, SaveFormat saveFormat, bool autoDispose, ProgressValueCallback progressCallback);
        void SaveToStream(Stream stream, SaveFormat saveFormat, bool autoDispose, ProgressValueCallback progressCallback);
        DotNetBitmapWrapper GetFlattenedDotNetBitmapWrapper();
        void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH);
        void Assign(IBitmapProvider otherProvider);
        void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp, BelrorelPixelFormat pixelFormat);
        /// <summary>
        /// The image that owns this provider; a provider can be set up first and attached
        /// afterwards.
        /// </summary>
        BelrorelImage ParentBelrorelImage { get; set; }
        string ProviderName { get; set; }
        bool IsLoaded { get; set; }
        int Width { get; }
        int Height { get; }
        BelrorelPixelFormat PixelFormat { get; }
        int OriginalWidth { get; }
        int OriginalHeight { get; }
        /// <summary>
        /// Each provider owns its own ITransformsProvider, whose transforms act on this same
        /// provider.
        /// </summary>
        ITransformsProvider Transforms { get; }
        BelrorelImageResolutionInfo ResolutionInfo { get; }
        event EventHandler Cleared;
        /// <summary>
        /// Raised with a BelrorelImageChangeState such as LayerAdded or LayerVisibilityChanged.
        /// </summary>
        event BelrorelImageChangeStateEventHandler Changed;
    }

    /// <summary>
    /// The layers of an image, index 0 at the bottom.
    /// </summary>
    public interface ILayers
    {
        int Count { get; }
        ILayer this[int index] { get; }
        /// <summary>
        /// With considerLayerVisibility false, hidden layers are merged too.
        /// </summary>
        DotNetBitmapWrapper MergeAsDotNetBitmapWrapper(bool considerLayerVisibility);
        void MergeToDotNetBitmapWrapper(bool considerLayerVisibility, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, MaskOversize mo);
        void MergeToDotNetBitmapWrapper(bool considerLayerVisibility, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, int editedLayerIndex, LayerEditParams lep, bool doNotUseVirtualMode, MaskOversize mo);
        void MergeOneLayerToDotNetBitmapWrapper(bool considerLayerVisibility, int layerIndex, DotNetBitmapWrapper finalBitmap, float xOriginOffset, float yOriginOffset, float fragmentW, float fragmentH, MaskOversize mo);
        void AcceptEditChanges(int layerIndex, LayerEditParams lep);
        void RemoveAt(int index);
        /// <summary>
        /// Index 0 is the bottom layer, so moving up means a higher index.
        /// </summary>
        void MoveUp(int index);
        void MoveDown(int index);
        void Add(DotNetBitmapWrapper layerBitmap, string layerName, Point insertPoint);
        void Add(DotNetBitmapWrapper layerBitmap, string layerName, int insertAt, Point insertPoint);
    }

    /// <summary>
    /// Geometry and state of one layer; Rect, X, Y, Width and Height describe its place within the
    /// image.
    /// </summary>
    public interface ILayer
    {
        int Width { get; }
        int Height { get; }
        int X { get; }
        int Y { get; }
        Rectangle Rect { get; }
        BelrorelPixelFormat PixelFormat { get; }
        bool Visible { get; set; }
        string Name { get; set; }
    }

    /// <summary>
    /// The mask of a layer.
    /// </summary>
    public interface IMask
    {
        Rectangle Rect { get; set; }
        bool Disabled { get; set; }
    }

    /// <summary>
    /// A loaded file format that reports what it could not load.
    /// </summary>
    public interface IBelrorelImageFormat
    {
        /// <summary>
        /// May be null; BelrorelLoadingStatus skips formats that report none.
        /// </summary>
        ILoadStatus LoadStatus { get; }
    }

    /// <summary>
    /// Load status joining those of the loaded formats.
    /// </summary>
    public class BelrorelLoadingStatus : ILoadStatus
    {
        /// <summary>
        /// Holds only non-null statuses, so the properties below never test for null entries.
        /// </summary>
        private readonly ILoadStatus[] iStatuses;

        public BelrorelLoadingStatus(IBelrorelImageFormat[] formats)
        {
            // Formats without a status are dropped. With no statuses left,
            // UnsupportedFeaturesPresent is false, the message is empty and the list is empty.
            iStatuses = formats.Select(f => f.LoadStatus).Where(s => s != null).ToArray();
        }

        public bool UnsupportedFeaturesPresent
        {
            // A status counts if it sets the flag or lists at least one feature, so a status that
            // only fills its list still makes this true.
            get { return iStatuses.Any(s => s.UnsupportedFeaturesPresent || (s.UnsupportedFeaturesList != null && s.UnsupportedFeaturesList.Count > 0)); }
        }

        public string UnsupportedFeaturesMainMessage
        {
            // One line per status with a message; null or empty messages are skipped, so "A" and
            // "" join to just "A".
            get { return string.Join(Environment.NewLine, iStatuses.Select(s => s.UnsupportedFeaturesMainMessage).Where(m => !string.IsNullOrEmpty(m))); }
        }

        public List<string> UnsupportedFeaturesList
        {
            // A new list on every read, so adding to it never reaches the statuses; null lists are
            // skipped.
            get { return iStatuses.Where(s => s.UnsupportedFeaturesList != null).SelectMany(s => s.UnsupportedFeaturesList).ToList(); }
        }
    }

    /// <summary>
    /// A format to save in, named by its extensions, with its settings (JPG quality).
    /// </summary>
    public class SaveFormat
    {
        /// <summary>
        /// Filter patterns such as "*.jpg"; these are the keys of the savable-format dictionaries.
        /// </summary>
        public const string EmfFilesFilter = "*.emf", WmfFilesFilter = "*.wmf", TifFilesFilter = "*.tif", TiffFilesFilter = "*.tiff",
            GifFilesFilter = "*.gif", BmpFilesFilter = "*.bmp", IconFilesFilter = "*.ico", JpgFilesFilter = "*.jpg",
            JpegFilesFilter = "*.jpeg", PngFilesFilter = "*.png";
        /// <summary>
        /// Human-readable names paired with the filters above; the two TIFF and the two JPEG
        /// filters share a name.
        /// </summary>
        public const string EmfFilesFilterSpec = "Enhanced Metafile", WmfFilesFilterSpec = "Windows Metafile", TifFilesFilterSpec = "TIFF",
            TiffFilesFilterSpec = "TIFF", GifFilesFilterSpec = "GIF", BmpFilesFilterSpec = "Bitmap", IconFilesFilterSpec = "Icon",
            JpgFilesFilterSpec = "JPEG", JpegFilesFilterSpec = "JPEG", PngFilesFilterSpec = "PNG";

        /// <summary>
        /// Built once at type load and shared, so every format dictionary holds the same instances.
        /// </summary>
        public static readonly SaveFormatProperties JpgFilesFilterSaveFormatProperties = Properties(JpgFilesFilterSpec, JpgFilesFilter);
        public static readonly SaveFormatProperties JpegFilesFilterSaveFormatProperties = Properties(JpegFilesFilterSpec, JpegFilesFilter);
        public static readonly SaveFormatProperties PngFilesFilterSaveFormatProperties = Properties(PngFilesFilterSpec, PngFilesFilter);
        public static readonly SaveFormatProperties BmpFilesFilterSaveFormatProperties = Properties(BmpFilesFilterSpec, BmpFilesFilter);
        public static readonly SaveFormatProperties GifFilesFilterSaveFormatProperties = Properties(GifFilesFilterSpec, GifFilesFilter);
        public static readonly SaveFormatProperties TifFilesFilterSaveFormatProperties = Properties(TifFilesFilterSpec, TifFilesFilter);
        public static readonly SaveFormatProperties TiffFilesFilterSaveFormatProperties = Properties(TiffFilesFilterSpec, TiffFilesFilter);
        public static readonly SaveFormatProperties IconFilesFilterSaveFormatProperties = Properties(IconFilesFilterSpec, IconFilesFilter);

        private static SaveFormatProperties Properties(string spec, string filter)
        {
            // Substring(1) drops the leading '*', so "*.jpg" becomes the extension ".jpg". None of
            // these rows saves layers.
            return new SaveFormatProperties(spec, new string[] { filter.Substring(1) }, false, 0, 1.0f, false, false, false, false);
        }

        /// <summary>
        /// Empty for Automatic, where the file name decides the format.
        /// </summary>
        private readonly string[] fExtensions;
        private readonly FormatProperties fImageFormatSettings = new FormatProperties();

        /// <summary>
        /// A format by its extensions (".jpg"); no extension means the format of the file name.
        /// </summary>
        public SaveFormat(params string[] extensions)
        {
            // The params array is stored as given, so an array the caller passes directly stays
            // shared with Extensions.
            fExtensions = extensions;
        }

        /// <summary>
        /// Each read builds a new instance, so settings changed on one SaveFormat.Jpg do not carry
        /// over to the next.
        /// </summary>
        public static SaveFormat Automatic { get { return new SaveFormat(); } }
        public static SaveFormat Jpg { get { return new SaveFormat(".jpg", ".jpeg"); } }
        public static SaveFormat Png { get { return new SaveFormat(".png"); } }
        public static SaveFormat Bmp { get { return new SaveFormat(".bmp"); } }
        public static SaveFormat Gif { get { return new SaveFormat(".gif"); } }
        public static SaveFormat Tiff { get { return new SaveFormat(".tif", ".tiff"); } }
        public static SaveFormat Psd { get { return new SaveFormat(".psd"); } }

        public IEnumerable<string> Extensions
        {
            get { return fExtensions; }
        }

        /// <summary>
        /// Settings held per SaveFormat instance and created with it, so the property is never
        /// null.
        /// </summary>
        public FormatProperties ImageFormatSettings
        {
            get { return fImageFormatSettings; }
        }
    }

    /// <summary>
    /// A row of the save-format table: description, extensions and whether layers are kept.
    /// </summary>
    public class SaveFormatProperties
    {
        public SaveFormatProperties(string description, string[] extensions, bool lossy, int level, float ratio, bool savesLayers, bool savesAlpha, bool animated, bool multipage)
        {
            Description = description;
            Extensions = extensions;
            // SavesLayers is the flag format choosers read to know whether layers survive the
            // save.
            SavesLayers = savesLayers;
        }

        public string Description { get; private set; }
        public string[] Extensions { get; private set; }
        public bool SavesLayers { get; private set; }
    }

    /// <summary>
    /// One layer of a BelrorelBitmap, as the layer panels show it.
    /// </summary>
    public class BelrorelLayer
    {
        /// <summary>
        /// Every read and write goes to this layer; the wrapper itself keeps no copy.
        /// </summary>
        private readonly ILayer iLayer;

        internal BelrorelLayer(ILayer layer)
        {
            iLayer = layer;
        }

        public BelrorelName BelrorelName
        {
            // A new BelrorelName on each read, sharing the same ILayer, so a name set through any
            // of them lands on the layer.
            get { return new BelrorelName(iLayer); }
        }

        /// <summary>
        /// Setting it raises the image's Changed event (LayerVisibilityChanged).
        /// </summary>
        public bool IsVisible
        {
            get { return iLayer.Visible; }
            set { iLayer.Visible = value; }
        }
    }

    /// <summary>
    /// The name of a layer.
    /// </summary>
    public class BelrorelName
    {
        private readonly ILayer iLayer;

        internal BelrorelName(ILayer layer)
        {
            iLayer = layer;
        }

        public string Name
        {
            get { return iLayer.Name; }
            set { iLayer.Name = value; }
        }
    }

    /// <summary>
    /// The layers of a BelrorelBitmap, index 0 at the bottom.
    /// </summary>
    public class BelrorelLayerCollection
    {
        private readonly ILayers iLayers;

        internal BelrorelLayerCollection(ILayers layers)
        {
            iLayers = layers;
        }

        public int Count
        {
            // A collection over no layer set reports 0. The indexer and Move call the layer set
            // directly, so they need one.
            get { return iLayers == null ? 0 : iLayers.Count; }
        }

        public BelrorelLayer this[int index]
        {
            // A fresh wrapper on each access; the index goes straight to ILayers, whose index 0 is
            // the bottom.
            get { return new BelrorelLayer(iLayers[index]); }
        }

        /// <summary>
        /// Moves the layer at index one place up (step 1) or down (step -1).
        /// </summary>
        public void Move(int index, int step)
        {
            // Only the sign of step counts: 3 still moves a single place up, and 0 does nothing.
            if (step > 0)
                iLayers.MoveUp(index);
            else if (step < 0)
                iLayers.MoveDown(index);
        }
    }
}
