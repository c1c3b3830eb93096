using System;
using System.IO;

namespace PelsaNex.ImageProcessor.Bitmaps
{
	/// <summary>
	/// Thumbnail image; the shown members keep no state of their own.
	/// </summary>
	public partial class BelrorelThumbnail : BelrorelImage
	{
    /// <summary>
    /// Body is empty: the file is not read and the image stays as it was.
    /// </summary>
    public void LoadFromFile(string fullFilePath, int maxWidth, int maxHeight)
    {
    }

    public void LoadFromStream(Stream stream, string fullFilePath, int maxWidth, int maxHeight)
    {
    }

    /// <summary>
    /// Returns null, so a caller that casts or uses the clone must handle null.
    /// </summary>
    public override Object Clone()
    {
      return null;
    }

    public int OriginalImageWidth
    {
      get
      {
        // Reports 0 whatever was loaded.
        return 0;
      }
    }

    public int OriginalImageHeight
    {
      get
      {
        return 0;
      }
    }
  }
}
