using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PelsaNex.Controls.Containers;
using PelsaNex.Utils.Actions;
using PelsaNex.Utils.Design;

namespace EventAlbumMaker
{
    /// <summary>
    /// The album: new, open, save, close, properties and the five recent albums in the Album menu.
    /// </summary>
    public partial class FormMain
    {
        private CoreControl iCore;
        private int iRecentMenuIndex;

        internal CoreControl Core { get { return iCore; } }

        partial void InitializeAlbumArea()
        {
            InitializeThumbnailBars();
        }

        partial void InitializeThumbnailBars();
        partial void ConnectThumbnailBars();

        partial void AddAlbumActions(ActionCollection actions)
        {
            actions.Add(new ActionItem("&New album...", CategoryAlbum, Keys.Control | Keys.N, (s, e) => NewAlbum()));
            actions.Add(new ActionItem("&Open album...", CategoryAlbum, Keys.Control | Keys.O, (s, e) => OpenAlbum(null)));
            actions.Add(new ActionItem("&Save album", CategoryAlbum, Keys.Control | Keys.S, (s, e) => SaveAlbum()));
            actions.Add(new ActionItem("&Close album", CategoryAlbum, Keys.Control | Keys.W, (s, e) => CloseAlbum()));
            actions.Add(new ActionItem("Album &properties...", CategoryAlbum, Keys.None, (s, e) => ShowAlbumProperties()));
            actions.Add(new ActionItem("&Export as JPG...", CategoryAlbum, Keys.None, (s, e) => ExportAsJpg()));
            actions.Add(new ActionItem("Export page as JPG &thumbnail...", CategoryAlbum, Keys.None, (s, e) => ExportThumbnail()));
            actions.Add(new ActionItem("&Unlock project...", CategoryAlbum, Keys.None, (s, e) => UnlockProject()));
            iRecentMenuIndex = actions.Count;
            for (int i = 0; i < 5; i++)
            {
                int slot = i;
                actions.Add(new ActionItem((slot + 1) + " ", CategoryAlbum, Keys.None, (s, e) => OpenAlbum(RecentAlbums[slot])));
            }
            iCategoryMenus[CategoryAlbum].DropDownOpening += (s, e) => UpdateRecentMenu();
        }

        private static string[] RecentAlbums
        {
            get
            {
                return new[] { GlobalConfiguration.RecentAlbum1, GlobalConfiguration.RecentAlbum2, GlobalConfiguration.RecentAlbum3,
                               GlobalConfiguration.RecentAlbum4, GlobalConfiguration.RecentAlbum5 };
            }
        }

        private void UpdateRecentMenu()
        {
            string[] recent = RecentAlbums;
            for (int i = 0; i < 5; i++)
            {
                ToolStripItem item = iCategoryMenus[CategoryAlbum].DropDownItems[iRecentMenuIndex + i];
                item.Text = "&" + (i + 1) + " " + recent[i];
                item.Visible = recent[i].Length > 0;
            }
        }

        private static void AddRecentAlbum(string path)
        {
            List<string> recent = new List<string>(RecentAlbums);
            recent.RemoveAll(x => x.Length == 0 || string.Equals(x, path, StringComparison.OrdinalIgnoreCase));
            recent.Insert(0, path);
            recent.AddRange(new[] { "", "", "", "", "" });
            GlobalConfiguration.RecentAlbum1 = recent[0];
            GlobalConfiguration.RecentAlbum2 = recent[1];
            GlobalConfiguration.RecentAlbum3 = recent[2];
            GlobalConfiguration.RecentAlbum4 = recent[3];
            GlobalConfiguration.RecentAlbum5 = recent[4];
        }

        private string AlbumFilePath
        {
            get { return iCore.Project.ProjectDir + @"\" + iCore.Project.ProjectName + ".Evnedex"; }
        }

        private void NewAlbum()
        {
            using (Form f = new Form { Text = "New album", FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false,
                                       StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(420, 150) })
            {
                TextBox tbName = new TextBox { Location = new Point(110, 12), Width = 300, Text = "Album" };
                TextBox tbFolder = new TextBox { Location = new Point(110, 42), Width = 260, Text = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) };
                Button btnBrowse = new Button { Location = new Point(375, 41), Width = 35, Text = "..." };
                CheckBox chkEncrypt = new CheckBox { Location = new Point(110, 72), AutoSize = true, Text = "Encrypt the album's files" };
                Button btnOK = new Button { Location = new Point(254, 112), Text = "OK", DialogResult = DialogResult.OK };
                Button btnCancel = new Button { Location = new Point(335, 112), Text = "Cancel", DialogResult = DialogResult.Cancel };
                btnBrowse.Click += (s, e) =>
                {
                    using (FolderBrowserDialog d = new FolderBrowserDialog { SelectedPath = tbFolder.Text })
                        if (d.ShowDialog(f) == DialogResult.OK) tbFolder.Text = d.SelectedPath;
                };
                f.Controls.AddRange(new Control[] { new Label { Text = "Album name:", Location = new Point(10, 15), AutoSize = true }, tbName,
                                                    new Label { Text = "Folder:", Location = new Point(10, 45), AutoSize = true }, tbFolder, btnBrowse,
                                                    chkEncrypt, btnOK, btnCancel });
                f.AcceptButton = btnOK;
                f.CancelButton = btnCancel;
                string name = tbName.Text;
                if (f.ShowDialog(this) != DialogResult.OK || (name = tbName.Text.Trim()).Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    return;
                string dir = tbFolder.Text.TrimEnd('\\', '/') + @"\" + name;
                if (File.Exists(dir + @"\" + name + ".Evnedex"))
                {
                    MessageBox.Show(this, "An album of this name is already in this folder.", Text);
                    return;
                }
                CloseAlbum();
                Directory.CreateDirectory(dir);
                Save.SetEncryption(dir, chkEncrypt.Checked);
                iCore = new CoreControl();
                iCore.Project.ProjectWidth = GlobalConfiguration.WizardWidth;
                iCore.Project.ProjectHeight = GlobalConfiguration.WizardHeight;
                iCore.Project.ProjectDPI = GlobalConfiguration.WizardDPI;
                iCore.Project.ProjectUnits = GlobalConfiguration.WizardUnit;
                iCore.ProjectNew(dir, name);
                AlbumOpened();
            }
        }

        internal void OpenAlbum(string path)
        {
            if (path == null)
                using (OpenFileDialog d = new OpenFileDialog { Filter = "Albums (*.Evnedex)|*.Evnedex" })
                {
                    if (d.ShowDialog(this) != DialogResult.OK)
                        return;
                    path = d.FileName;
                }
            if (!File.Exists(path))
            {
                MessageBox.Show(this, "The album " + path + " is not there.", Text);
                return;
            }
            CloseAlbum();
            CoreControl core = new CoreControl();
            if (core.ProjectLoad(path) != CoreControl.ReturnState.OK)
            {
                core.Dispose();
                return;
            }
            iCore = core;
            AlbumOpened();
        }

        private void AlbumOpened()
        {
            AddRecentAlbum(AlbumFilePath);
            ConnectThumbnailBars();
            UpdateAlbumTitle();
        }

        private void UpdateAlbumTitle()
        {
            this.Text = "EventAlbumMaker " + EventAlbumMakerApplication.VersionNoRevision + (iCore != null ? " - " + iCore.Project.ProjectName : "");
        }

        internal void SaveAlbum()
        {
            if (iCore == null)
                return;
            iCore.Project.ProjectLastModificationTime = DateTime.Now;
            iCore.ProjectSave();
            AddRecentAlbum(AlbumFilePath);
        }

        /// <summary>
        /// Saves and closes the album.
        /// </summary>
        internal void CloseAlbum()
        {
            if (iCore == null)
                return;
            iCore.ProjectClose();
            AddRecentAlbum(AlbumFilePath);
            CoreControl core = iCore;
            iCore = null;
            ConnectThumbnailBars();
            core.Dispose();
            UpdateAlbumTitle();
        }

        private void ShowAlbumProperties()
        {
            if (iCore == null)
                return;
            using (FormProperties f = new FormProperties { coreLink = iCore })
                if (f.ShowDialog(this) == DialogResult.OK)
                    UpdateAlbumTitle();
        }

        partial void OnAlbumAreaClosing(FormClosingEventArgs e)
        {
            if (!e.Cancel)
                CloseAlbum();
        }
    }
}
