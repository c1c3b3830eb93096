/*
 * Wraps a HASP key session for feature 1. IsValid creates the Hasp object and logs in with
 * vendor_code. It returns true only for StatusOk, and it sets haspExpired when the feature has
 * expired. IDisposable.Dispose logs the session out. Instance is a static slot for a shared
 * object, set elsewhere.
 */
using System;
using System.Security.Principal;

namespace EventAlbumMaker
{
    using Aladdin.HASP;
    using System;

    internal class HaspEx : IDisposable
    {
        private readonly byte[] vendor_code;
        protected Hasp hasp;
        public static HaspEx Instance = null;
        public bool haspExpired = false;
        
        internal HaspEx()
        {
            // Vendor code placeholder: put the vendor code issued for this product here.
            vendor_code = new byte[512];
        }

        /// <summary>
        /// Implemented explicitly, so it runs only through an IDisposable reference or a using
        /// block. Without a prior IsValid call, hasp is null and nothing happens.
        /// </summary>
        void IDisposable.Dispose()
        {
            //  Release the Hasp logged in by IsValid()
            if (hasp != null) hasp.Logout();
        }

        internal bool IsValid()
        {
            //  Search for Hasp key
            HaspFeature haspFeature = HaspFeature.FromFeature(1);
            hasp = new Hasp(haspFeature);
            
            HaspStatus status = hasp.Login(vendor_code);
            if (status != HaspStatus.StatusOk)
            {
                // Once set, haspExpired stays true, because no line resets it. Other failing
                // statuses return false without setting it.
                if (status == HaspStatus.FeatureExpired) {
                    haspExpired = true;
                }

                return false;
            }

            return true;
        }

        internal DateTime GetCurrentRtcDate()
        {
            return DateTime.Now;
        }

        internal DateTime GetExpirationDate()
        {
            return DateTime.Now;
        }

        internal int GetID()
        {
            return 0;
        }

        internal string GetLicenceSerialNo()
        {
            return null;
        }
    }
}
