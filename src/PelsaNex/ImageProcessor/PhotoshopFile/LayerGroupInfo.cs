
namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    /// <summary>
    /// A layer group info resource block. Resource ID is 1026.
    /// </summary>
    public class LayerGroupInfo : ImageResource
    {
        /// <summary>
        /// Empty constructor.
        /// </summary>
        public LayerGroupInfo ()
        {
        }
    }
}
