namespace EventAlbumMaker
{
    /// <summary>
    /// Units a ruler shows.
    /// </summary>
    public enum RulerUnits
    {
        Inches,
        Metric
    }

    /// <summary>
    /// Direction a ruler is drawn in.
    /// </summary>
    public enum RulerOrientation
    {
        Horizontal,
        Vertical
    }

    public static class RulerUnitsExtensions
    {
        /// <summary>
        /// How many of baseUnits one of units is (centimetres in an inch: 2.54).
        /// </summary>
        public static double NormalizationConstant(this RulerUnits units, RulerUnits baseUnits)
        {
            if (units == baseUnits)
                return 1.00;
            return units == RulerUnits.Inches ? 2.54 : 1 / 2.54;
        }

        /// <summary>
        /// A value in these units as a short label.
        /// </summary>
        public static string ToString(this RulerUnits units, double value)
        {
            return value.ToString(units == RulerUnits.Inches ? "0\"" : "0", PelsaNex.Utils.MakerGlobals.UsCulture);
        }
    }
}
