
namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    /// <summary>
    /// An IPTC-NAA resource block. Contains IPTC-NAA record information.
    /// </summary>
    public class IPTC_NAA : ImageResource
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public IPTC_NAA ()
        {
            
        }
    }
}
