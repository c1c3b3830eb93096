using System.Globalization;

namespace PelsaNex.Classes.Util
{
    /// <summary>
    /// Zoom ratios as text.
    /// </summary>
    public class UtilZoom
    {
        /// <summary>A ratio (1.0 = original size) as a percent text, e.g. "150%".</summary>
        public string ToPercent(float ratio)
        {
            return (ratio * 100.0f).ToString("0", CultureInfo.CurrentCulture) + "%";
        }
    }
}
