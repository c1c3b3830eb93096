using System.Drawing;

namespace PelsaNex.ImageProcessor.Bitmaps
{
	/// <summary>
	/// Members the unlock form uses.
	/// </summary>
	public partial class BelrorelBitmap
	{
		/// <summary>Makes sure the bitmap holds a loaded image before it is written anywhere.</summary>
		public void EnsureLoaded()
		{
			if (!IsLoaded)
				throw new BitmapFileNotLoadedException();
		}
	}

	public partial class BelrorelThumbnail
	{
		/// <summary>A copy of the thumbnail as a .NET image, for picture boxes.</summary>
		public static implicit operator Image(BelrorelThumbnail thumbnail)
		{
			return new Bitmap(thumbnail.AsDotNetBitmapWrapper().WrappedDotNetBitmap);
		}
	}
}
