namespace PelsaNex.ImageProcessor.Transforms
{
    using PelsaNex.ImageProcessor;
    using PelsaNex.ImageProcessor.Bitmaps;
	using System.Threading;
    
    /// <summary>
    /// Photo correction.
    /// </summary>
    internal class DotNetBitmapPhotoCorrection : PhotoCorrectionTransform
    {
        /// <summary>
        /// Starts null. The provider of the .NET bitmap whose pixels the correction rewrites.
        /// </summary>
        DotNetBitmapProvider iDotNetBitmapProvider = null;

        /// <summary>
        /// Applies the photo correction with the given parameters of correction.
        /// </summary>
        /// <param name="yel">
        /// The yellow channel. 0 = no correction. Positive = increment of yellow. 
        /// Negative = increment of blue.
        /// </param>
        /// <param name="mag">
        /// The magenta channel. 0 = no correction. Positive = increment of magenta. 
        /// Negative = increment of green.
        /// </param>
        /// <param name="cya">
        /// The cyan channel. 0 = no correction. Positive = increment of cyan. 
        /// Negative = increment of red.
        /// </param>
        /// <param name="den">
        /// Density correction. 0 = no correction. Positive = lighter. Negative = darker.
        /// </param>
        /// <param name="gam">
        /// Gamma correction. 0 = no correction. Positive = lighten shadows. Negative = darken shadows.
        /// </param>
        /// <param name="con">
        /// Brightness (all layers) correction.
        /// </param>
        /// <param name="allSat">
        /// Saturation (all layers) correction.
        /// </param>
        /// <param name="histoBlack">
        /// The black position of histogram in range 0..100.
        /// </param>
        /// <param name="histoGray">
        /// The gray position of histogram in range 0..100.
        /// </param>
        /// <param name="histoWhite">
        /// The white position of histogram in range 0..100.
        /// </param>
        /// <param name="HistTableRGB">
        /// Histo correction table containig tables for R, G and B components, each table of 256 entries.
        /// </param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        public override void Apply (int yel, int mag, int cya, 
            int den, int gam, int con, int allSat,
            int histoBlack, int histoGray, int histoWhite, int[,] HistTableRGB, 
            MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
        }

        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// tracks position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        private int lgrYMCTrToCProf (int TrackPos) 
        {
            return 0;
        }

        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// density track position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        private int lgrDenTrToCProf (int TrackPos) 
        {
            return 0;
        }

        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// contrast track position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        private int lgrConTrToCProf (int TrackPos) 
        {
            return 0;
        }

        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// gamma track position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        private int lgrGamTrToCProf (int TrackPos) 
        {
            return 0;
        }
        
        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// saturation track position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        private int lgrSatTrToCProf (int TrackPos) 
        {
            return 0;
        }
        
        /// <summary>
        /// Makes curves from average code powers, YMC, Den, Gam, Con, Sat.
        /// </summary>
        private void iInitializeGamCurve (int yel, int mag, int cya, int density, 
                                          int gam, int con, int allSat, int[,] gamCurve) 
        {
        }
        
        private int iAproxCurve (double[] Curve, int PointCnt) 
        {
            return 0;
        }
        
        private void iGenHistoCurve (int p1, int p2, int p3, int range, int[] GamCurve) 
        {
        }
        
        /// <summary>
        /// The photo correction procedure.
        /// </summary>
        /// <param name="CorrectionParams">The parameters of the photo correction.</param>
        private void PhotoCorrectionProc (object CorrectionParams) 
        {
        
        }
    }
}
