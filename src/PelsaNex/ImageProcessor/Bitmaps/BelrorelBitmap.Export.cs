using System.Drawing;
using System.Drawing.Drawing2D;

namespace PelsaNex.ImageProcessor.Bitmaps
{
	/// <summary>
	/// Members the export and unlock forms use.
	/// </summary>
	public partial class BelrorelBitmap
	{
		/// <summary>The bitmap that holds nothing.</summary>
		public static readonly BelrorelBitmap Empty = new BelrorelBitmap();

		/// <summary>Makes sure the bitmap holds a loaded image before it is written anywhere.</summary>
		public void ObjInit()
		{
			if (!IsLoaded)
				throw new BitmapFileNotLoadedException();
		}
	}

	public partial class BelrorelThumbnail
	{
		/// <summary>Side of the box a thumbnail made from a file fits in.</summary>
		private const int DefaultBoxSize = 120;

		/// <summary>The thumbnail that holds nothing.</summary>
		public static readonly BelrorelThumbnail Empty = new BelrorelThumbnail();

		public BelrorelThumbnail()
		{
		}

		/// <summary>A thumbnail of the file, fitting a 120 x 120 box.</summary>
		public BelrorelThumbnail(string fullFilePath, InterpolationMode quality)
		{
			LoadFromFile(fullFilePath, DefaultBoxSize, DefaultBoxSize);
		}

		/// <summary>A copy of the thumbnail as a .NET image, for picture boxes.</summary>
		public static implicit operator Image(BelrorelThumbnail thumbnail)
		{
			return new Bitmap(thumbnail.AsDotNetBitmapWrapper().WrappedDotNetBitmap);
		}
	}
}
