using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils;
using PelsaNex.Utils.Threading;

namespace PelsaNex.ImageProcessor.Transforms
{
	/// <exclude />
	internal class PhotoshopFilePhotoCorrection : PhotoCorrectionTransform
	{
		/// <summary>
		/// Provider for the layered Photoshop bitmap that this correction works against.
		/// </summary>
		private PelsaNex.ImageProcessor.Bitmaps.PSDBitmapProvider iPSDBitmapProvider;
		/// <summary>
		/// Overrides the base correction entry point. The slider values, the three histogram levels
		/// and HistTableRGB all arrive in one call, and the caller supplies the threading through
		/// mtExecution and mtPriority.
		/// </summary>
		public override void Apply(int yel, int mag, int cya, int den, int gam, int con, int allSat, int histoBlack, int histoGray, int histoWhite, int[,] HistTableRGB, MultithreadedExecution mtExecution, System.Threading.ThreadPriority mtPriority)
		{
		}
		private int lgrYMCTrToCProf(int TrackPos)
		{
			return 0;
		}
		private int lgrDenTrToCProf(int TrackPos)
		{
			return 0;
		}
		private int lgrConTrToCProf(int TrackPos)
		{
			return 0;
		}
		private int lgrGamTrToCProf(int TrackPos)
		{
			return 0;
		}
		private int lgrSatTrToCProf(int TrackPos)
		{
			return 0;
		}
		/// <summary>
		/// The curve comes back through the caller's gamCurve array, not a return value, so the
		/// caller allocates it with the dimensions it expects. The density argument here matches
		/// den in Apply.
		/// </summary>
		private void iInitializeGamCurve(int yel, int mag, int cya, int density, int gam, int con, int allSat, int[,] gamCurve)
		{
		}
		private int iAproxCurve(double[] Curve, int PointCnt)
		{
			return 0;
		}
		private void iGenHistoCurve(int p1, int p2, int p3, int range, int[] GamCurve)
		{
		}
		/// <summary>
		/// The single object parameter matches the void(object) shape of ParameterizedThreadStart
		/// and WaitCallback, so this can be handed to a thread or pool item as its worker. The
		/// correction settings then have to be packed into that one object.
		/// </summary>
		private void PhotoCorrectionProc(object CorrectionParams)
		{
		}
	}
}
