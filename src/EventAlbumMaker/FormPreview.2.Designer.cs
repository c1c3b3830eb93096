using System.Windows.Forms;
using System.Drawing.Imaging;

using USERSOFTServLib;
using UserSoftServlibProject;
using UserProjectPackageLib;
using ModulePackageLib;
using UserModulePackageLib;
using CollageMakerLib;
using UserJobPackageLib;
using AlbumPackageLib;
using VipErrorPackageLib;
using PackageDefinitionsLib;
using PackageUtilities;

using PelsaNex.Utils;
using PelsaNex.Utils.Debugging;

namespace EventAlbumMaker
{
	public partial class FormPreview : Form
	{
        public PictureBox iPreviewForm = null;

        public FormPreview()
        {
        }
    }
}
