using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PelsaNex.Controls.Containers;
using PelsaNex.Utils.Design;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class AlbumCoreTests
    {
        private static string NewFile(string dir, string name, int seed)
        {
            string path = Path.Combine(dir, name);
            byte[] data = new byte[1000 + seed];
            new Random(seed).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path;
        }

        private static CoreControl NewAlbum(out string dir, out string src, bool encrypted = false)
        {
            string root = StartupTests.TempDir();
            src = Directory.CreateDirectory(Path.Combine(root, "src")).FullName;
            dir = Path.Combine(root, "album");
            Directory.CreateDirectory(dir);
            if (encrypted) Save.SetEncryption(dir, true);
            CoreControl core = new CoreControl();
            core.ProjectNew(dir, "Trip");
            return core;
        }

        [Fact]
        public void AnAlbumIsSavedAndLoadedBackWithFilesInEachList()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            core.Project.ProjectDescription = "Summer";
            core.Project.ProjectDPI = 300;
            core.Template.Add(NewFile(src, "page1.psd", 1));
            core.Picture.Insert(0, new[] { NewFile(src, "a.jpg", 2), NewFile(src, "b.png", 3) });
            core.Ornament.Add(NewFile(src, "star.png", 4));
            core.ProjectClose();

            CoreControl again = new CoreControl();
            Assert.Equal(CoreControl.ReturnState.OK, again.ProjectLoad(Path.Combine(dir, "Trip.Evnedex")));
            Assert.Equal("Trip", again.Project.ProjectName);
            Assert.Equal("Summer", again.Project.ProjectDescription);
            Assert.Equal(300, again.Project.ProjectDPI);
            Assert.Equal(new[] { "page1.psd" }, again.Template.iTemplateList.ConvertAll(x => x.File_Name));
            Assert.Equal(new[] { "a.jpg", "b.png" }, again.Picture.iPictureList.ConvertAll(x => x.File_Name));
            Assert.Equal(new[] { "star.png" }, again.Ornament.iOrnamentList.ConvertAll(x => x.File_Name));
            again.ProjectClose();
        }

        [Fact]
        public void ImportCopiesIntoTheAlbumAndItsBackupFolder()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            string a = NewFile(src, "a.jpg", 5);
            core.Picture.Insert(0, new[] { a });
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(Path.Combine(dir, "Pictures", "a.jpg")));
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(Path.Combine(dir, Save.DIR, Save.BACKUP, "Pictures", "a.jpg")));
            core.Picture.Copy(0);
            Assert.Equal(new[] { "a[CLONE].jpg", "a.jpg" }, core.Picture.iPictureList.ConvertAll(x => x.File_Name));
            Assert.True(File.Exists(Path.Combine(dir, "Pictures", "a[CLONE].jpg")));
            core.ProjectClose();
        }

        [Fact]
        public void EncryptedAlbumStoresEncryptedFilesThatDecryptToTheOriginal()
        {
            CoreControl core = NewAlbum(out string dir, out string src, encrypted: true);
            string a = NewFile(src, "a.jpg", 6);
            core.Picture.Insert(0, a);
            byte[] stored = File.ReadAllBytes(Path.Combine(dir, "Pictures", "a.jpg" + Save.ENCRYPTED));
            Assert.NotEqual(File.ReadAllBytes(a), stored);
            Assert.Equal(File.ReadAllBytes(a), Save.Decrypt(stored));
            stored[stored.Length / 2] ^= 0xFF;
            Assert.Throws<InvalidDataException>(() => Save.Decrypt(stored));
            Assert.Throws<InvalidDataException>(() => Save.Decrypt(File.ReadAllBytes(a)));
            core.ProjectClose();
        }

        [Fact]
        public void AFileAddedToAnEncryptedAlbumFolderOnDiskIsListedAndReported()
        {
            CoreControl core = NewAlbum(out string dir, out string src, encrypted: true);
            core.Picture.Insert(0, NewFile(src, "a.jpg", 7));
            ManualResetEvent seen = new ManualResetEvent(false);
            core.PictureChanged += (s, e) => { if ((e as CoreControl.CoreEventArgs)?.ForceReloadFilePaths == "new.jpg") seen.Set(); };
            NewFile(Path.Combine(dir, "Pictures"), "new.jpg" + Save.ENCRYPTED, 8);
            Assert.True(seen.WaitOne(10000));
            Assert.Contains(core.Picture.iPictureList, x => x.File_Name == "new.jpg");
            core.ProjectClose();
        }

        [Fact]
        public void AFileWrittenIntoAnEmptyAlbumFolderIsListedAndReported()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            ManualResetEvent seen = new ManualResetEvent(false);
            core.PictureChanged += (s, e) => { if ((e as CoreControl.CoreEventArgs)?.ForceReloadFilePaths == "new.jpg") seen.Set(); };
            NewFile(Path.Combine(dir, "Pictures"), "new.jpg", 10);
            Assert.True(seen.WaitOne(10000));
            Assert.Equal(new[] { "new.jpg" }, core.Picture.iPictureList.ConvertAll(x => x.File_Name));
            core.ProjectClose();
        }

        [Fact]
        public void OrnamentsOfAnEncryptedAlbumStayListed()
        {
            CoreControl core = NewAlbum(out string dir, out string src, encrypted: true);
            core.Ornament.Add(NewFile(src, "star.png", 11));
            core.Ornament.CreateFileDataList();
            Assert.False(core.Ornament.iOrnamentList[0].IsDeleted);
            core.ProjectClose();
        }

        [Fact]
        public void PropertiesRefuseANameTheAlbumCannotBeSavedUnder()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            using (FormProperties form = new FormProperties { coreLink = core })
            {
                form.Show();
                ExportTests.Field<TextBox>(form, "tbProjectName").Text = "Holiday/2026";
                Assert.Single(ApplicationMenuTests.Messages(() => ExportTests.Field<Button>(form, "btnOK").PerformClick()));
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
            Assert.Equal("Trip", core.Project.ProjectName);
            core.ProjectClose();
        }

        [Fact]
        public void AFileAddedTwiceIsListedOnce()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            string red = NewFile(src, "red.jpg", 12);
            core.ProjectClose();
            StartupTests.UseConfigIn(src);
            using (FormMain main = new FormMain())
            {
                main.OpenAlbum(Path.Combine(dir, "Trip.Evnedex"));
                object bar = ExportTests.Field<object>(main, "barPictures");
                for (int i = 0; i < 2; i++)
                    using (var timer = new System.Windows.Forms.Timer { Interval = 1000 })
                    {
                        // the user types the file's path into the file dialog and presses Open (once Mono's dialog
                        // has drawn the folder's thumbnails: closing it meanwhile can hang)
                        timer.Tick += (s, e) =>
                        {
                            foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.GetType().Name == "DialogForm").ToList())
                            {
                                object dialog = ExportTests.Field<object>(f, "owner");
                                ExportTests.Field<ComboBox>(dialog, "fileNameComboBox").Text = red;
                                ExportTests.Field<Button>(dialog, "openSaveButton").PerformClick();
                            }
                        };
                        timer.Start();
                        typeof(FormMain).GetMethod("AddFilesToAlbum", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(main, new[] { bar });
                    }
                Assert.Equal(new[] { "red.jpg" }, main.Core.Picture.iPictureList.ConvertAll(x => x.File_Name));
                main.CloseAlbum();
            }
        }

        [Fact]
        public void ADamagedPageGivesAMessage()
        {
            string dir = StartupTests.TempDir();
            NewFile(dir, "page.psd" + Save.ENCRYPTED, 13);
            StartupTests.UseConfigIn(dir);
            using (FormMain main = new FormMain())
                Assert.Single(ApplicationMenuTests.Messages(() => main.LoadPageToWorkArea(Path.Combine(dir, "page.psd"))));
        }

        [Fact]
        public void AFileWrittenIntoTheBackupFolderIsNotListedAsAPicture()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            core.Picture.Insert(0, NewFile(src, "a.jpg", 7));
            ManualResetEvent seen = new ManualResetEvent(false);
            core.PictureChanged += (s, e) => { if ((e as CoreControl.CoreEventArgs)?.ForceReloadFilePaths == "a_20261214.jpg") seen.Set(); };
            NewFile(Path.Combine(dir, Save.DIR, Save.BACKUP, "Pictures"), "a_20261214.jpg", 9);
            seen.WaitOne(5000);
            Assert.DoesNotContain(core.Picture.iPictureList, x => x.File_Name == "a_20261214.jpg");
            core.ProjectClose();
        }

        [Fact]
        public void AThumbnailThatFailedToLoadIsLoadedAgainWhenItsFileChanges()
        {
            var bar = new PelsaNex.Controls.Imaging.ThumbnailBar();
            bar.FileDataList = new System.Collections.Generic.List<CoreControl.FileData> { new CoreControl.FileData { FilePath = "a.jpg" } };
            var bufor = new PelsaNex.Controls.Imaging.ThumbnailBar.ThumbnailBufor(bar);
            bufor.GetBitmap("a.jpg").FileError = true;   // read while the outside program was still writing it
            Assert.True(bufor.ReloadBitmap("a.jpg"));
            Assert.False(bufor.GetBitmap("a.jpg").FileError);
        }
    }
}
