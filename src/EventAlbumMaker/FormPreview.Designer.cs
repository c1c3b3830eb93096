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
using System.ComponentModel;

using PelsaNex.Utils;
using PelsaNex.Utils.Debugging;

namespace EventAlbumMaker
{
	partial class FormPreview : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components; 

		protected override void Dispose(bool disposing)
		{
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
    }
}
