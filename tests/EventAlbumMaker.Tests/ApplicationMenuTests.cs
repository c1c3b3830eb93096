/*
 * Tests the language choice, startup error handling, licensing dialogs and the shortcut list at
 * the level of the forms. Each test object points the configuration at its own temporary folder
 * and selects English both on creation and in Dispose, because the language is global state shared
 * by all tests. Private handlers are run through reflection with Call. Message boxes are captured
 * by Messages, which reads and closes them from a UI timer while the action runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LIC3;
using PelsaNex.Controls.Imaging;
using PelsaNex.Lng;
using PelsaNex.Utils.Debugging;
using Xunit;
using static EventAlbumMaker.Tests.StartupTests;

namespace EventAlbumMaker.Tests
{
    public class ApplicationMenuTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, and
        /// Dispose deletes it.
        /// </summary>
        private readonly string iFolder = TempDir();

        public ApplicationMenuTests()
        {
            UseConfigIn(iFolder);
            Localization.SelectLanguage("English");
        }

        public void Dispose()
        {
            Localization.SelectLanguage("English");
            Directory.Delete(iFolder, true);
        }

        /// <summary>
        /// Finds only non-public instance methods. A wrong name makes GetMethod return null, and
        /// the Invoke then throws.
        /// </summary>
        private static void Call(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>
        /// Runs action and gives the texts of the message boxes it shows (each one is closed).
        /// </summary>
        internal static List<string> Messages(Action action)
        {
            // This is a Windows Forms timer, so it ticks on the UI thread. A modal message box
            // pumps messages, so the tick runs while action is blocked in the box, reads the box
            // and closes it, and action can then go on.
            List<string> messages = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Boxes are matched by the type name MessageBoxForm. The list is copied first
                // because closing a form changes OpenForms during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    messages.Add(Field<string>(box, "msgbox_text"));
                    box.Close();
                }
            };
            timer.Start();
            // The timer is disposed even if action throws, so it cannot keep closing boxes in
            // later tests.
            try { action(); }
            finally { timer.Dispose(); }
            return messages;
        }

        [Fact]
        public void LanguageIsPreviewedKeptOnOkAndPutBackOtherwise()
        {
            // The names come back as exactly these two, in this order.
            Assert.Equal(new[] { "Bulgarian", "English" }, Localization.GetLanguageNames());
            using (FormLanguageSelection form = new FormLanguageSelection())
            {
                form.Show();
                Field<ListBox>(form, "listboxLanguages").SelectedItem = "Bulgarian";
                // Selecting a language in the list previews it at once on the form's own label.
                Assert.Equal("Език", Field<Label>(form, "label2").Text);
                form.Close();
            }
            // Closing without OK puts English back and leaves the stored language empty.
            Assert.Equal("English", Localization.SelectedLanguageName);
            Assert.Equal("", GlobalConfiguration.CurrentLanguage);

            using (FormLanguageSelection form = new FormLanguageSelection())
            {
                form.Show();
                Field<ListBox>(form, "listboxLanguages").SelectedItem = "Bulgarian";
                Call(form, "btnOK_Click", form, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal("Bulgarian", GlobalConfiguration.CurrentLanguage);
            using (FormMain main = new FormMain())
                Assert.Equal("&Програма", main.MainMenuStrip.Items[1].Text);
            // The key holds, between ^#^ markers, a label and a text for each language.
            // GetTextByKey gives the text for the selected language: the second part while
            // Bulgarian is selected and the fourth part after English is selected.
            string question = "^#^слой^#^Да изтрия ли слоя?^#^layer^#^Delete the layer?";
            Assert.Equal("Да изтрия ли слоя?", LanguageSupport.Instance.GetTextByKey(question));
            Localization.SelectLanguage("English");
            Assert.Equal("Delete the layer?", LanguageSupport.Instance.GetTextByKey(question));
        }

        [Fact]
        public void AfterARestartAUIExceptionGivesOneDialog()
        {
            // The test records whether Documents existed beforehand, so it deletes only a folder
            // that the run created.
            bool logsBefore = Directory.Exists(Path.Combine(Application.StartupPath, "Documents"));
            int step = 0, dialogs = 0;
            Timer timer = new Timer { Interval = 100 };
            // The timer drives the run step by step every 100 ms, counting ticks only once a
            // FormMain exists. Step 2 restarts, step 4 makes the next paint throw once, and step 8
            // closes the window so Main returns. Every box is answered No, and only boxes naming
            // the error are counted.
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    dialogs += Field<string>(box, "msgbox_text").Contains("one error") ? 1 : 0;
                    box.DialogResult = DialogResult.No;
                }
                FormMain main = Application.OpenForms.OfType<FormMain>().FirstOrDefault();
                if (main == null) return;
                if (++step == 2) main.Restart();            // as a language change does
                // The handler throws only while step is 4, so later paints succeed and a second
                // dialog can only come from the error being reported twice.
                if (step == 4) { main.Paint += (a, b) => { if (step == 4) throw new InvalidOperationException("one error"); }; main.Invalidate(); }
                if (step == 8) main.Close();
            };
            timer.Start();
            // The application's private static Main runs its real message loop on this thread, and
            // the timer above is what ends it.
            try { typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null); }
            finally
            {
                timer.Dispose();
                // Loggers are detached before the folder is deleted, so the log files are no
                // longer held open.
                Logger.DetachAllLoggers();
                if (!logsBefore) Directory.Delete(Path.Combine(Application.StartupPath, "Documents"), true);
            }
            // After the restart, exactly one dialog for the single error must have appeared.
            Assert.Equal(1, dialogs);
        }

        [Fact]
        public void AnUnlicensedStartShowsTheDemoInAboutAndKeepsLicensedItemsOff()
        {
            using (FormMain main = new FormMain())
            {
                // With a fresh configuration there is no licence, so the main form starts as a
                // demo.
                Assert.True(Field<bool>(main, "iDemoVersion"));
                ThumbnailBar pages = Field<ThumbnailBar>(main, "barPages");
                Assert.False(pages.SaveAsEnabled || pages.UnlockEnabled);
                // The unlock menu item is found by the index the form keeps in iUnlockMenuIndex,
                // and it must be disabled.
                Assert.False(((ToolStripMenuItem)main.MainMenuStrip.Items[0]).DropDownItems[Field<int>(main, "iUnlockMenuIndex")].Enabled);
            }
            using (FormAbout about = new FormAbout(true, new LicenceObject()))
            {
                Assert.Equal("Demo version", Field<Label>(about, "lblDynSerialNumber").Text);
            }
        }

        [Fact]
        public void ShortcutsAreListedByCategoryWithTheirKeys()
        {
            using (new FormMain())
            using (FormKeyboardShortcuts form = new FormKeyboardShortcuts())
            {
                ListView list = Field<ListView>(form, "listViewShortcuts");
                // Single also fails if Exit is listed more than once.
                ListViewItem exit = list.Items.Cast<ListViewItem>().Single(i => i.Text == "Exit");
                Assert.Equal("Alt+F4", exit.SubItems[1].Text);
                Assert.Equal("Album", exit.Group.Header);
                Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == "About..." && i.Group.Header == "Application");
            }
        }

        [Fact]
        public void ActivationRefusesEmptyAndMadeUpCodes()
        {
            using (FormActivation form = new FormActivation(new LicenceObject()))
            {
                form.Show();
                Pixel.Controls.Notebook notebook = Field<Pixel.Controls.Notebook>(form, "notebook");
                // Moves to the serial-number step. With an empty serial, Next shows one message
                // with the key text.
                Call(form, "btnStep0_LicenseActivation_Click", form, EventArgs.Empty);
                Assert.Equal(new[] { "IncorrectSerialNumberError" }, Messages(() => Call(form, "btnStep1_Next_Click", form, EventArgs.Empty)));
                Field<MaskedTextBox>(form, "tbSerialNumber").Text = "ABCDE12345FGHIJ67890";
                // A serial with the right shape but made up fails later, at licence-code
                // generation, and the form stays on notebookPage1.
                Assert.Equal(new[] { "LicenseCodeGenerationError" }, Messages(() => Call(form, "btnStep1_Next_Click", form, EventArgs.Empty)));
                Assert.Same(Field<object>(form, "notebookPage1"), notebook.SelectedPage);

                // Behind the licence-code step: the activation code itself is checked and refused.
                notebook.SelectedPage = Field<Pixel.Controls.NotebookPage>(form, "notebookPage4");
                Assert.Equal(new[] { "IncorrectActivationCodeError" }, Messages(() => Call(form, "btnStep4_Next_Click", form, EventArgs.Empty)));
                // An empty activation code and a made-up one are refused with the same message,
                // and the form stays on notebookPage4.
                Field<MaskedTextBox>(form, "tbActCode").Text = "ABCDE12345FGHIJ67890KLMNO";
                Assert.Equal(new[] { "IncorrectActivationCodeError" }, Messages(() => Call(form, "btnStep4_Next_Click", form, EventArgs.Empty)));
                Assert.Same(Field<object>(form, "notebookPage4"), notebook.SelectedPage);
            }
        }

        [Fact]
        public void TransferRefusedStaysOnTheFirstPage()
        {
            using (FormDeActivation form = new FormDeActivation(new LicenceObject()))
            {
                form.Show();
                // A refused transfer gives this one message and leaves the form on notebookPage0.
                Assert.Equal(new[] { "The license transfer was refused; the license stays on this computer." },
                    Messages(() => Call(form, "btnStep0_LicenseTransfer_Click", form, EventArgs.Empty)));
                Assert.Same(Field<object>(form, "notebookPage0"), Field<Pixel.Controls.Notebook>(form, "notebook").SelectedPage);
            }
        }

        [Fact]
        public void StudioLicenceFileIsRefused()
        {
            string path = Path.Combine(iFolder, StudioLicense.LicenseFileName);
            // Arbitrary text in the licence file must give null instead of a licence.
            File.WriteAllText(path, "Lab Sample, Main St 1");
            string message;
            Assert.Null(StudioLicense.GetFromFile(path, out message));
        }
    }
}
