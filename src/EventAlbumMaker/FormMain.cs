using System.Windows.Forms;

namespace EventAlbumMaker
{
    /// <summary>
    /// The main window.
    /// </summary>
    public class FormMain : Form
    {
    }
}
