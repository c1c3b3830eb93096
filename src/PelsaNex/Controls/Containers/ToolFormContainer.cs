using System.Windows.Forms;

namespace PelsaNex.Controls.Containers
{
    /// <summary>
    /// Area of the image box in which tool forms dock.
    /// </summary>
    public class ToolFormContainer : Panel
    {
    }
}
