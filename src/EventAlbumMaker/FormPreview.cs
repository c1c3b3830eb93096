/*
 * A preview window whose constructor builds its controls through InitializeComponent; pbPreview
 * starts out null.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

using PelsaNex.Utils;
using PelsaNex.Utils.Debugging;

namespace EventAlbumMaker
{
	public partial class FormPreview : Form
	{
        public PictureBox pbPreview = null;

        public FormPreview()
        {
            InitializeComponent();
        }
    }
}
