using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PelsaNex.ImageProcessor;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils.Design;

namespace EventAlbumMaker
{
    /// <summary>
    /// Export and hand-off jobs of the main window: JPG export, thumbnail, save as JPG/PSD, unlock,
    /// the image editor and the lab sender.
    /// </summary>
    public partial class FormMain
    {
        /// <summary>The page shown in the work area, flattened, or null when none is shown.</summary>
        internal BelrorelBitmap BelrorelBitmap
        {
            get
            {
                return imageBoxMain.DisplayBitmap == null ? null
                    : BelrorelBitmap.CreateFromDotNetBitmapWrapper(new DotNetBitmapWrapper(new System.Drawing.Bitmap(imageBoxMain.DisplayBitmap)), BelrorelPixelFormat.Format24bppRgb);
            }
        }

        /// <summary>Album menu: every page of the album as a JPG into a chosen folder.</summary>
        internal void ExportAsJpg()
        {
            if (Core == null)
                return;
            using (var form = new FormExportAsJPG(Core))
            {
                form.tbExportDirectory.Text = GlobalConfiguration.ExportAsJPGLastPath;
                form.ShowDialog(this);
            }
        }

        /// <summary>Album menu: the work area's page, shrunk, into a chosen JPG file.</summary>
        internal void ExportThumbnail()
        {
            if (imageBoxMain.DisplayBitmap == null)
                return;
            using (var dlg = new SaveFileDialog { Filter = "JPG (*.jpg)|*.jpg", FileName = Path.GetFileNameWithoutExtension(iWorkAreaPagePath) + ".jpg" })
            using (var form = new FormExportAsJPGThumbnail(Core) { mainForm = this, fFileDialog = dlg })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    form.ShowDialog(this);
        }

        /// <summary>The file a bar's page is kept in: in an encrypted album, the one with the encryption suffix.</summary>
        private static string StoredFile(string pagePath)
        {
            return File.Exists(pagePath + Save.ENCRYPTED) ? pagePath + Save.ENCRYPTED : pagePath;
        }

        /// <summary>Pages bar, "Save as JPG".</summary>
        internal void SavePageAsJpg(string pagePath)
        {
            using (var form = new FormSaveAsJpg(Core) { TemplateSrcPath = StoredFile(pagePath) })
            {
                form.tbExportDirectory.Text = GlobalConfiguration.ExportAsJPGLastPath;
                form.ShowDialog(this);
            }
        }

        /// <summary>Pages bar, "Save as PSD": a plain PSD copy of the page into a chosen file.</summary>
        internal void SavePageAsPsd(string pagePath)
        {
            using (var dlg = new SaveFileDialog { Filter = "PSD (*.psd)|*.psd", FileName = Path.GetFileName(Exporter.ConstExportedFileName(pagePath, "")) })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    using (BelrorelBitmap bmp = ImageProcess.LoadPage(StoredFile(pagePath), Core, true))
                        bmp.SaveToFile(dlg.FileName);
        }

        /// <summary>Album menu and pages bar, "Unlock": plain copies of the pages into a chosen folder.</summary>
        internal void UnlockProject()
        {
            if (Core == null)
                return;
            using (var dlg = new FolderBrowserDialog { SelectedPath = GlobalConfiguration.UnlockProjectLastPath })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    GlobalConfiguration.UnlockProjectLastPath = dlg.SelectedPath;
                    using (var form = new FormUnlockProject(Core))
                        form.ShowDialog(this);
                }
        }

        /// <summary>
        /// Pages bar, "Edit": the page (a plain copy beside it when the album is encrypted) goes to
        /// the image editor; the album's folder watcher takes the edited file back.
        /// </summary>
        internal void EditInImageEditor(string pagePath)
        {
            string stored = StoredFile(pagePath);
            if (stored != pagePath)
                File.WriteAllBytes(pagePath, Save.Decrypt(File.ReadAllBytes(stored)));
            Process.Start(GlobalConfiguration.AdobePhotoshopPath, "\"" + pagePath + "\"");
            new FormExportingToPhotoshop(Path.GetFileName(pagePath)).Show(this);
        }

        /// <summary>Picture bar, "send to lab": the sender gets the file (an encrypted album's as a decrypted copy in the temporary folder) and the wait window stays until it is done.</summary>
        internal void SendToLab(string path)
        {
            string stored = StoredFile(path);
            if (stored != path)
                Decryptor.LoadDecryptAndSave(stored, path = Exporter.ConstExportedFileName(path, Path.GetTempPath()));
            Process.Start(GlobalConfiguration.SenderPath, "\"" + path + "\"");
            using (var form = new FormImportingFromSender())
                form.ShowDialog(this);
        }
    }
}
