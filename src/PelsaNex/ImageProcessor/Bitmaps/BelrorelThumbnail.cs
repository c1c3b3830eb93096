using System;
using System.IO;

namespace PelsaNex.ImageProcessor.Bitmaps
{
	/// <summary>
	/// Small image of a file, loaded fitted in a box.
	/// </summary>
	public partial class BelrorelThumbnail : BelrorelImage
	{
    /// <summary>
    /// An empty thumbnail, for callers that need a "no thumbnail" value.
    /// </summary>
    public static readonly BelrorelThumbnail Empty = new BelrorelThumbnail();

    /// <summary>
    /// Side of the box a thumbnail made by the file constructor fits in.
    /// </summary>
    public const int DefaultMaxDimension = 256;

    public BelrorelThumbnail()
    {
    }

    /// <summary>
    /// The thumbnail of the file, fitted in DefaultMaxDimension (the resize is high-quality bicubic
    /// whatever the quality asked).
    /// </summary>
    public BelrorelThumbnail(string fullFilePath, System.Drawing.Drawing2D.InterpolationMode quality)
    {
      LoadFromFile(fullFilePath, DefaultMaxDimension, DefaultMaxDimension);
    }

    /// <summary>
    /// Loads a small image of the file, fitted in maxWidth x maxHeight.
    /// </summary>
    public void LoadFromFile(string fullFilePath, int maxWidth, int maxHeight)
    {
      iBitmapProvider.LoadAsThumbnailFromFile(fullFilePath, maxWidth, maxHeight);
    }

    public void LoadFromStream(Stream stream, string fullFilePath, int maxWidth, int maxHeight)
    {
      iBitmapProvider.LoadAsThumbnailFromStream(stream, fullFilePath, maxWidth, maxHeight);
    }

    /// <summary>
    /// A thumbnail with a copy of the pixels.
    /// </summary>
    public override Object Clone()
    {
      BelrorelThumbnail clone = new BelrorelThumbnail();
      clone.iBitmapProvider.FromDotNetBitmapWrapper(AsDotNetBitmapWrapper(), PixelFormat);
      return clone;
    }

    public int OriginalImageWidth
    {
      get
      {
        return iBitmapProvider.OriginalImageWidth;
      }
    }

    public int OriginalImageHeight
    {
      get
      {
        return iBitmapProvider.OriginalImageHeight;
      }
    }
  }
}
