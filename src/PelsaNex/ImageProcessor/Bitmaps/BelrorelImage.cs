using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using PelsaNex.Utils.Threading;
using PelsaNex.ImageProcessor.Transforms;


using PelsaNex.Utils;

using System.IO;

namespace PelsaNex.ImageProcessor.Bitmaps
{
	/// <summary>
	/// Abstract class representing any image
	/// </summary>
	/// <example>
	/// An example of how to load an image from a file and save it to another file.
	/// C#:
	/// <code>
	///   BelrorelImage belrorelImage;
	///   switch (Path.GetExtension(fileName).ToLower())
	///   {
	///     case ".lcf":
	///       belrorelImage = new BelrorelSegmentedBitmap();
	///       break;
	///     default:
	///       belrorelImage = new BelrorelBitmap();
	///       break;
	///   }
	///   belrorelImage.LoadFromFile(fileName);
	///   belrorelImage.SaveToFile("D:\\newPhoto.lcf");
	///   belrorelImage.Dispose();
	/// </code>
	/// </example>
	/// <threadsafety instance="true"/>
	public abstract class BelrorelImage : IDisposable, ICloneable, PelsaNex.Utils.Threading.ISyncLock
	{
		/// <summary>
		/// Backing store for SyncLock. LinkToParentISyncLock takes the parent whose lock this image
		/// joins.
		/// </summary>
		private PelsaNex.Utils.Threading.ILockable iSyncLock;
		/// <summary>
		/// Protected so that Dispose(bool) overrides in derived classes can read and set it.
		/// </summary>
		protected bool iDisposed;
		/// <summary>
		/// Because the events below declare their own add and remove accessors, the compiler
		/// creates no hidden field for them. These four delegates are the only place subscribers
		/// are kept.
		/// </summary>
		private System.EventHandler iDisposedHandler;
		private System.EventHandler iClearedHandler;
		private System.EventHandler iCreatedHandler;
		private BelrorelImageChangeStateEventHandler iChangedHandler;
		/// <summary>
		/// Shared with derived classes. iBitmapProvider_Changed has the matching (object,
		/// BelrorelImageChangeStateEventArgs) shape to subscribe to its Changed event.
		/// </summary>
		protected PelsaNex.ImageProcessor.Bitmaps.BitmapProvider iBitmapProvider;
		/// <summary>
		/// Backing field for IsChanged.
		/// </summary>
		private bool fIsChanged;
		/// <summary>
		/// A virtual method which must be overriden in all derived classes.
		/// The method implements a code for making a copy of an existing BelrorelImage object so both of them won't share the same reference (virtual copy constructor).
		/// </summary>
		/// <returns>An exact copy of an original BelrorelImage object.</returns>
		public abstract object Clone();
		/// <summary>
		/// Releases all resources used by this BelrorelImage.
		/// </summary>
		/// <remarks>
		/// An instance can not be created from a disposed BelrorelImage.
		/// </remarks>
		/// <example>
		/// An example of how to load an image from a file and save it to another file.
		/// C#:
		/// <code>
		///   BelrorelImage belrorelImage;
		///   switch (Path.GetExtension(fileName).ToLower())
		///   {
		///     case ".lcf":
		///       belrorelImage = new BelrorelSegmentedBitmap();
		///       break;
		///     default:
		///       belrorelImage = new BelrorelBitmap();
		///       break;
		///   }
		///   belrorelImage.LoadFromFile(fileName);
		///   belrorelImage.SaveToFile("D:\\newPhoto.lcf");
		///   belrorelImage.Dispose();
		/// </code>
		/// </example>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Member required by the ISyncLock interface this class implements.
		/// </summary>
		public PelsaNex.Utils.Threading.ILockable SyncLock
		{
			get
			{
				return iSyncLock;
			}
		}
		/// <summary>
		/// Accepts another ISyncLock, such as an owning container, as the parent lock for this
		/// image.
		/// </summary>
		public void LinkToParentISyncLock(PelsaNex.Utils.Threading.ISyncLock parentSyncLock)
		{
			iSyncLock.LinkToParentISyncLock(parentSyncLock);
		}
		/// <summary>
		/// Initializes a new instance of the BelrorelImage class.
		/// </summary>
		public BelrorelImage()
		{
			iSyncLock = new LockableDefaultImplementation(GetType().Name);
			iBitmapProvider = new BitmapProvider();
			iBitmapProvider.SetParentBelrorelImage(this);
			iBitmapProvider.Changed += iBitmapProvider_Changed;
		}
		/// <summary>
		/// Releases the unmanaged resources used by the System.Component and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (iDisposed)
				return;
			iDisposed = true;
			if (disposing)
				iBitmapProvider.Dispose();
			OnDisposed(EventArgs.Empty);
		}
		/// <summary>
		/// Clear an BelrorelImage disposing a BitmapProvider
		/// </summary>
		public void Clear()
		{
			iBitmapProvider.Clear();
			OnCleared(EventArgs.Empty);
		}
		/// <summary>
		/// Gets if an BelrorelImage instance is loaded.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				return iBitmapProvider.IsLoaded;
			}
		}
		/// <summary>
		/// Gets the width in pixels of an Image.
		/// </summary>
		public int Width
		{
			get
			{
				return iBitmapProvider.Width;
			}
		}
		/// <summary>
		/// Gets the height in pixels of an Image.
		/// </summary>
		public int Height
		{
			get
			{
				return iBitmapProvider.Height;
			}
		}
		/// <summary>
		/// Gets a value indicating an image format and specifies the attributes of the image's pixel data.
		/// </summary>
		public PelsaNex.ImageProcessor.BelrorelPixelFormat PixelFormat
		{
			get
			{
				return iBitmapProvider.PixelFormat;
			}
		}
		/// <summary>
		/// Gets a value containing format's properties
		/// </summary>
		public FormatProperties FormatProperties
		{
			get
			{
				return iBitmapProvider.FormatProperties;
			}
		}
		/// <summary>
		/// Gets a value containing Resolution informations.
		/// </summary>
		public BelrorelImageResolutionInfo ResolutionInfo
		{
			get
			{
				return iBitmapProvider.ResolutionInfo;
			}
		}
		/// <summary>
		/// Event for image disposing.
		/// </summary>
		public event System.EventHandler Disposed
		{
			// NoInlining keeps each event accessor as a separate method in the JIT, and the same
			// attribute is applied to every accessor pair below. Keep it in step if an accessor is
			// added.
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				iDisposedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				iDisposedHandler -= value;
			}
		}
		/// <summary>
		/// Provides handling event 'Disposed'.
		/// </summary>
		/// <param name="ea">Event arguments.</param>
		protected virtual void OnDisposed(System.EventArgs ea)
		{
			if (iDisposedHandler != null)
				iDisposedHandler(this, ea);
		}
		/// <summary>
		/// Event for image cleaning.
		/// </summary>
		public event System.EventHandler Cleared
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				iClearedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				iClearedHandler -= value;
			}
		}
		/// <summary>
		/// Provides handling event 'Cleared'.
		/// </summary>
		/// <param name="ea">Event arguments.</param>
		protected virtual void OnCleared(System.EventArgs ea)
		{
			if (iClearedHandler != null)
				iClearedHandler(this, ea);
		}
		/// <summary>
		/// Event for creating new image.
		/// </summary>
		public event System.EventHandler Created
		{
			// Event for a newly created image, declared alongside Cleared and Disposed.
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				iCreatedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				iCreatedHandler -= value;
			}
		}
		/// <summary>
		/// Provides handling event 'Created'.
		/// </summary>
		/// <param name="ea">Event arguments.</param>
		protected virtual void OnCreated(System.EventArgs ea)
		{
			if (iCreatedHandler != null)
				iCreatedHandler(this, ea);
		}
		/// <summary>
		/// Event for image changing.
		/// </summary>
		public event BelrorelImageChangeStateEventHandler Changed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				iChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				iChangedHandler -= value;
			}
		}
		/// <summary>
		/// Provides handling event 'Changed'.
		/// </summary>
		/// <param name="ea">Event arguments.</param>
		protected virtual void OnChanged(BelrorelImageChangeStateEventArgs ea)
		{
			if (iChangedHandler != null)
				iChangedHandler(this, ea);
		}
		/// <summary>
		/// Triggers the Changed event.
		/// </summary>
		public void TriggerChangedEvent(BelrorelImageChangeStateEventArgs ea)
		{
			OnChanged(ea);
		}
		/// <summary>
		/// Handles the Changed event of the iBitmapProvider.
		/// </summary>
		protected void iBitmapProvider_Changed(object sender, BelrorelImageChangeStateEventArgs e)
		{
			IsChanged = true;
			OnChanged(e);
		}
		/// <summary>
		/// Gets a set of transforms for a BelrorelImage instance.
		/// </summary>
		public PelsaNex.ImageProcessor.Transforms.ITransformsProvider Transforms
		{
			// Transform set exposed for this image through the ITransformsProvider interface.
			get
			{
				return iBitmapProvider.Transforms;
			}
		}
		/// <summary>
		/// Create new DotNetBitmapWrapper and copies this image into
		/// </summary>
		/// <returns>New DotNetBitmapWrapper bitmap</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual DotNetBitmapWrapper AsDotNetBitmapWrapper()
		{
			return iBitmapProvider.AsDotNetBitmapWrapper();
		}
		/// <summary>
		/// Copies this image including layers into an existing DotNetBitmapWrapper optionally scaling and placing it onto a surface.
		/// </summary>
		/// <param name="finalBitmap">DotNetBitmapWrapper bitmap</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH)
		{
			iBitmapProvider.ToDotNetBitmapWrapper(finalBitmap, xOrigin, yOrigin, fragmentW, fragmentH);
		}
		/// <summary>
		/// Export this image into JPG file
		/// </summary>
		/// <param name="filePath">Absolute path to the file where jpg image will be saved</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ExportAsJPG(string filePath)
		{
			iBitmapProvider.ExportAsJPG(filePath);
		}
		/// <summary>
		/// Export this image into JPG file with thumbnail dimetions
		/// </summary>
		/// <param name="filePath">Absolute path to the file where jpg image will be saved</param>
		/// <param name="boxWidth">Maximal width of the generated thumbnail</param>
		/// <param name="boxHeight">Maximal height of the generated thumbnail</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ExportAsJPGThumbnail(string filePath, int boxWidth, int boxHeight)
		{
			iBitmapProvider.ExportAsJPGThumbnail(filePath, boxWidth, boxHeight);
		}
		/// <summary>
		/// Indicates change status of the image
		/// </summary>
		public bool IsChanged
		{
			// Settable from outside, so callers that save or reload can update the change status
			// themselves.
			get
			{
				return fIsChanged;
			}
			set
			{
				fIsChanged = value;
			}
		}
	}
}
