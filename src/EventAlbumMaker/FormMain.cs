using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PelsaNex.Utils.Actions;

namespace EventAlbumMaker
{
    /// <summary>
    /// The main window: the menus built from EventAlbumMakerApplication.Actions, and the window
    /// placement kept in GlobalConfiguration. Each area adds its actions in its own part of the
    /// class.
    /// </summary>
    public partial class FormMain : Form
    {
        // Captions of the five action categories (GlobalStrings keeps its own texts hidden).
        internal const string CategoryAlbum = "&Album";
        internal const string CategoryApplication = "A&pplication";
        internal const string CategoryView = "&View";
        internal const string CategoryLayers = "&Layers";
        internal const string CategoryLayerEdit = "Layer &edit";

        private MenuStrip menuMain;
        private readonly Dictionary<string, ToolStripMenuItem> iCategoryMenus = new Dictionary<string, ToolStripMenuItem>();

        public FormMain()
        {
            InitializeComponent();
            InitializeAlbumArea();
            InitializeWorkArea();
            BuildActions();
            StartApplication();
        }

        // Each area sets up its controls in its own part of the class.
        partial void InitializeAlbumArea();
        partial void InitializeWorkArea();
        partial void OnAlbumAreaClosing(FormClosingEventArgs e);

        private void InitializeComponent()
        {
            this.menuMain = new MenuStrip();
            this.SuspendLayout();
            this.menuMain.Name = "menuMain";
            this.Controls.Add(this.menuMain);
            this.MainMenuStrip = this.menuMain;
            this.ClientSize = new Size(1024, 700);
            this.Name = "FormMain";
            this.Text = "EventAlbumMaker " + EventAlbumMakerApplication.VersionNoRevision;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fills EventAlbumMakerApplication.Actions anew (the window is made again on a restart)
        /// and makes a menu item for each action under its category.
        /// </summary>
        private void BuildActions()
        {
            ActionCollection actions = EventAlbumMakerApplication.Actions;
            actions.Clear();
            foreach (string category in new[] { CategoryAlbum, CategoryApplication, CategoryView, CategoryLayers, CategoryLayerEdit })
            {
                ToolStripMenuItem menu = new ToolStripMenuItem(category);
                iCategoryMenus.Add(category, menu);
                menuMain.Items.Add(menu);
            }
            AddAlbumActions(actions);
            actions.Add(new ActionItem("E&xit", CategoryAlbum, Keys.Alt | Keys.F4, (sender, e) => Close()));
            AddApplicationActions(actions);
            AddViewActions(actions);
            AddLayersActions(actions);
            AddLayerEditActions(actions);
            foreach (ActionItem action in actions)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(action.Caption, null, action.Handler);
                item.ShortcutKeys = action.ShortcutKeys;
                iCategoryMenus[action.Category].DropDownItems.Add(item);
            }
        }

        partial void AddAlbumActions(ActionCollection actions);
        partial void AddApplicationActions(ActionCollection actions);
        partial void AddViewActions(ActionCollection actions);
        partial void AddLayersActions(ActionCollection actions);
        partial void AddLayerEditActions(ActionCollection actions);

        /// <summary>
        /// Closes the window so that Program makes it again, e.g. in a new language.
        /// </summary>
        internal void Restart()
        {
            this.DialogResult = DialogResult.Retry;
            Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            // A width of 0 means no placement was kept yet: the window keeps its own size.
            if (GlobalConfiguration.AppWindowWidth > 0 && GlobalConfiguration.AppWindowHeight > 0)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Bounds = new Rectangle(GlobalConfiguration.AppWindowLeft, GlobalConfiguration.AppWindowTop,
                                            GlobalConfiguration.AppWindowWidth, GlobalConfiguration.AppWindowHeight);
            }
            if (GlobalConfiguration.AppWindowMaximized)
                this.WindowState = FormWindowState.Maximized;
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            OnAlbumAreaClosing(e);
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Rectangle bounds = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
            GlobalConfiguration.AppWindowMaximized = this.WindowState == FormWindowState.Maximized;
            GlobalConfiguration.AppWindowLeft = bounds.Left;
            GlobalConfiguration.AppWindowTop = bounds.Top;
            GlobalConfiguration.AppWindowWidth = bounds.Width;
            GlobalConfiguration.AppWindowHeight = bounds.Height;
            base.OnFormClosed(e);
        }
    }
}
