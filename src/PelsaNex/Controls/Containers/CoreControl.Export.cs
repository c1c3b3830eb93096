using System.Collections.Generic;
using PelsaNex.Controls.DataGridViews;
using PelsaNex.Utils;
using PelsaNex.Utils.Design;

namespace PelsaNex.Controls.Containers
{
    /// <summary>
    /// What the export and unlock forms read from the album.
    /// </summary>
    public partial class CoreControl
    {
        private DGVAnim iSingleStrip;

        public ModuleData ModuleData { get { return iThisModule ?? (iThisModule = new ModuleData()); } }

        /// <summary>The album file, <c>ProjectDir\ProjectName.Evnedex</c>.</summary>
        public string FileName { get { return Project.ProjectDir + @"\" + Project.ProjectName + ".Evnedex"; } }

        /// <summary>Paths of the album's page files on disk (with the encryption suffix where the album is encrypted), in album order.</summary>
        public List<string> PageFiles
        {
            get
            {
                var files = new List<string>();
                for (int nr = 0; nr < Template.iTemplateList.Count; nr++)
                    if (!Template.iTemplateList[nr].IsDeleted)
                        files.Add(Template.InProjectFullPath(nr) + (Save.EncryptionOn(Project.ProjectDir) ? Save.ENCRYPTED : ""));
                return files;
            }
        }

        /// <summary>A strip over the album's pages, made anew when the last one was written out.</summary>
        public DGVAnim SingleStrip
        {
            get
            {
                if (iSingleStrip == null || !iSingleStrip.ExplodeAlbum)
                    iSingleStrip = new DGVAnim(PageFiles) { ExplodeAlbum = true };
                return iSingleStrip;
            }
        }

        /// <summary>Refreshes the page list after the strip was written out.</summary>
        public void BenchDGVDoWork()
        {
            Template.CreateFileDataList();
        }
    }
}
