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

        internal DotNetBitmapPhotoCorrection(IBitmapProvider bitmap) : base(bitmap)
        {
            iDotNetBitmapProvider = bitmap as DotNetBitmapProvider;
        }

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
        /// The black position of histogram in range 0..100 (0 = no correction).
        /// </param>
        /// <param name="histoGray">
        /// The gray position of histogram in range 0..100, in percent of the way from black to white (50 = no correction).
        /// </param>
        /// <param name="histoWhite">
        /// The white position of histogram in range 0..100.
        /// </param>
        /// <param name="HistTableRGB">
        /// Histo correction table containig tables for R, G and B components, each table of 256 entries.
        /// When not null it receives the tables the correction used.
        /// </param>
        /// <param name="mtExecution">The multithreaded execution.</param>
        /// <param name="mtPriority">The multithreaded priority.</param>
        public override void Apply (int yel, int mag, int cya, 
            int den, int gam, int con, int allSat,
            int histoBlack, int histoGray, int histoWhite, int[,] HistTableRGB, 
            MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            Correct(iDotNetBitmapProvider.GetDirectDotNetBitmapWrapperReference(), yel, mag, cya, den, gam, con, allSat,
                    histoBlack, histoGray, histoWhite, HistTableRGB, mtExecution, mtPriority);
        }

        /// <summary>
        /// Applies the photo correction to the pixels of bmp (also used for the layers of PSD files).
        /// Track positions are -100..100, 0 = no correction.
        /// </summary>
        internal void Correct (DotNetBitmapWrapper bmp, int yel, int mag, int cya, int den, int gam, int con, int allSat,
            int histoBlack, int histoGray, int histoWhite, int[,] HistTableRGB,
            MultithreadedExecution mtExecution, ThreadPriority mtPriority)
        {
            int[,] curve = new int[3, 256];
            int[] histo = new int[256];
            iInitializeGamCurve(yel, mag, cya, den, gam, con, allSat, curve);
            iGenHistoCurve(histoBlack, histoGray, histoWhite, 255, histo);
            // The histogram levels come first, then the colour curves.
            for (int c = 0; c < 3; c++)
                for (int v = 0; v < 256; v++)
                {
                    curve[c, v] = curve[c, histo[v]];
                    if (HistTableRGB != null) HistTableRGB[c, v] = curve[c, v];
                }
            double sat = lgrSatTrToCProf(allSat) / 100.0;
            using (bmp.LockBits(System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                unsafe
                {
                    System.IntPtr bits = (System.IntPtr)bmp.LockedBitsPtr;
                    int stride = bmp.LockedStride, width = bmp.Width;
                    TransformsProvider.Execute(mtExecution, mtPriority, bmp.Height, PhotoCorrectionProc,
                        (from, to) => new object[] { bits, stride, width, from, to, curve, sat });
                }
            }
        }

        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// tracks position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        internal int lgrYMCTrToCProf (int TrackPos) 
        {
            return System.Math.Min(200, System.Math.Max(0, 100 + TrackPos));
        }

        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// density track position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        internal int lgrDenTrToCProf (int TrackPos) 
        {
            return System.Math.Min(200, System.Math.Max(0, 100 + TrackPos));
        }

        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// contrast track position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        internal int lgrConTrToCProf (int TrackPos) 
        {
            return System.Math.Min(200, System.Math.Max(0, 100 + TrackPos));
        }

        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// gamma track position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        internal int lgrGamTrToCProf (int TrackPos) 
        {
            return System.Math.Min(200, System.Math.Max(0, 100 + TrackPos));
        }
        
        /// <summary>
        /// Lightness/Yellow-Magenta-Cyan, Density, Contrast,  Gamma, Saturation layer editor 
        /// saturation track position to color profile value.
        /// </summary>
        /// <param name="TrackPos">The slider position.</param>
        /// <returns>Value 0..200 to color profile</returns>
        internal int lgrSatTrToCProf (int TrackPos) 
        {
            return System.Math.Min(200, System.Math.Max(0, 100 + TrackPos));
        }
        
        /// <summary>
        /// Makes curves from average code powers, YMC, Den, Gam, Con, Sat.
        /// </summary>
        /// <remarks>
        /// gamCurve is [3, 256] (R, G, B). Density shifts all levels, gamma is a power on them,
        /// each colour track a further power on its channel (cyan on red, magenta on green, yellow
        /// on blue), and contrast stretches around the middle. Saturation is applied per pixel.
        /// </remarks>
        internal void iInitializeGamCurve (int yel, int mag, int cya, int density, 
                                          int gam, int con, int allSat, int[,] gamCurve) 
        {
            int[] colourProf = { lgrYMCTrToCProf(cya), lgrYMCTrToCProf(mag), lgrYMCTrToCProf(yel) };
            double dens = (lgrDenTrToCProf(density) - 100) * 255 / 100.0;
            double gamma = 100.0 / System.Math.Max(1, lgrGamTrToCProf(gam));
            double contrast = lgrConTrToCProf(con) / 100.0;
            double[] curve = new double[256];
            for (int c = 0; c < 3; c++)
            {
                double power = gamma * System.Math.Max(1, colourProf[c]) / 100.0;
                for (int v = 0; v < 256; v++)
                {
                    double x = System.Math.Min(255, System.Math.Max(0, v + dens)) / 255.0;
                    curve[v] = (System.Math.Pow(x, power) * 255 - 128) * contrast + 128;
                }
                iAproxCurve(curve, 256);
                for (int v = 0; v < 256; v++) gamCurve[c, v] = (int)curve[v];
            }
        }
        
        /// <summary>
        /// Rounds the first PointCnt points of the curve to whole levels in 0..255, in place.
        /// </summary>
        /// <returns>The number of points clipped at 0 or 255.</returns>
        internal int iAproxCurve (double[] Curve, int PointCnt) 
        {
            int clipped = 0;
            for (int i = 0; i < PointCnt; i++)
            {
                double v = System.Math.Round(Curve[i]);
                if (v < 0 || v > 255) clipped++;
                Curve[i] = System.Math.Min(255, System.Math.Max(0, v));
            }
            return clipped;
        }
        
        /// <summary>
        /// Generates the histogram levels curve of range + 1 points: p1 (black) and p3 (white)
        /// are in percent of the range, p2 (gray) in percent of the way from black to white,
        /// the level that goes to the middle.
        /// </summary>
        internal void iGenHistoCurve (int p1, int p2, int p3, int range, int[] GamCurve) 
        {
            double black = p1 * range / 100.0, white = p3 * range / 100.0;
            double power = System.Math.Log(System.Math.Min(99, System.Math.Max(1, p2)) / 100.0) / System.Math.Log(0.5);
            for (int v = 0; v <= range; v++)
            {
                double t = white > black ? (v - black) / (white - black) : (v >= white ? 1 : 0);
                GamCurve[v] = (int)System.Math.Round(System.Math.Pow(System.Math.Min(1, System.Math.Max(0, t)), power) * range);
            }
        }
        
        /// <summary>
        /// The photo correction procedure.
        /// </summary>
        /// <param name="CorrectionParams">The parameters of the photo correction.</param>
        internal unsafe void PhotoCorrectionProc (object CorrectionParams) 
        {
            object[] p = (object[])CorrectionParams;
            byte* bits = (byte*)(System.IntPtr)p[0];
            int stride = (int)p[1], width = (int)p[2], from = (int)p[3], to = (int)p[4];
            int[,] curve = (int[,])p[5];
            double sat = (double)p[6];
            for (int y = from; y < to; y++)
            {
                byte* px = bits + y * stride;
                for (int x = 0; x < width; x++, px += 4)
                {
                    int r = curve[0, px[2]], g = curve[1, px[1]], b = curve[2, px[0]];
                    if (sat != 1)
                    {
                        double l = 0.299 * r + 0.587 * g + 0.114 * b;
                        r = Level(l + (r - l) * sat); g = Level(l + (g - l) * sat); b = Level(l + (b - l) * sat);
                    }
                    px[2] = (byte)r; px[1] = (byte)g; px[0] = (byte)b;
                }
            }
        }

        private static int Level (double v)
        {
            return (int)System.Math.Min(255, System.Math.Max(0, System.Math.Round(v)));
        }
    }
}
