
namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    /// <summary>
    /// A layer state info resource block. Identifies current layer. Resource ID is 1024.
    /// </summary>
    public class LayerStateInfo : ImageResource
    {
        /// <summary>
        /// Empty constructor.
        /// </summary>
        public LayerStateInfo ()
        {
            
        }
    }
}
