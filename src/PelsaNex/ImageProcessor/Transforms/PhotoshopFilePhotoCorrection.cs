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
		/// The curves and the per-pixel procedure are those of the .NET bitmap correction, run on
		/// each layer bitmap.
		/// </summary>
		private DotNetBitmapPhotoCorrection iLayerCorrection = new DotNetBitmapPhotoCorrection(null);
		/// <summary>
		/// The index of the layer to correct; -1 corrects every layer and the composite image.
		/// </summary>
		internal int LayerIndex = -1;

		internal PhotoshopFilePhotoCorrection(IBitmapProvider bitmap) : base(bitmap)
		{
			iPSDBitmapProvider = bitmap as PSDBitmapProvider;
		}
		/// <summary>
		/// Overrides the base correction entry point. The slider values, the three histogram levels
		/// and HistTableRGB all arrive in one call, and the caller supplies the threading through
		/// mtExecution and mtPriority.
		/// </summary>
		public override void Apply(int yel, int mag, int cya, int den, int gam, int con, int allSat, int histoBlack, int histoGray, int histoWhite, int[,] HistTableRGB, MultithreadedExecution mtExecution, System.Threading.ThreadPriority mtPriority)
		{
			PelsaNex.ImageProcessor.PhotoshopFile.PsdFile psd = iPSDBitmapProvider.GetInternalPSDFileWrapper();
			System.Collections.Generic.List<DotNetBitmapWrapper> targets = new System.Collections.Generic.List<DotNetBitmapWrapper>();
			if (LayerIndex >= 0)
				targets.Add(psd.Layers[LayerIndex].GetDirectDotNetBitmapWrapperReference());
			else
			{
				foreach (PelsaNex.ImageProcessor.PhotoshopFile.Layer layer in psd.Layers)
					targets.Add(layer.GetDirectDotNetBitmapWrapperReference());
				targets.Add(psd.GetDirectFlattenedDotNetBitmapWrapperReference());
			}
			foreach (DotNetBitmapWrapper bmp in targets)
				if (bmp != null)
					iLayerCorrection.Correct(bmp, yel, mag, cya, den, gam, con, allSat, histoBlack, histoGray, histoWhite, HistTableRGB, mtExecution, mtPriority);
		}
		private int lgrYMCTrToCProf(int TrackPos)
		{
			return iLayerCorrection.lgrYMCTrToCProf(TrackPos);
		}
		private int lgrDenTrToCProf(int TrackPos)
		{
			return iLayerCorrection.lgrDenTrToCProf(TrackPos);
		}
		private int lgrConTrToCProf(int TrackPos)
		{
			return iLayerCorrection.lgrConTrToCProf(TrackPos);
		}
		private int lgrGamTrToCProf(int TrackPos)
		{
			return iLayerCorrection.lgrGamTrToCProf(TrackPos);
		}
		private int lgrSatTrToCProf(int TrackPos)
		{
			return iLayerCorrection.lgrSatTrToCProf(TrackPos);
		}
		/// <summary>
		/// The curve comes back through the caller's gamCurve array, not a return value, so the
		/// caller allocates it with the dimensions it expects. The density argument here matches
		/// den in Apply.
		/// </summary>
		private void iInitializeGamCurve(int yel, int mag, int cya, int density, int gam, int con, int allSat, int[,] gamCurve)
		{
			iLayerCorrection.iInitializeGamCurve(yel, mag, cya, density, gam, con, allSat, gamCurve);
		}
		private int iAproxCurve(double[] Curve, int PointCnt)
		{
			return iLayerCorrection.iAproxCurve(Curve, PointCnt);
		}
		private void iGenHistoCurve(int p1, int p2, int p3, int range, int[] GamCurve)
		{
			iLayerCorrection.iGenHistoCurve(p1, p2, p3, range, GamCurve);
		}
		/// <summary>
		/// The single object parameter matches the void(object) shape of ParameterizedThreadStart
		/// and WaitCallback, so this can be handed to a thread or pool item as its worker. The
		/// correction settings then have to be packed into that one object.
		/// </summary>
		private void PhotoCorrectionProc(object CorrectionParams)
		{
			iLayerCorrection.PhotoCorrectionProc(CorrectionParams);
		}
	}
}
