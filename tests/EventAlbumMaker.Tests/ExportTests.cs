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

namespace EventAlbumMaker.Tests
{
    public class ExportTests
    {
        private static CoreControl AlbumOfTwoPages(bool encrypted, out string outDir)
        {
            string root = StartupTests.TempDir(), dir = Path.Combine(root, "album");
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

        internal static T Field<T>(object form, string name)
        {
            for (Type t = form.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(form);
            }
            throw new MissingFieldException(name);
        }

        private static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
                Application.DoEvents();
            Assert.True(done());
        }

        /// <summary>First value of the first quantisation table: 16 scaled by libjpeg's quality rule.</summary>
        private static int FirstQuantValue(string jpg)
        {
            byte[] b = File.ReadAllBytes(jpg);
            for (int i = 0; i + 5 < b.Length; i++)
                if (b[i] == 0xFF && b[i + 1] == 0xDB)
                    return b[i + 5];
            return -1;
        }

        [Fact]
        public void ExportOfATwoPageAlbumWritesTwoJpgsOfTheAskedQuality()
        {
            CoreControl core = AlbumOfTwoPages(false, out string outDir);
            GlobalConfiguration.ExportAsJPGLastQuality = 30;
            using (var form = new FormExportAsJPG(core))
            {
                form.tbExportDirectory.Text = outDir;
                form.Show();
                PumpUntil(() => Field<TextBox>(form, "tbQuality").Text == "30");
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
            GlobalConfiguration.ExportAsJPGThumbnailWidth = 90;
            GlobalConfiguration.ExportAsJPGThumbnailHeight = 90;
            string file = Path.Combine(outDir, "thumb.jpg");
            using (FormMain main = new FormMain())
            using (var dlg = new SaveFileDialog { FileName = file })
            {
                main.LoadPageToWorkArea(core.PageFiles[0].Replace('\\', '/'));
                using (var form = new FormExportAsJPGThumbnail(core) { mainForm = main, fFileDialog = dlg })
                {
                    form.Show();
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
            core.ProjectClose();
        }

        [Fact]
        public void PageEditedInTheImageEditorComesBackIntoTheEncryptedCopy()
        {
            CoreControl core = AlbumOfTwoPages(true, out string outDir);
            string psd = Path.Combine(outDir, "page.psd");
            using (Bitmap page = new Bitmap(60, 40))
                BelrorelBitmap.CreateFromDotNetBitmapWrapper(new DotNetBitmapWrapper(page), BelrorelPixelFormat.Format24bppRgb).SaveToFile(psd);
            core.Template.Add(psd);
            string album = core.Project.ProjectDir + @"\Trip.Evnedex", stored = core.PageFiles[2], plain = stored.Substring(0, stored.Length - Save.ENCRYPTED.Length);
            core.ProjectClose();
            using (FormMain main = new FormMain())
            {
                main.OpenAlbum(album);
                main.EditInImageEditor(plain);
                byte[] before = File.ReadAllBytes(psd);
                PumpUntil(() => !File.ReadAllBytes(plain).SequenceEqual(before));
                for (DateTime settled = DateTime.Now.AddSeconds(2); DateTime.Now < settled; )
                    Application.DoEvents();  // the editor's last writes and the watcher's events
                Assert.Equal(File.ReadAllBytes(plain), Save.Decrypt(File.ReadAllBytes(stored)));
                main.Core.ProjectClose();
            }
        }
    }
}
