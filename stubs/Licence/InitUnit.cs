// Stand-in for the outside licence library PelsaNex.Licence.LIC1 (not to be had here).
// It sets nothing up and finds no licence.
namespace PelsaNex.Licence.LIC1.InitUnit
{
    public static class InitUnit
    {
        /// <summary>
        /// Initialises the licence API; here there is no licence to find.
        /// </summary>
        public static bool safeLicenseAPIMethod()
        {
            return false;
        }
    }
}
