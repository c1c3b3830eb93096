using System.Windows.Forms;
using System.Drawing.Design;

namespace PelsaNex.Controls.Containers
{
    /// <summary>Holds the Syncronisation Singleton object</summary>
    public class FileNameSyncRootObj
    {
        /// <summary>Full absolute filename</summary>
        public string FilePath;
    }

} // ...End of NS PelsaNex.Controls.Containers
