/*
 * Tests export, unlock, editing in the image editor, saving and sending to the lab.
 * AlbumOfTwoPages builds a two-page album of solid-colour PNGs, encrypted or not, with the
 * configuration in the same temporary root. Most work finishes in the background and reports
 * through the form, so the tests pump messages with PumpUntil or DoEvents until a button is
 * enabled, a file appears or a window closes. OnAFullDisk replaces a target file with a link to
 * /dev/full, so that writing it fails with no space left.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PelsaNex.Controls.Containers;
using PelsaNex.ImageProcessor;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils.Design;
using Xunit;
using static EventAlbumMaker.Tests.StartupTests;

namespace EventAlbumMaker.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Page i is 300x200 filled with colour (40*i, 100, 200): (40, 100, 200) for page 1 and
        /// (80, 100, 200) for page 2. The unlock test checks these values after decryption.
        /// </summary>
        private static CoreControl AlbumOfTwoPages(bool encrypted, out string outDir)
        {
            string root = StartupTests.TempDir(), dir = Path.Combine(root, "album");
            // The configuration points at the root, so last-used paths and quality values are kept
            // per test.
            StartupTests.UseConfigIn(root);
            outDir = Directory.CreateDirectory(Path.Combine(root, "out")).FullName;
            Directory.CreateDirectory(dir);
            if (encrypted) Save.SetEncryption(dir, true);
            CoreControl core = new CoreControl();
            core.ProjectNew(dir, "Trip");
            for (int i = 1; i <= 2; i++)
                using (Bitmap page = new Bitmap(300, 200))
                {
                    using (Graphics gr = Graphics.FromImage(page))
                        gr.Clear(Color.FromArgb(40 * i, 100, 200));
                    string path = Path.Combine(root, "page" + i + ".png");
                    page.Save(path);
                    core.Template.Add(path);
                }
            return core;
        }

        /// <summary>Adds a 60x40 PSD page, written to psd, as the album's third page and gives its stored file.</summary>
        private static string AddPsdPage(CoreControl core, string psd)
        {
            using (Bitmap page = new Bitmap(60, 40))
                BelrorelBitmap.CreateFromDotNetBitmapWrapper(new DotNetBitmapWrapper(page), BelrorelPixelFormat.Format24bppRgb).SaveToFile(psd);
            core.Template.Add(psd);
            // PageFiles gives the stored paths. For an encrypted album they end in Save.ENCRYPTED.
            return core.PageFiles[2];
        }

        /// <summary>Whether the editor has written the whole edited page: a read that fails or a file that does not load to its end is "not yet".</summary>
        private static bool EditedWhole(string file, byte[] before)
        {
            try
            {
                // A file identical to before counts as not edited even if it loads, so the wait
                // cannot end on the original page.
                if (File.ReadAllBytes(file).SequenceEqual(before)) return false;
                using (var bmp = new BelrorelBitmap())
                    bmp.LoadFromFile(file);
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>Makes file a link to /dev/full: writing it fails as on a full disk.</summary>
        private static void OnAFullDisk(string file)
        {
            File.Delete(file);
            // The path's backslashes become slashes for ln. WaitForExit makes sure the link exists
            // before anything writes the file.
            System.Diagnostics.Process.Start("ln", "-s /dev/full \"" + file.Replace('\\', '/') + "\"").WaitForExit();
        }

        /// <summary>First value of the first quantisation table: 16 scaled by libjpeg's quality rule.</summary>
        private static int FirstQuantValue(string jpg)
        {
            byte[] b = File.ReadAllBytes(jpg);
            // 0xFF 0xDB is the JPEG DQT marker. It is followed by a two-byte length and one
            // precision/table byte, so the first table value is at i + 5. The result is -1 when
            // there is no marker.
            for (int i = 0; i + 5 < b.Length; i++)
                if (b[i] == 0xFF && b[i + 1] == 0xDB)
                    return b[i + 5];
            return -1;
        }

        [Fact]
        public void ExportOfATwoPageAlbumWritesTwoJpgsOfTheAskedQuality()
        {
            CoreControl core = AlbumOfTwoPages(false, out string outDir);
            // Quality 30 is set before the form opens, and the form must show it in tbQuality
            // before the export starts.
            GlobalConfiguration.ExportAsJPGLastQuality = 30;
            using (var form = new FormExportAsJPG(core))
            {
                form.tbExportDirectory.Text = outDir;
                form.Show();
                PumpUntil(() => Field<TextBox>(form, "tbQuality").Text == "30");
                // The click on btnExportAbort runs the export. Completion is seen when btnExit is
                // enabled and the progress bar is at its maximum.
                Field<Button>(form, "btnExportAbort").PerformClick();
                PumpUntil(() => Field<Button>(form, "btnExit").Enabled);
                Assert.Equal(form.progressMain.Maximum, form.progressMain.Value);
            }
            string[] written = Array.ConvertAll(Directory.GetFiles(outDir), Path.GetFileName);
            Array.Sort(written);
            Assert.Equal(new[] { "page1.jpg", "page2.jpg" }, written);
            foreach (string jpg in Directory.GetFiles(outDir))
                Assert.Equal((16 * (5000 / 30) + 50) / 100, FirstQuantValue(jpg));
            Assert.Equal(outDir, GlobalConfiguration.ExportAsJPGLastPath);
            core.ProjectClose();
        }

        [Fact]
        public void ThumbnailOfTheWorkAreaPageFitsTheAskedSize()
        {
            CoreControl core = AlbumOfTwoPages(false, out string outDir);
            // A 300x200 page fitted into 90x90 is limited by its width: 90/300 = 0.3, and 200*0.3
            // = 60, so the thumbnail is 90x60.
            GlobalConfiguration.ExportAsJPGThumbnailWidth = 90;
            GlobalConfiguration.ExportAsJPGThumbnailHeight = 90;
            string file = Path.Combine(outDir, "thumb.jpg");
            using (FormMain main = new FormMain())
            using (var dlg = new SaveFileDialog { FileName = file })
            {
                // The page is loaded by its path with slashes.
                main.LoadPageToWorkArea(core.PageFiles[0].Replace('\\', '/'));
                using (var form = new FormExportAsJPGThumbnail(core) { mainForm = main, fFileDialog = dlg })
                {
                    form.Show();
                    // The quality box being filled shows the form has read its settings, so the
                    // click can start the export.
                    PumpUntil(() => Field<TextBox>(form, "tbQuality").Text != "");
                    Field<Button>(form, "btnExportAbort").PerformClick();
                }
            }
            using (Image thumb = Image.FromFile(file))
                Assert.Equal(new Size(90, 60), thumb.Size);
            core.ProjectClose();
        }

        [Fact]
        public void UnlockOfAnEncryptedAlbumWritesReadableCopies()
        {
            CoreControl core = AlbumOfTwoPages(true, out string outDir);
            Assert.All(core.PageFiles, p => Assert.EndsWith(Save.ENCRYPTED, p));
            GlobalConfiguration.UnlockProjectLastPath = outDir;
            using (var form = new FormUnlockProject(core))
            {
                form.Show();
                PumpUntil(() => Field<Button>(form, "btnExit").Enabled);
            }
            for (int i = 1; i <= 2; i++)
                using (Bitmap copy = new Bitmap(Path.Combine(outDir, "page" + i + ".png")))
                    Assert.Equal(Color.FromArgb(40 * i, 100, 200).ToArgb(), copy.GetPixel(10, 10).ToArgb());

            string full = Directory.CreateDirectory(Path.Combine(outDir, "full")).FullName;
            // The first output file is a link to /dev/full, so unlocking fails on it and the
            // form's file label must report Disk full.
            OnAFullDisk(Path.Combine(full, "page1.png"));
            GlobalConfiguration.UnlockProjectLastPath = full;
            using (var form = new FormUnlockProject(core))
            {
                form.Show();
                PumpUntil(() => Field<Button>(form, "btnExit").Enabled);
                Assert.Contains("Disk full", Field<Label>(form, "lblDynExportedFileName").Text);
            }
            core.ProjectClose();
        }

        [Fact]
        public void PageEditedInTheImageEditorComesBackIntoTheEncryptedCopy()
        {
            CoreControl core = AlbumOfTwoPages(true, out string outDir);
            // plain is the stored path without the Save.ENCRYPTED suffix, the readable copy that
            // the editor works on.
            string psd = Path.Combine(outDir, "page.psd"), stored = AddPsdPage(core, psd), plain = stored.Substring(0, stored.Length - Save.ENCRYPTED.Length);
            string album = core.Project.ProjectDir + @"\Trip.Evnedex";
            // The core is closed so that the main form can open the same album from its file.
            core.ProjectClose();
            using (FormMain main = new FormMain())
            {
                main.OpenAlbum(album);
                main.EditInImageEditor(plain);
                byte[] before = File.ReadAllBytes(psd);
                // The wait lasts until the plain file differs from the original PSD and loads to
                // its end. The next two seconds of pumping let the encrypted copy catch up.
                PumpUntil(() => EditedWhole(plain, before));
                for (DateTime settled = DateTime.Now.AddSeconds(2); DateTime.Now < settled; )
                    Application.DoEvents();  // the editor's last writes and the watcher's events
                // The encrypted copy must decrypt to exactly what the editor left in the plain
                // file.
                Assert.Equal(File.ReadAllBytes(plain), Save.Decrypt(File.ReadAllBytes(stored)));

                // The wait window stays until, from its tenth tick on, a visible editor window shows the page.
                FormExportingToPhotoshop wait = Application.OpenForms.OfType<FormExportingToPhotoshop>().Last();
                // The private iTimeout field of the last wait window is set to 12 through
                // reflection.
                typeof(FormExportingToPhotoshop).GetField("iTimeout", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wait, 12);
                string name = Path.GetFileName(plain);
                // While the window list names the page only in the hidden form the comment
                // describes, 2.5 s of ticks must not close the wait window.
                Environment.SetEnvironmentVariable("WIN32STUB_WINDOWS", "0 0 " + name + " @ 100%\n1 0 " + name);   // hidden, as while it opens
                for (DateTime ticked = DateTime.Now.AddSeconds(2.5); DateTime.Now < ticked; )
                    Application.DoEvents();
                Assert.False(wait.IsDisposed);
                // Once the list shows the page in a visible window, the wait window must close.
                // The variable is then cleared so it cannot affect later tests.
                Environment.SetEnvironmentVariable("WIN32STUB_WINDOWS", "0 1 " + name + " @ 100% (RGB/8)");
                PumpUntil(() => wait.IsDisposed);
                Environment.SetEnvironmentVariable("WIN32STUB_WINDOWS", null);
                // The album was reopened by the main form, so its own core is the one closed here.
                main.Core.ProjectClose();
            }
        }

        [Fact]
        public void AFailedSaveOfAnEncryptedPageIsReported()
        {
            CoreControl core = AlbumOfTwoPages(true, out string outDir);
            string stored = core.PageFiles[0];
            using (FormMain main = new FormMain())
            {
                main.LoadPageToWorkArea(stored.Substring(0, stored.Length - Save.ENCRYPTED.Length).Replace('\\', '/'));
                // The stored file becomes a link to /dev/full after the page is loaded, so only
                // the save fails, and it must give a message containing Disk full.
                OnAFullDisk(stored);
                Assert.Contains(ApplicationMenuTests.Messages(() => main.SavePage()), m => m.Contains("Disk full"));
            }
            core.ProjectClose();
        }

        [Fact]
        public void PrintFromAnEncryptedAlbumSendsTheDecryptedPageToTheLab()
        {
            CoreControl core = AlbumOfTwoPages(true, out string outDir);
            string stored = core.PageFiles[0];
            // LAB_OUTBOX sets the folder the page is sent to. receipt.txt appearing there marks
            // the end of the send.
            Environment.SetEnvironmentVariable("LAB_OUTBOX", outDir);
            using (FormMain main = new FormMain())
                main.SendToLab(stored.Substring(0, stored.Length - Save.ENCRYPTED.Length));
            PumpUntil(() => File.Exists(Path.Combine(outDir, "receipt.txt")));
            // The sent page must be the decrypted bytes of the stored page, not the encrypted
            // ones.
            Assert.Equal(Save.Decrypt(File.ReadAllBytes(stored)), File.ReadAllBytes(Path.Combine(outDir, "page1.png")));
            core.ProjectClose();
        }

        [Fact]
        public void APageStillBeingWrittenGoesIntoTheEncryptedCopyOnlyWhenWhole()
        {
            CoreControl core = AlbumOfTwoPages(true, out string outDir);
            string psd = Path.Combine(outDir, "page.psd"), stored = AddPsdPage(core, psd), plain = stored.Substring(0, stored.Length - Save.ENCRYPTED.Length);
            byte[] page = File.ReadAllBytes(psd);
            var taken = new System.Collections.Concurrent.ConcurrentQueue<int>();
            // The length of the source is recorded each time the core encrypts a file, to show
            // what state the page was in when it was taken.
            core.EncryptAndSave += (src, dest) => taken.Enqueue(File.ReadAllBytes(src).Length);
            // The stored copy is made a minute older so that it counts as out of date against the
            // plain file being written.
            File.SetLastWriteTimeUtc(stored, DateTime.UtcNow.AddMinutes(-1));
            // FileShare.ReadWrite lets the watcher read the file while it is still open for
            // writing.
            using (FileStream f = new FileStream(plain, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))   // an image editor writing the page in eight goes
                for (int i = 0; i < 8; i++, System.Threading.Thread.Sleep(150))
                {
                    // Chunk i covers bytes i*len/8 to (i+1)*len/8. With integer division the
                    // chunks add up to exactly len: for 100 bytes the bounds are 0, 12, 25, 37,
                    // 50, 62, 75, 87, 100.
                    f.Write(page, i * page.Length / 8, (i + 1) * page.Length / 8 - i * page.Length / 8);
                    f.Flush();
                }
            System.Threading.Thread.Sleep(2000);
            Assert.NotEmpty(taken);
            // At least one encryption happened, and every one of them saw the whole page, never a
            // partly written file.
            Assert.All(taken, n => Assert.Equal(page.Length, n));
            core.ProjectClose();
        }

        [Fact]
        public void AChangeReportedWhileItsThumbnailLoadsIsLoadedAgain()
        {
            // The bar holds one file entry, and the buffer is built on it without showing the bar.
            var bar = new PelsaNex.Controls.Imaging.ThumbnailBar { FileDataList = new System.Collections.Generic.List<CoreControl.FileData> { new CoreControl.FileData { FilePath = "p.psd" } } };
            var bufor = new PelsaNex.Controls.Imaging.ThumbnailBar.ThumbnailBufor(bar);
            var loading = bufor.GetBitmap("p.psd");          // the collector thread is loading it
            bufor.ReloadBitmap("p.psd");                      // the editor's last write is reported meanwhile
            loading.bmp = new DotNetBitmapWrapper(1, 1);      // the load ends with what it read before
            Assert.Null(bufor.GetBitmap("p.psd").bmp);        // so the next pass loads the file again
        }

        [Fact]
        public void ExportDialogsShowTheChosenLanguage()
        {
            Localization.SelectLanguage("Bulgarian");
            // The forms are built while Bulgarian is selected, and English is selected again
            // before the checks. Their texts must stay Bulgarian, so each form sets its texts when
            // it is constructed.
            Form[] forms = { new FormExportAsJPG(), new FormExportAsJPGThumbnail(), new FormSaveAsJpg(), new FormUnlockProject() };
            Localization.SelectLanguage("English");
            Assert.Equal(new[] { "Експорт като JPG", "Експорт като JPG миниатюра", "Запази като JPG", "Отключи проекта" }, forms.Select(f => f.Text));
            Assert.Equal(new[] { "Качество:", "Качество:", "Изход" }, new[] { Field<Label>(forms[1], "lblConstQuality").Text, Field<Label>(forms[2], "lblConstQuality").Text, Field<Button>(forms[3], "btnExit").Text });
            // The abort button text is kept in the private iAbortBtnText field, not on a visible
            // control, so it is read from there.
            Assert.Equal("Прекрати", Field<string>(forms[0], "iAbortBtnText"));
            // The forms were not created in using blocks, so they are disposed here.
            Array.ForEach(forms, f => f.Dispose());
        }
    }
}
