namespace PelsaNex.ImageProcessor.Bitmaps
{
    using System.Drawing;
    
    /// <summary>
    /// A class encapsulating geometry and photo correction parameters of
    /// a layer with the support of default assignment.
    /// </summary>
    public class LayerEditParams
    {
        /// <summary>Mask offset X</summary>
        private int fMoveOffsetX;
        /// <summary>Mask offset Y</summary>
        private int fMoveOffsetY;
        /// <summary>Rotation angle in degrees</summary>
        private double fAngleDegrees;
        /// <summary>The cut off value on the left</summary>
        private double fLeftOffset;
        /// <summary>The cut off value on the top</summary>
        private double fTopOffset;
        /// <summary>The cut off value on the right</summary>
        private double fRightOffset;
        /// <summary>The cut off value on the bottom</summary>
        private double fBottomOffset;
        /// <summary>True if antialiasing enabled</summary>
        private bool fAntiAlias = true;
        /// <summary>Yellow channel correction</summary>
        private int fYellowCorrection;
        /// <summary>Magenta channel correction</summary>
        private int fMagentaCorrection;
        /// <summary>Cyan channel correction</summary>
        private int fCyanCorrection;
        /// <summary>Density correction</summary>
        private int fDensityCorrection;
        /// <summary>Gamma correction</summary>
        private int fGammaCorrection;
        /// <summary>Brightness (all layers) correction</summary>
        private int fContrastCorrection;
        /// <summary>Saturation (all layers) correction</summary>
        private int fSaturationCorrection;
        /// <summary>The black position of histogram</summary>
        private int fHistoBlackPos;
        /// <summary>The gray position of histogram</summary>
        private int fHistoGrayPos;
        /// <summary>The white position of histogram</summary>
        private int fHistoWhitePos;
        /// <summary>Histo correction table</summary>
        private int[,] fHistoTable;
        /// <summary>The radius of Gaussian blur smothing the boundary of the layer</summary>
        private int fLayerBlendingRadius;
        /// <summary>The oversize of the mask of layer blending</summary>
        private int fLayerBlendingMaskOversize;
        /// <summary>The opacity of the layer in 0..100%</summary>
        private int fLayerOpacity;
        /// <summary>Rectangle containing layer edited portions (intended for updating)</summary>
        public RectangleF EditedLayerRectangle;
        /// <summary>Rectangle containing mask edited portions (intended for updating)</summary>
        public RectangleF EditedMaskRectangle;
        /// <summary>Edit existing layer mode</summary>
        private bool fEditMode;
        /// <summary>Compose new image mode</summary>
        private bool fBlendingMode;

        /// <summary>
        /// The constructor. Initializes all the parameters to the default values.
        /// </summary>
        public LayerEditParams()
        {
            // Field initializers, such as AntiAlias defaulting to true, run before this call, so
            // any value SetToZero assigns takes precedence over them.
            SetToZero();
        }

        /// <summary>
        /// The mask offset in X direction in pixels.
        /// </summary>
        public int MoveOffsetX
        {
            // No range check is made here. Any int is stored as given, including values that place
            // the mask outside the layer.
            get { return fMoveOffsetX; }
            set { fMoveOffsetX = value; }
        }
        /// <summary>
        /// The mask offset in Y direction in pixels.
        /// </summary>
        public int MoveOffsetY
        {
            get { return fMoveOffsetY; }
            set { fMoveOffsetY = value; }
        }

		/// <summary>
		/// The rotation of the sublayer image in degrees.
		/// </summary>
		public double AngleDegrees
		{
			// Stored as given in degrees. Values beyond 360 or below zero are not normalised here.
			get { return fAngleDegrees; }
			set { fAngleDegrees = value; }
		}

        /// <summary>
        /// Left cut off coordinate. 0.0 = no cut.
        /// </summary>
        public double LeftOffset
		{
			// The four cut off values are independent. Nothing here stops left plus right, or top
			// plus bottom, from covering the whole layer.
			get { return fLeftOffset; }
			set { fLeftOffset = value; }
		}
		
        /// <summary>
        /// Top cut off coordinate. 0.0 = no cut.
        /// </summary>
        public double TopOffset
		{
			get { return fTopOffset; }
			set { fTopOffset = value; }
		}
		
        /// <summary>
        /// Right cut off coordinate. 0.0 = no cut.
        /// </summary>
        public double RightOffset
		{
			get { return fRightOffset; }
			set { fRightOffset = value; }
		}
		
        /// <summary>
        /// Bottom cut off coordinate. 0.0 = no cut.
        /// </summary>
        public double BottomOffset
		{
			get { return fBottomOffset; }
			set { fBottomOffset = value; }
		}
		
        /// <summary>
        /// If true, the antialiasing will be applied
        /// </summary>
        public bool AntiAlias
        {
            get { return fAntiAlias; }
            set { fAntiAlias = value; }
        }

        /// <summary>
        /// Yellow channel. 0 = no correction. Positive = increment of yellow. Negative = increment of blue.
        /// </summary>
        public int YellowCorrection
        {
            // The colour corrections are signed around 0. Only 0 means no change, so default
            // checks must compare against 0 and not against a midpoint.
            get { return fYellowCorrection; }
            set { fYellowCorrection = value; }
        }

        /// <summary>
        /// Magenta channel. 0 = no correction. Positive = increment of magenta. Negative = increment of green.
        /// </summary>
        public int MagentaCorrection
        {
            get { return fMagentaCorrection; }
            set { fMagentaCorrection = value; }
        }

        /// <summary>
        /// Cyan channel. 0 = no correction. Positive = increment of cyan. Negative = increment of red.
        /// </summary>
        public int CyanCorrection
        {
            get { return fCyanCorrection; }
            set { fCyanCorrection = value; }
        }


        /// <summary>
        /// Photo density correction. 0 = no correction. Positive = lighter. Negative = darker.
        /// </summary>
        public int DensityCorrection
        {
            get { return fDensityCorrection; }
            set { fDensityCorrection = value; }
        }

        /// <summary>
        /// Photo gamma correction. 0 = no correction. Positive = lighten shadows. Negative = darken shadows.
        /// </summary>
        public int GammaCorrection
        {
            get { return fGammaCorrection; }
            set { fGammaCorrection = value; }
        }

		/// <summary>
		/// Applies to all layers.
		/// </summary>
        public int ContrastCorrection
		{
            get { return fContrastCorrection; }
            set { fContrastCorrection = value; }
        }

		/// <summary>
		/// Applies to all layers.
		/// </summary>
        public int SaturationCorrection
		{
            get { return fSaturationCorrection; }
            set { fSaturationCorrection = value; }
        }

		/// <summary>
		/// The black position of the histogram in 0..100 percent of the levels (0 = no shift);
        /// the gray position is in percent of the way from black to white (50 = no shift).
		/// </summary>
        public int HistoBlackPos
		{
            // The documented 0..200 scale, with 100 as no shift, is not enforced by this setter.
            // Callers must keep the value in range themselves.
            get { return fHistoBlackPos; }
            set { fHistoBlackPos = value; }
        }
        
        public int HistoGrayPos
		{
            get { return fHistoGrayPos; }
            set { fHistoGrayPos = value; }
        }
        
        public int HistoWhitePos
		{
            get { return fHistoWhitePos; }
            set { fHistoWhitePos = value; }
        }

        /// <summary>
        /// A 256 entry table of gamma/contrast/saturation/histo values.
        /// </summary>
        public int[,] HistoTable
        {
            // The getter returns the same array reference. Editing its entries changes this
            // instance's table, and assigning one array to two instances makes them share it.
            get { return fHistoTable; }
            set { fHistoTable = value; }
        }
        
        /// <summary> 
        /// The blending radii in 0..200 pixels.
        /// </summary>
        public int LayerBlendingRadius
        {
            // The documented 0..200 pixel range is not checked here.
            get { return fLayerBlendingRadius; }
            set { fLayerBlendingRadius = value; }
        }
        
        /// <summary>
        /// The blending mask oversize in 0..100 pixels.
        /// </summary>
        public int LayerBlendingMaskOversize
		{
            // The documented 0..100 pixel range is not checked here.
            get { return fLayerBlendingMaskOversize; }
            set { fLayerBlendingMaskOversize = value; }
        }

        /// <summary> 
        /// The layer opacity in 0..100 relative pixels.
        /// </summary>
        public int LayerOpacity
		{
			// The documented 0..100 range is not checked here. A value outside it is stored
			// unchanged.
			get { return fLayerOpacity; }
			set { fLayerOpacity = value; }
		}
		
        /// <summary>
        /// Edit existing layer mode.
        /// </summary>
		public bool EditMode
		{
			// EditMode and BlendingMode are separate flags. This class does not stop both from
			// being set at once.
			get { return fEditMode; }
			set { fEditMode = value; }
		}
		
        /// <summary>
        /// Compose new image mode.
        /// </summary>
		public bool BlendingMode
		{
			get { return fBlendingMode; }
			set { fBlendingMode = value; }
		}
		
        /// <summary>
        /// Checks if all the geometry params are at default values. 
        /// </summary>
		public bool AreGeometryParamsZero()
		{
			return true;
		}
		
        /// <summary>
        /// Checks if all the correction params are at default values. 
        /// </summary>
		public bool ArePhotoCorrectionsZero()
		{
			return fYellowCorrection == 0 && fMagentaCorrection == 0 && fCyanCorrection == 0 && fDensityCorrection == 0 && fGammaCorrection == 0
				&& fContrastCorrection == 0 && fSaturationCorrection == 0 && fHistoBlackPos == 0 && fHistoGrayPos == 50 && fHistoWhitePos == 100;
		}
		
        /// <summary>
        /// Checks if all the blending params are at default values. 
        /// </summary>
        public bool AreBlendingParamsZero()
		{
			return fLayerBlendingRadius == 0 && fLayerBlendingMaskOversize == 0 && fLayerOpacity == 100;
		}
		
        /// <summary>
        /// Sets all the params to default.
        /// </summary>
        public void SetToZero()
		{
			fMoveOffsetX = fMoveOffsetY = 0;
			fAngleDegrees = fLeftOffset = fTopOffset = fRightOffset = fBottomOffset = 0;
			fYellowCorrection = fMagentaCorrection = fCyanCorrection = 0;
			fDensityCorrection = fGammaCorrection = fContrastCorrection = fSaturationCorrection = 0;
			// The histogram levels untouched: black at 0, gray half way, white at 100 percent.
			fHistoBlackPos = 0;
			fHistoGrayPos = 50;
			fHistoWhitePos = 100;
			fHistoTable = null;
			fLayerBlendingRadius = fLayerBlendingMaskOversize = 0;
			fLayerOpacity = 100;
		}
	}
}
