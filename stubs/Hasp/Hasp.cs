// Stand-in for the outside HASP dongle API (Aladdin.HASP): no dongle is ever found.
namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk,
        FeatureExpired,
        HaspNotFound
    }

    public class HaspFeature
    {
        private HaspFeature() { }

        public static HaspFeature FromFeature(int feature)
        {
            return new HaspFeature();
        }
    }

    public class Hasp
    {
        public Hasp(HaspFeature feature) { }

        /// <summary>
        /// There is no key to log in to.
        /// </summary>
        public HaspStatus Login(byte[] vendorCode)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus Logout()
        {
            return HaspStatus.HaspNotFound;
        }
    }
}
