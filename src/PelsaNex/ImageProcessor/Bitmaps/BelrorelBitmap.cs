using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using PelsaNex.Utils;


namespace PelsaNex.ImageProcessor.Bitmaps
{
	/// <threadsafety instance="true" />
	/// <example>
	/// An example of how to use BelrorelBitmap.
	/// C#:
	/// <code>
	/// private void BelrorelBitmap_sample1()
	/// {
	///   Random random = new Random(12347321);
	///
	///   using (BelrorelBitmap belrorelBitmap = new BelrorelBitmap())
	///   {
	///     belrorelBitmap.Create(256, 256, BelrorelPixelFormat.Format24bppRgb);
	///
	///     // doing transformation - filling with diagonal gradients
	///     unsafe
	///     {
	///       BelrorelUnmanagedImageBuffer unmanagedBuffer = belrorelBitmap.LockBits(new BelrorelRectangle(0, 0, belrorelBitmap.Width, belrorelBitmap.Height), BelrorelImageLockMode.ReadWrite, belrorelBitmap.PixelFormat);
	///
	///       byte* bakAddress = (byte*)unmanagedBuffer.Scan0.ToPointer();
	///
	///       for (int y = 0; y &lt; belrorelBitmap.Height; y++)
	///       {
	///         byte* ptr = (byte*)unmanagedBuffer.Scan0.ToPointer();
	///         for (int x = 0; x &lt; unmanagedBuffer.Width; x++)
	///         {
	///           *ptr = (byte) (random.Next(0, 256));
	///           ptr++;
	///           *ptr = (byte)(random.Next(0, 256));
	///           ptr++;
	///           *ptr = (byte)(random.Next(0, 256));
	///           ptr++;
	///         }
	///
	///         ((System.IntPtr)unmanagedBuffer).SetValue(new System.IntPtr((byte*)unmanagedBuffer.Scan0.ToPointer() + unmanagedBuffer.Stride), null);
	///       }
	///       ((System.IntPtr)unmanagedBuffer).SetValue(new System.IntPtr(bakAddress), null);
	///
	///       belrorelBitmap.UnlockBits(unmanagedBuffer);
	///     }
	///
	///     // saving BelrorelBitmap to the JPEG file
	///     belrorelBitmap.SaveToFile("c:\\temp\\bitmap.jpg", SaveFormat.Jpg);
	///   }
	/// }
	/// </code>
	/// </example>
	public partial class BelrorelBitmap : BelrorelImage
	{
		/// <summary>
		/// Constructor - BelrorelBitmap
		/// </summary>
		/// <returns>New instance of the BelrorelBitmap class</returns>
		public BelrorelBitmap()
		{
		}

		/// <summary>
		/// Private constructor - creation of a child BelrorelBitmap.
		/// </summary>
		private BelrorelBitmap(BitmapProvider bitmapProvider)
		{
			iBitmapProvider.Changed -= iBitmapProvider_Changed;
			iBitmapProvider = bitmapProvider;
			iBitmapProvider.SetParentBelrorelImage(this);
			iBitmapProvider.Changed += iBitmapProvider_Changed;
		}

		/// <summary>
		/// Builds a blank bitmap of the given size and format. The class example calls this before
		/// LockBits.
		/// </summary>
		public void Create(int width, int height, BelrorelPixelFormat pixelFormat)
		{
			iBitmapProvider.Create(width, height, pixelFormat);
			OnCreated(EventArgs.Empty);
		}

		/// <summary>
		/// Override of BelrorelImage.Dispose(bool), reached through the public Dispose of the base
		/// class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Shortest of the load overloads, with no progress callback and no preview.
		/// </summary>
		public PelsaNex.Utils.ILoadStatus LoadFromFile(string fullFilePath)
		{
			return LoadFromFile(fullFilePath, null);
		}

		public PelsaNex.Utils.ILoadStatus LoadFromFile(string fullFilePath, PelsaNex.Utils.CommonDelegates.ProgressValueCallback progressCallback)
		{
			PelsaNex.Utils.ILoadStatus status = iBitmapProvider.LoadFromFile(fullFilePath, progressCallback);
			IsChanged = false;
			return status;
		}

		/// <summary>
		/// This overload also takes a Graphics object and a preview width and height in pixels next
		/// to the progress callback.
		/// </summary>
		public PelsaNex.Utils.ILoadStatus LoadFromFile(string fullFilePath, System.Drawing.Graphics gr, int previewWidth, int previewHeight, PelsaNex.Utils.CommonDelegates.ProgressValueCallback progressCallback)
		{
			PelsaNex.Utils.ILoadStatus status = iBitmapProvider.LoadFromFile(fullFilePath, gr, previewWidth, previewHeight, progressCallback);
			IsChanged = false;
			return status;
		}

		/// <summary>
		/// The file path is passed with the stream, so a stream load still receives a name
		/// alongside the data.
		/// </summary>
		public PelsaNex.Utils.ILoadStatus LoadFromStream(System.IO.Stream stream, string fullFilePath, PelsaNex.Utils.CommonDelegates.ProgressValueCallback progressCallback)
		{
			PelsaNex.Utils.ILoadStatus status = iBitmapProvider.LoadFromStream(stream, fullFilePath, progressCallback);
			IsChanged = false;
			return status;
		}

		public void SaveToFile(string fullFilePath)
		{
			SaveToFile(fullFilePath, SaveFormat.Automatic, null);
		}

		public void SaveToFile(string fullFilePath, PelsaNex.Utils.CommonDelegates.ProgressValueCallback progressCallback)
		{
			SaveToFile(fullFilePath, SaveFormat.Automatic, progressCallback);
		}

		public void SaveToFile(string fullFilePath, SaveFormat saveFormat)
		{
			SaveToFile(fullFilePath, saveFormat, null);
		}

		public void SaveToFile(string fullFilePath, SaveFormat saveFormat, PelsaNex.Utils.CommonDelegates.ProgressValueCallback progressCallback)
		{
			iBitmapProvider.SaveToFile(fullFilePath, saveFormat, false, progressCallback);
			IsChanged = false;
		}

		/// <summary>
		/// Only this save entry takes autoDispose explicitly. The two SaveToFileWithAutoDispose
		/// overloads are separate public methods for the auto-dispose case.
		/// </summary>
		public void SaveToStream(System.IO.Stream stream, string fullFilePath, SaveFormat saveFormat, bool autoDispose, PelsaNex.Utils.CommonDelegates.ProgressValueCallback progressCallback)
		{
			iBitmapProvider.SaveToStream(stream, fullFilePath, saveFormat, autoDispose, progressCallback);
			IsChanged = false;
		}

		/// <summary>
		/// NoInlining keeps this overload as its own method in the JIT, as on the image export
		/// methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveToFileWithAutoDispose(string fullFilePath, SaveFormat saveFormat)
		{
			SaveToFileWithAutoDispose(fullFilePath, saveFormat, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveToFileWithAutoDispose(string fullFilePath, SaveFormat saveFormat, PelsaNex.Utils.CommonDelegates.ProgressValueCallback progressCallback)
		{
			iBitmapProvider.SaveToFile(fullFilePath, saveFormat, true, progressCallback);
		}

		/// <summary>
		/// Takes only a file name, so it can be called before any load.
		/// </summary>
		public bool IsFormatOpenable(string fileName)
		{
			return iBitmapProvider.IsFormatOpenable(Path.GetExtension(fileName));
		}

		/// <summary>
		/// Counterpart of IsFormatOpenable for the save direction, also by file name.
		/// </summary>
		public bool IsFormatSavable(string fileName)
		{
			return iBitmapProvider.IsFormatSavable(Path.GetExtension(fileName));
		}

		/// <summary>
		/// Only bmp, tiff, jpeg, png will be saved with no layers. This method is for fast checking.
		/// </summary>
		/// <returns>True if the file can be saved with layers.</returns>
		public bool IsFormatSavableWithLayers(string fullFilePath)
		{
			return iBitmapProvider.IsFormatSavableWithLayers(Path.GetExtension(fullFilePath));
		}

		/// <summary>
		/// Only bmp, tiff, jpeg, png will be saved with no layers. This method is for fast checking.
		/// </summary>
		public bool IsFormatSavableWithLayers(SaveFormat saveFormat)
		{
			return iBitmapProvider.IsFormatSavableWithLayers(saveFormat);
		}

		/// <summary>
		/// Converts BelrorelSegmentedBitMap to a BelrorelBitmap.
		/// </summary>
		public void FromBelrorelSegmentedBitmap(BelrorelSegmentedBitmap belrorelSegmentedBitmap, BelrorelPixelFormat pixelFormat)
		{
			iBitmapProvider.FromBelrorelSegmentedBitmap(belrorelSegmentedBitmap, pixelFormat);
		}

		/// <summary>
		/// Creates a BelrorelBitmap from a BelrorelSegmentedBitmap object.
		/// </summary>
		/// <param name="belrorelSegmentedBitmap">BelrorelSegmentedBitmap object to be converted to a BelrorelBitmap object.</param>
		/// <param name="pixelFormat">Pixel format of resulting BelrorelBitmap object.</param>
		/// <returns>A new BelrorelBitmap object.</returns>
		public static BelrorelBitmap CreateFromBelrorelSegmentedBitmap(BelrorelSegmentedBitmap belrorelSegmentedBitmap, BelrorelPixelFormat pixelFormat)
		{
			BelrorelBitmap bitmap = new BelrorelBitmap();
			bitmap.FromBelrorelSegmentedBitmap(belrorelSegmentedBitmap, pixelFormat);
			return bitmap;
		}

		/// <summary>
		/// Converts DotNetBitmapWrapper to a BelrorelBitmap.
		/// </summary>
		/// <param name="dotNetBitmap">DotNetBitmapWrapper object to be converted to a BelrorelBitmap object.</param>
		/// <param name="pixelFormat">Output bitmap pixel format</param>
		public void FromDotNetBitmapWrapper(DotNetBitmapWrapper dotNetBitmap, BelrorelPixelFormat pixelFormat)
		{
			iBitmapProvider.FromDotNetBitmapWrapper(dotNetBitmap, pixelFormat);
		}

		/// <summary>
		/// Creates a BelrorelBitmap from a  DotNetBitmapWrapper object
		/// </summary>
		/// <param name="dotNetBitmap">DotNetBitmapWrapper object to be converted to a BelrorelBitmap object.</param>
		/// <param name="pixelFormat">Pixel format of resulting BelrorelBitmap object.</param>
		/// <returns>A new BelrorelBitmap object.</returns>
		public static BelrorelBitmap CreateFromDotNetBitmapWrapper(DotNetBitmapWrapper dotNetBitmap, BelrorelPixelFormat pixelFormat)
		{
			BelrorelBitmap bitmap = new BelrorelBitmap();
			bitmap.FromDotNetBitmapWrapper(dotNetBitmap, pixelFormat);
			return bitmap;
		}

		/// <summary>
		/// Implements the abstract BelrorelImage.Clone. The result is an object and must be cast back to
		/// BelrorelBitmap by the caller.
		/// </summary>
		public override object Clone()
		{
			return new BelrorelBitmap((BitmapProvider)iBitmapProvider.Clone());
		}

		/// <summary>
		/// Layer collection of this bitmap. The surrounding checks show that some save formats keep
		/// no layers.
		/// </summary>
		public PelsaNex.ImageProcessor.Bitmaps.ILayers Layers
		{
			get
			{
				return iBitmapProvider.Layers;
			}
		}

		/// <summary>
		/// An empty bitmap, for callers that need a "no bitmap" value.
		/// </summary>
		public static readonly BelrorelBitmap Empty = new BelrorelBitmap();

		/// <summary>
		/// Number of layers (0 for images without layers).
		/// </summary>
		public int LayerCount
		{
			get { return Layers == null ? 0 : Layers.Count; }
		}

		/// <summary>
		/// The layers, index 0 at the bottom.
		/// </summary>
		public BelrorelLayerCollection BelrorelLayer
		{
			get { return new BelrorelLayerCollection(Layers); }
		}

		/// <summary>
		/// Removes the layer; the Changed event tells of it (LayerDeleted).
		/// </summary>
		public void DeleteLayer(int layerIndex)
		{
			Layers.RemoveAt(layerIndex);
		}

		/// <summary>
		/// Saves to the stream in the format (a layered PSD for .psd).
		/// </summary>
		public void Save(Stream stream, SaveFormat saveFormat, bool autoDispose, PelsaNex.Utils.CommonDelegates.ProgressValueCallback progressCallback)
		{
			SaveToStream(stream, null, saveFormat, autoDispose, progressCallback);
		}

		/// <summary>
		/// A flattened copy of source shrunk (aspect kept) to fit in maxWidth x maxHeight.
		/// </summary>
		public BelrorelBitmap MaxDimension(BelrorelBitmap source, int maxWidth, int maxHeight)
		{
			DotNetBitmapWrapper bmp = PSDBitmapProvider.FitThumbnail(source.AsDotNetBitmapWrapper(), maxWidth, maxHeight);
			return CreateFromDotNetBitmapWrapper(bmp, bmp.ChoosePixelFormat());
		}

		/// <summary>
		/// Converts a BelrorelPixelFormat to a .NET Framework System.Drawing.Imaging.PixelFormat constant.
		/// </summary>
		/// <param name="belrorelFormat">Value to be converted.</param>
		/// <returns>A System.Drawing.Imaging.PixelFormat constant.</returns>
		public static PixelFormat BelrorelPixelFormatToDotNetPixelFormat(BelrorelPixelFormat belrorelFormat)
		{
			return DotNetBitmapWrapper.ToPixelFormat(belrorelFormat);
		}
	}
}
