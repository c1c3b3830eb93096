// Stand-in for the outside control library Pixel.Controls: a notebook of tab-less pages,
// of which only the selected one is shown.
using System.Windows.Forms;

namespace Pixel.Controls
{
    public class Notebook : Panel
    {
        private NotebookPage fSelectedPage;

        public NotebookPage SelectedPage
        {
            get { return fSelectedPage; }
            set
            {
                fSelectedPage = value;
                foreach (Control page in Controls)
                    page.Visible = page == value;
            }
        }
    }

    public class NotebookPage : Panel
    {
        public NotebookPage()
        {
            Dock = DockStyle.Fill;
        }
    }
}
