using System.Drawing;

namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    /// <summary>
    /// A photoshop 5.0 Generated Preview/Image Well resource block.
    /// </summary>
    public class PsdPreview
    {
        /// <summary>
        /// Empty constructor.
        /// </summary>
        public PsdPreview ()
        {
            
        }
    }
}
