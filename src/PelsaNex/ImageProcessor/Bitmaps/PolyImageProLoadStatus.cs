/*
 * A load result that reports unsupported features as present, with no main message and no feature
 * list; each PolyImageProBitmapProvider file load returns a new one.
 */
using PelsaNex.Utils;
using System.Collections.Generic;

namespace PelsaNex.ImageProcessor.Bitmaps
{
	public class PolyImageProLoadStatus : ILoadStatus
	{
		#region --- Constructors ---

		public PolyImageProLoadStatus ()
		{
		}

		#endregion

		#region --- Properties ---

		public bool UnsupportedFeaturesPresent
		{
			get
            {
                return true;
			}
		}

		public string UnsupportedFeaturesMainMessage
		{
			get
            {
                return null;
			}
		}

		public List<string> UnsupportedFeaturesList
		{
			get
            {
                return null;
			}
		}

		#endregion
    }
}
