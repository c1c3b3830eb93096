using System.Globalization;

namespace PelsaNex.Utils
{
    /// <summary>
    /// Values shared by the whole program.
    /// </summary>
    public static class MakerGlobals
    {
        /// <summary>Culture for numbers shown the same way whatever the user's settings.</summary>
        public static readonly CultureInfo UsCulture = new CultureInfo("en-US");
    }

    public static class BelrorelMaths
    {
        /// <summary>Value limited to min..max.</summary>
        public static int Clip(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }
}
