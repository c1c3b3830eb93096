/*
 * Runs the album's lifetime on the main form: menu actions create, open, save, close and rename an
 * album held in iCore. Every open passes through AlbumOpened and every close through CloseAlbum,
 * so the three thumbnail bars, the title and the recent list always follow the album. The five
 * recent paths live in GlobalConfiguration; AddRecentAlbum rewrites them, and UpdateRecentMenu
 * redraws the five menu items each time the Album menu opens. The bars are built once, share
 * ThumbnailStream for their images, and mark the project changed on delete, rotate and unlock.
 * CloseAlbum waits for any background page save before it releases the core.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PelsaNex.Controls.Containers;
using PelsaNex.Controls.Imaging;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils.Actions;
using PelsaNex.Utils.Design;

namespace EventAlbumMaker
{
    /// <summary>
    /// The album: new, open, save, close, properties and the five recent albums in the Album menu,
    /// and its pages, pictures and ornaments in three thumbnail bars.
    /// </summary>
    public partial class FormMain
    {
        /// <summary>
        /// The open album, or null when none; every album command checks it first.
        /// </summary>
        private CoreControl iCore;
        /// <summary>
        /// Positions in the action collection where the Unlock item and the first of the five
        /// recent items were added; UpdateRecentMenu uses iRecentMenuIndex as an index into the
        /// Album menu's drop-down items, so the menu items must follow the action order one to one.
        /// </summary>
        private int iRecentMenuIndex, iUnlockMenuIndex;
        private ThumbnailBar barPages, barPictures, barOrnaments;

        internal CoreControl Core { get { return iCore; } }

        partial void InitializeAlbumArea()
        {
            // Shared state for background page saves: the form they belong to, and a lock object
            // that is also handed to the Layers window.
            SavePageThread.MainForm = this;
            SavePageThread.FileNameSyncRootObj = new FileNameSyncRootObj();
            // InitializeWorkArea loops over these three fields to hook their load and preview
            // events, so they must exist before it runs.
            barPages = NewThumbnailBar();
            barPictures = NewThumbnailBar();
            barOrnaments = NewThumbnailBar();
        }

        private ThumbnailBar NewThumbnailBar()
        {
            // Each bar docks along the bottom as a 64-pixel strip of 56-pixel thumbnails.
            ThumbnailBar bar = new ThumbnailBar { Dock = DockStyle.Bottom, Height = 64, ThumbnailWidth = 56, ThumbnailHeight = 56 };
            // Each bar gets a lock object of its own rather than a shared one.
            bar.SetNewSyncRoot(new object());
            bar.OnGetDecryptedStreamForThumbnail += ThumbnailStream;
            bar.AddToListClick += (s, e) => AddFilesToAlbum((ThumbnailBar)s);
            // One handler marks the open album changed for delete, rotate and unlock; it does
            // nothing while no album is open.
            EventHandler changed = (s, e) => { if (iCore != null) iCore.Project.ProjectChanged = true; };
            bar.DeletePageClick += changed;
            bar.SimpleRotate_Click += changed;
            bar.UnlockClick += changed;
            // Unlock runs both handlers in the order added: it first marks the album changed, then
            // starts UnlockProject.
            bar.UnlockClick += (s, e) => UnlockProject();
            // The page commands act only when a thumbnail is selected.
            bar.saveTemplateAsJPGClick += (s, e) => { if (bar.SelectedFullPath != null) SavePageAsJpg(bar.SelectedFullPath); };
            bar.saveTemplateAsPSDClick += (s, e) => { if (bar.SelectedFullPath != null) SavePageAsPsd(bar.SelectedFullPath); };
            bar.EditPhotoshopClick += (s, e) => { if (bar.SelectedFullPath != null) EditInImageEditor(bar.SelectedFullPath); };
            bar.sendToLabClick += (s, e) => { if (bar.SelectedFullPath != null) SendToLab(bar.SelectedFullPath); };
            Controls.Add(bar);
            bar.CollectorThreadEnabled = true;
            return bar;
        }

        /// <summary>Connects the bars to the open album (pictures 0, ornaments 1, pages 2), or empties them.</summary>
        private void ConnectThumbnailBars()
        {
            // The array index is the connection type each bar is linked with: 0 pictures, 1
            // ornaments, 2 pages. AddFilesToAlbum reads the same numbers back from ConnectionType.
            ThumbnailBar[] bars = { barPictures, barOrnaments, barPages };
            for (int type = 0; type < 3; type++)
            {
                // Every bar is first disconnected, so it never stays tied to a core that was
                // closed or replaced. It is then reconnected to the new core, or its list is
                // emptied when there is none.
                bars[type].ConnectToCore(null, type);
                if (iCore != null)
                    bars[type].ConnectToCore(iCore, type);
                else
                    bars[type].FileDataList = null;
            }
        }

        /// <summary>
        /// A thumbnail's content: the decrypted copy in an encrypted album; a PSD page as its composite image.
        /// </summary>
        private Stream ThumbnailStream(string path)
        {
            // When StoredFile gives back a different path, that stored file is decrypted into the
            // stream; otherwise the file is read directly.
            string stored = StoredFile(path);
            Stream stream = stored != path ? Decryptor.LoadAndDecrypt(stored) : File.OpenRead(path);
            // Non-PSD content is returned as it is, and the caller owns and must close the stream.
            if (Path.GetExtension(path).ToLower() != ".psd")
                return stream;
            // For a PSD, the source stream is closed here once the composite has been rendered as
            // PNG into memory. Position is reset to 0 so the reader starts at the PNG header.
            using (stream)
            {
                BelrorelBitmap psd = new BelrorelBitmap();
                psd.LoadFromStream(stream, path, null);
                MemoryStream png = new MemoryStream();
                psd.SaveToStream(png, Path.ChangeExtension(path, ".png"), SaveFormat.Png, true, null);
                png.Position = 0;
                return png;
            }
        }

        /// <summary>The bar's Add: files chosen are copied into the album at the end of the bar's list; a name already there is left out.</summary>
        private void AddFilesToAlbum(ThumbnailBar bar)
        {
            if (iCore == null)
                return;
            // ConnectionType picks the element list: 0 gives pictures, 1 ornaments, and anything
            // else Template.
            CoreControl.cElementsInfo info = bar.ConnectionType == 0 ? iCore.Picture.Info : bar.ConnectionType == 1 ? iCore.Ornament.Info : iCore.Template.Info;
            // The filter is built from the list's extensions and used both as the shown text and
            // as the pattern. For example, ".jpg" and ".png" give "*.jpg;*.png".
            string patterns = string.Join(";", info.ExtensionList.ConvertAll(x => "*" + x).ToArray());
            using (OpenFileDialog d = new OpenFileDialog { Multiselect = true, Filter = info.CatName + " (" + patterns + ")|" + patterns })
            {
                if (d.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (string file in d.FileNames)
                    if (bar.ConnectionType == 0) iCore.Picture.Add(file);
                    else if (bar.ConnectionType == 1) iCore.Ornament.Add(file);
                    else iCore.Template.Add(file);
            }
            // Once the dialog returns OK, the album is marked changed and the bar reloads its list
            // from the core to show the added files.
            iCore.Project.ProjectChanged = true;
            bar.ReloadFromCore(null);
        }

        partial void AddAlbumActions(ActionCollection actions)
        {
            actions.Add(new ActionItem("&New album...", CategoryAlbum, Keys.Control | Keys.N, (s, e) => NewAlbum()));
            actions.Add(new ActionItem("&Open album...", CategoryAlbum, Keys.Control | Keys.O, (s, e) => OpenAlbum(null)));
            actions.Add(new ActionItem("&Save album", CategoryAlbum, Keys.Control | Keys.S, (s, e) => SaveAlbum()));
            actions.Add(new ActionItem("&Close album", CategoryAlbum, Keys.Control | Keys.W, (s, e) => CloseAlbum()));
            actions.Add(new ActionItem("Album &properties...", CategoryAlbum, Keys.None, (s, e) => ShowAlbumProperties()));
            actions.Add(new ActionItem("&Export as JPG...", CategoryAlbum, Keys.None, (s, e) => ExportAsJpg()));
            actions.Add(new ActionItem("Export page as JPG &thumbnail...", CategoryAlbum, Keys.None, (s, e) => ExportThumbnail()));
            // The count is taken before Unlock is added, so iUnlockMenuIndex is Unlock's own
            // index.
            iUnlockMenuIndex = actions.Count;
            actions.Add(new ActionItem("&Unlock project...", CategoryAlbum, Keys.None, (s, e) => UnlockProject()));
            // The five recent items follow right after Unlock; UpdateRecentMenu replaces their
            // text.
            iRecentMenuIndex = actions.Count;
            for (int i = 0; i < 5; i++)
            {
                // slot copies the loop variable so each lambda keeps its own entry number. The
                // path itself is read from RecentAlbums when the item is clicked, not when the
                // item is made.
                int slot = i;
                actions.Add(new ActionItem((slot + 1) + " ", CategoryAlbum, Keys.None, (s, e) => OpenAlbum(RecentAlbums[slot])));
            }
            // The recent items are refreshed each time the Album menu opens, so they always show
            // the current GlobalConfiguration values.
            iCategoryMenus[CategoryAlbum].DropDownOpening += (s, e) => UpdateRecentMenu();
        }

        private static string[] RecentAlbums
        {
            get
            {
                // A new array of the five stored paths, most recent first; an empty string marks
                // an unused slot.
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
                // The "&" makes the slot digit the item's access key; items for empty slots are
                // hidden.
                item.Text = "&" + (i + 1) + " " + recent[i];
                item.Visible = recent[i].Length > 0;
            }
        }

        private void AddRecentAlbum(string path, string removed = null)
        {
            List<string> recent = new List<string>(RecentAlbums);
            // removed is an album's old path after a rename and is matched exactly, while path
            // below is matched ignoring case.
            recent.Remove(removed);
            // Example: stored [A, B, "", "", ""] and path B. The blanks and B are removed, B is
            // inserted first to give [B, A], and five blanks pad the list. The five writes then
            // store [B, A, "", "", ""]; with six real entries the last one falls off.
            recent.RemoveAll(x => x.Length == 0 || string.Equals(x, path, StringComparison.OrdinalIgnoreCase));
            recent.Insert(0, path);
            recent.AddRange(new[] { "", "", "", "", "" });
            GlobalConfiguration.RecentAlbum1 = recent[0];
            GlobalConfiguration.RecentAlbum2 = recent[1];
            GlobalConfiguration.RecentAlbum3 = recent[2];
            GlobalConfiguration.RecentAlbum4 = recent[3];
            GlobalConfiguration.RecentAlbum5 = recent[4];
            UpdateRecentMenu();
        }

        private string AlbumFilePath
        {
            get { return iCore.FileName; }
        }

        /// <summary>A name the album's folder and file can take (New album and Album properties).</summary>
        internal static bool IsAlbumName(string name)
        {
            // Only characters invalid in a file name are refused; an empty name passes here, so
            // callers check its length themselves.
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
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
                // name takes the trimmed text only after the dialog returned OK. Cancel, an empty
                // name or invalid characters all end without a message.
                if (f.ShowDialog(this) != DialogResult.OK || (name = tbName.Text.Trim()).Length == 0 || !IsAlbumName(name))
                    return;
                // The album gets a folder of its own name inside the chosen folder, with its file
                // inside that. For example, folder D:\A and name Trip give D:\A\Trip\Trip.Evnedex.
                string dir = tbFolder.Text.TrimEnd('\\', '/') + @"\" + name;
                if (File.Exists(dir + @"\" + name + ".Evnedex"))
                {
                    MessageBox.Show(this, "An album of this name is already in this folder.", Text);
                    return;
                }
                // The current album is closed only after the checks pass, so a refused name leaves
                // it open.
                CloseAlbum();
                Directory.CreateDirectory(dir);
                // Encryption is set on the new folder before the core is made and the project is
                // created in it.
                Save.SetEncryption(dir, chkEncrypt.Checked);
                iCore = new ZallefenCoreControl();
                // The new project takes its size, DPI and units from the GlobalConfiguration
                // wizard settings.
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
            // A null path asks the user for an album file; the recent items pass their stored path
            // instead.
            if (path == null)
                using (OpenFileDialog d = new OpenFileDialog { Filter = "Albums (*.Evnedex)|*.Evnedex" })
                {
                    if (d.ShowDialog(this) != DialogResult.OK)
                        return;
                    path = d.FileName;
                }
            // A path whose file is gone is reported, and the album already open stays open.
            if (!File.Exists(path))
            {
                MessageBox.Show(this, "The album " + path + " is not there.", Text);
                return;
            }
            // The old album is closed before loading, so a load that fails leaves no album open.
            CloseAlbum();
            CoreControl core = new ZallefenCoreControl();
            if (core.ProjectLoad(path) != CoreControl.ReturnState.OK)
            {
                // A core that failed to load is disposed and never becomes iCore.
                core.Dispose();
                return;
            }
            iCore = core;
            AlbumOpened();
        }

        private void AlbumOpened()
        {
            // NewAlbum and OpenAlbum both call this with iCore already set. It puts the album
            // first in the recent list, hooks encryption of saved files, connects the bars and
            // sets the title.
            AddRecentAlbum(AlbumFilePath);
            iCore.EncryptAndSave += (src, dest) => Encryptor.LoadEncryptAndSave(src, dest);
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
            // The modification time is stamped just before ProjectSave, so the save can include
            // it.
            iCore.Project.ProjectLastModificationTime = DateTime.Now;
            iCore.ProjectSave();
            AddRecentAlbum(AlbumFilePath);
        }

        /// <summary>
        /// Saves and closes the album.
        /// </summary>
        internal void CloseAlbum()
        {
            // Polls every 50 ms until any background page save has finished, even with no album
            // open, so that save never runs against a closed core.
            while (SavePageThread.IsRunning)
                System.Threading.Thread.Sleep(50);
            if (iCore == null)
                return;
            iCore.ProjectClose();
            // AlbumFilePath reads iCore, so the recent list is updated before iCore is cleared.
            AddRecentAlbum(AlbumFilePath);
            // iCore is cleared and the bars disconnected before the core is disposed, so nothing
            // reaches a disposed core through them.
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
            // The old path is kept to detect a rename, because FormProperties can change the
            // album's name, and with it the file path, through coreLink.
            string oldPath = AlbumFilePath;
            using (FormProperties f = new FormProperties { coreLink = iCore })
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    if (AlbumFilePath != oldPath)
                    {
                        //nowa nazwa: plik albumu zapisany pod nia, stary usuniety
                        iCore.ProjectSave();
                        File.Delete(oldPath);
                        // The old path is dropped from the recent list and the new one is put
                        // first.
                        AddRecentAlbum(AlbumFilePath, oldPath);
                    }
                    UpdateAlbumTitle();
                }
        }

        partial void OnAlbumAreaClosing(FormClosingEventArgs e)
        {
            // Nothing is closed when another handler has already cancelled the form's closing.
            if (!e.Cancel)
                CloseAlbum();
        }
    }
}
