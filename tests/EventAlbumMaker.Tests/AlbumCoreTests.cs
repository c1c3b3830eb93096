/*
 * Tests the album core through CoreControl. Each test builds a new album in a temporary folder
 * with NewAlbum, fills it from random-byte source files made by NewFile, and then checks the
 * lists, the stored files and the raised events. Tests that rely on changes made on disk set a
 * ManualResetEvent from the PictureChanged handler and wait on it with a timeout, because those
 * changes are reported by the folder watcher and not by the call itself. Every test ends with
 * ProjectClose so that no album stays open into the next test.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PelsaNex.Controls.Containers;
using PelsaNex.Utils.Design;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class AlbumCoreTests
    {
        /// <summary>
        /// Writes 1000 + seed random bytes from a Random seeded with seed, so each file has a known
        /// length and fixed content; seed 12 gives a 1012-byte file, which
        /// AFileAddedTwiceIsListedOnce relies on.
        /// </summary>
        private static string NewFile(string dir, string name, int seed)
        {
            string path = Path.Combine(dir, name);
            byte[] data = new byte[1000 + seed];
            new Random(seed).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// src holds the originals outside the album and dir is the album folder. Encryption is set
        /// on the folder before the project is created in it.
        /// </summary>
        private static CoreControl NewAlbum(out string dir, out string src, bool encrypted = false)
        {
            string root = StartupTests.TempDir();
            src = Directory.CreateDirectory(Path.Combine(root, "src")).FullName;
            dir = Path.Combine(root, "album");
            Directory.CreateDirectory(dir);
            if (encrypted) Save.SetEncryption(dir, true);
            CoreControl core = new CoreControl();
            // The project file is named after the project, so it is Trip.Evnedex in dir, which the
            // load test opens.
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
            // Inserting pictures must not change the selected page: it stays the first template.
            Assert.Same(core.Template.iTemplateList[0], core.SelectedTemplate);   // pictures leave the active page alone
            core.Ornament.Add(NewFile(src, "star.png", 4));
            // The album is closed and loaded by a new CoreControl, so every value checked below
            // comes back from disk and not from memory.
            core.ProjectClose();

            CoreControl again = new CoreControl();
            Assert.Equal(CoreControl.ReturnState.OK, again.ProjectLoad(Path.Combine(dir, "Trip.Evnedex")));
            Assert.Equal("Trip", again.Project.ProjectName);
            Assert.Equal("Summer", again.Project.ProjectDescription);
            Assert.Equal(300, again.Project.ProjectDPI);
            // The reloaded lists hold bare file names in insertion order, not the source paths.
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
            // An import copies the file byte for byte into the album's Pictures folder and into
            // Pictures under Save.DIR/Save.BACKUP.
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(Path.Combine(dir, "Pictures", "a.jpg")));
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(Path.Combine(dir, Save.DIR, Save.BACKUP, "Pictures", "a.jpg")));
            // Copy(0) adds a copy named with [CLONE] before the extension, and it is listed ahead
            // of the original.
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
            // An encrypted album stores the picture under its name plus Save.ENCRYPTED, and the
            // stored bytes differ from the source.
            byte[] stored = File.ReadAllBytes(Path.Combine(dir, "Pictures", "a.jpg" + Save.ENCRYPTED));
            Assert.NotEqual(File.ReadAllBytes(a), stored);
            Assert.Equal(File.ReadAllBytes(a), Save.Decrypt(stored));
            // Flipping one byte in the middle makes Decrypt throw InvalidDataException, and so
            // does passing a plain file, so Decrypt refuses any input it did not produce.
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
            // The handler only sets the flag for the event that names new.jpg, so events for other
            // files do not end the wait early.
            core.PictureChanged += (s, e) => { if ((e as CoreControl.CoreEventArgs)?.ForceReloadFilePaths == "new.jpg") seen.Set(); };
            // The file is written straight into the folder with the encrypted suffix and must be
            // listed under its name without that suffix.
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
            // Reset is called before ProjectClose.
            core.Picture.Reset();
            core.ProjectClose();
        }

        [Fact]
        public void OrnamentsOfAnEncryptedAlbumStayListed()
        {
            CoreControl core = NewAlbum(out string dir, out string src, encrypted: true);
            core.Ornament.Add(NewFile(src, "star.png", 11));
            // Rebuilding the list from disk must not mark an encrypted ornament as deleted.
            core.Ornament.CreateFileDataList();
            Assert.False(core.Ornament.iOrnamentList[0].IsDeleted);
            core.ProjectClose();
        }

        [Fact]
        public void ClosingAPageWithoutSavingMakesThePreviousPageActive()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            core.Template.Add(NewFile(src, "page1.psd", 14));
            core.Template.Add(NewFile(src, "page2.psd", 15));
            core.Template.SetInUse(1);
            // Closing the active second page without saving leaves the first page selected.
            core.Template.CloseWithoutSaving(core.Template.iTemplateList[1].File_Orginal_Path);
            Assert.Same(core.Template.iTemplateList[0], core.SelectedTemplate);
            core.ProjectClose();
        }

        [Fact]
        public void DropsOnThePictureBarChangeOnlyWhatTheUserAsks()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            core.Picture.Insert(0, new[] { NewFile(src, "a.jpg", 16), NewFile(src, "b.jpg", 17), NewFile(src, "c.jpg", 18) });
            // Picture 0 is marked as used on two entries, so moving it asks a question first.
            core.Picture.iPictureList[0].PicturesUsedOnList.AddRange(new[] { "1", "2" });
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            using (var bar = new PelsaNex.Controls.Imaging.ThumbnailBar())
            {
                bar.ConnectToCore(core, 0);
                bar.SelectPicture(0);
                // The private drop position is set to 2 through reflection.
                // ConfirmDropOperation(0) then shows exactly one message, which Messages closes,
                // and the order and deleted flags must stay unchanged.
                typeof(PelsaNex.Controls.Imaging.ThumbnailBar).GetField("iDragTargetPosition", flags).SetValue(bar, 2);
                Assert.Single(ApplicationMenuTests.Messages(() => bar.ConfirmDropOperation(0)));   // a picture used twice: the question is dismissed
            }
            Assert.Equal(new[] { "a.jpg", "b.jpg", "c.jpg" }, core.Picture.iPictureList.ConvertAll(x => x.File_Name));
            Assert.DoesNotContain(core.Picture.iPictureList, x => x.IsDeleted);
            core.ProjectClose();
        }

        [Fact]
        public void PropertiesRefuseANameTheAlbumCannotBeSavedUnder()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            using (FormProperties form = new FormProperties { coreLink = core })
            {
                form.Show();
                // A name with a slash cannot be a file name. OK shows one message, the dialog
                // result stays None, and the project keeps its old name.
                StartupTests.Field<TextBox>(form, "tbProjectName").Text = "Holiday/2026";
                Assert.Single(ApplicationMenuTests.Messages(() => StartupTests.Field<Button>(form, "btnOK").PerformClick()));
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
            core.Picture.Add(red);
            // The second file has the same name but seed 13, so it is 1013 bytes. The stored
            // length of 1012 shows the first copy was kept and not replaced.
            core.Picture.Add(NewFile(src, "red.jpg", 13));   // the Add menu's path (FormMain.AddFilesToAlbum)
            Assert.Equal(new[] { "red.jpg" }, core.Picture.iPictureList.ConvertAll(x => x.File_Name));
            Assert.Equal(1012, new FileInfo(Path.Combine(dir, "Pictures", "red.jpg")).Length);
            core.ProjectClose();
        }

        [Fact]
        public void ADamagedPageGivesAMessage()
        {
            string dir = StartupTests.TempDir();
            // Random bytes under an encrypted name cannot be decrypted, so loading the page must
            // report exactly one message instead of throwing.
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
            // Here the event is not expected, so the 5 s wait is not asserted. It only gives the
            // watcher time before the check that the backup file was not listed.
            NewFile(Path.Combine(dir, Save.DIR, Save.BACKUP, "Pictures"), "a_20261214.jpg", 9);
            seen.WaitOne(5000);
            Assert.DoesNotContain(core.Picture.iPictureList, x => x.File_Name == "a_20261214.jpg");
            core.ProjectClose();
        }

        [Fact]
        public void AThumbnailThatFailedToLoadIsLoadedAgainWhenItsFileChanges()
        {
            CoreControl core = NewAlbum(out string dir, out string src);
            // The inserted file is random bytes, not an image, so its thumbnail fails to load.
            core.Picture.Insert(0, NewFile(src, "a.jpg", 7));   // read while the outside program was still writing it
            core.ProjectSave();
            core.ProjectClose();
            StartupTests.UseConfigIn(src);
            using (FormMain main = new FormMain())
            {
                main.Show();
                main.OpenAlbum(Path.Combine(dir, "Trip.Evnedex"));
                var bar = StartupTests.Field<PelsaNex.Controls.Imaging.ThumbnailBar>(main, "barPictures");
                var bufor = StartupTests.Field<PelsaNex.Controls.Imaging.ThumbnailBar.ThumbnailBufor>(bar, "iThumbnailBufor");
                string path = bar.FileDataList[0].FilePath;
                // The loop waits for the failed load to be recorded. Writing a real JPEG over the
                // stored file must then make the bar load the bitmap again.
                StartupTests.PumpUntil(() => bufor.GetBitmap(path).FileError);
                using (var picture = new System.Drawing.Bitmap(30, 20))
                    picture.Save(Path.Combine(dir, "Pictures", "a.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);   // the program has written it whole
                StartupTests.PumpUntil(() => bufor.GetBitmap(path).bmp != null);
                main.CloseAlbum();
            }
        }
    }
}
