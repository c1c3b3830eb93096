using System;

namespace PelsaNex.Controls.Containers
{
    /// <summary>
    /// What the thumbnail bars ask of the core: the page in edition, the album shown and a change of the whole core.
    /// </summary>
    public partial class CoreControl
    {
        public event EventHandler GlobalCoreChanged;

        internal void RaiseGlobalCoreChanged()
        {
            if (GlobalCoreChanged != null)
                GlobalCoreChanged(this, EventArgs.Empty);
        }

        /// <summary>The active page (null when the album has none).</summary>
        public cSingleElement SelectedTemplate
        {
            get { return Template.ActiveTemplate >= 0 && Template.ActiveTemplate < Template.iTemplateList.Count ? Template.iTemplateList[Template.ActiveTemplate] : null; }
        }

        public ZallefenProject SelectedProject
        {
            get { return Project as ZallefenProject; }
        }
    }

    /// <summary>The program's core: its album carries the order data a lab report shows.</summary>
    public class ZallefenCoreControl : CoreControl
    {
        public ZallefenCoreControl()
        {
            Project = new ZallefenProject();
        }
    }

    public class ZallefenProject : CoreControl.cProject
    {
        public string OwnerID { get; set; }
        public string OwnerName { get; set; }
        public string CustomerName { get; set; }
        public string FairAddress { get; set; }
        public string LabNumber { get; set; }
    }
}
