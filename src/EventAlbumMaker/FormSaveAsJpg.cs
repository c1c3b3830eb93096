namespace EventAlbumMaker
{
    using System.Drawing.Imaging;
    using System.ComponentModel;
    using System.IO;

    using PelsaNex.Controls.Containers;
    using PelsaNex.Lng;
    using System.Windows.Forms;

    /// <summary>
    /// Derived class for saving any kinds of files as JPG s
    /// </summary>
    public class FormSaveAsJpg : FormExportAsJPG
    {
        /// <summary>
        /// Path to template which will be used for save
        /// </summary>
        public string TemplateSrcPath;

        /// <summary>
        /// Separate from the base class's container because a private field in the base class is
        /// not visible here.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormSaveAsJpg()
        {
            InitializeComponent();
            LangInit();
        }

        /// <summary>
        /// Construct this form having core control reference
        /// </summary>
        /// <param name="coreControl">CoreControl for refer</param>
        public FormSaveAsJpg(CoreControl coreControl) : base(coreControl)
        {
            InitializeComponent();
            LangInit();
        }

        #endregion

        /// <summary>
        /// This private LangInit hides the base class one; each class runs its own.
        /// </summary>
        private void LangInit()
        {
            this.Text = Lng.GetLocalString(this, "FormSaveAsJpg", "Save as JPG");
        }

        /// <summary>
        /// Main Virtual function used by base class for doing exporting...
        /// </summary>
        protected override void WorkerVirtualMethod()
        {
            ExportPages(new[] { TemplateSrcPath });
        }

        /// <summary>
        /// Disposes all created components
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Only the container is created here. All visible controls come from FormExportAsJPG, so
        /// this form shows the base layout unchanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
