using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using LIC3;
using PelsaNex.Lng;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class ApplicationMenuTests : IDisposable
    {
        private readonly string iFolder = Path.Combine(Path.GetTempPath(), "eam-appmenu-" + Guid.NewGuid().ToString("N"));

        public ApplicationMenuTests()
        {
            Directory.CreateDirectory(iFolder);
            typeof(GlobalConfiguration).GetField("iConfigFileName", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Path.Combine(iFolder, "Lanbevia.config"));
            GlobalConfiguration.Initialize();
            Localization.SelectLanguage("English");
        }

        public void Dispose()
        {
            Localization.SelectLanguage("English");
            Directory.Delete(iFolder, true);
        }

        private static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static void Call(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>
        /// Runs action and gives the texts of the message boxes it shows (each one is closed).
        /// </summary>
        internal static List<string> Messages(Action action)
        {
            List<string> messages = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    messages.Add(Get<string>(box, "msgbox_text"));
                    box.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return messages;
        }

        [Fact]
        public void LanguageIsPreviewedKeptOnOkAndPutBackOtherwise()
        {
            Assert.Equal(new[] { "Bulgarian", "English" }, Localization.GetLanguageNames());
            using (FormLanguageSelection form = new FormLanguageSelection())
            {
                form.Show();
                Get<ListBox>(form, "listboxLanguages").SelectedItem = "Bulgarian";
                Assert.Equal("Език", Get<Label>(form, "label2").Text);
                form.Close();
            }
            Assert.Equal("English", Localization.SelectedLanguageName);
            Assert.Equal("", GlobalConfiguration.CurrentLanguage);

            using (FormLanguageSelection form = new FormLanguageSelection())
            {
                form.Show();
                Get<ListBox>(form, "listboxLanguages").SelectedItem = "Bulgarian";
                Call(form, "btnOK_Click", form, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal("Bulgarian", GlobalConfiguration.CurrentLanguage);
            using (FormMain main = new FormMain())
                Assert.Equal("&Програма", main.MainMenuStrip.Items[1].Text);
            string question = "^#^слой^#^Да изтрия ли слоя?^#^layer^#^Delete the layer?";
            Assert.Equal("Да изтрия ли слоя?", LanguageSupport.Instance.GetTextByKey(question));
            Localization.SelectLanguage("English");
            Assert.Equal("Delete the layer?", LanguageSupport.Instance.GetTextByKey(question));
        }

        [Fact]
        public void AboutShowsVersionDateAndTheDemoOfAnUnlicensedStart()
        {
            using (FormMain main = new FormMain())
                Assert.True(Get<bool>(main, "iDemoVersion"));
            using (FormAbout about = new FormAbout(true, new LicenceObject()))
            {
                Assert.Equal("2.0.4.17", Get<Label>(about, "lblDynEAMVersion").Text);
                Assert.Equal("2011.03.21", Get<Label>(about, "lblDynReleased").Text);
                Assert.Equal("Demo version", Get<Label>(about, "lblDynSerialNumber").Text);
                Assert.NotNull(about.Icon);
            }
        }

        [Fact]
        public void ShortcutsAreListedByCategoryWithTheirKeys()
        {
            using (new FormMain())
            using (FormKeyboardShortcuts form = new FormKeyboardShortcuts())
            {
                ListView list = Get<ListView>(form, "listViewShortcuts");
                ListViewItem exit = list.Items.Cast<ListViewItem>().Single(i => i.Text == "Exit");
                Assert.Equal("Alt+F4", exit.SubItems[1].Text);
                Assert.Equal("Album", exit.Group.Header);
                Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == "About..." && i.Group.Header == "Application");
                Assert.Equal("GetMouseString", Get<ListView>(form, "listViewMouseOperations").Items[0].Text);
            }
        }

        [Fact]
        public void ActivationRefusesEmptyAndMadeUpCodes()
        {
            using (FormActivation form = new FormActivation(new LicenceObject()))
            {
                form.Show();
                Pixel.Controls.Notebook notebook = Get<Pixel.Controls.Notebook>(form, "notebook");
                Call(form, "btnStep0_LicenseActivation_Click", form, EventArgs.Empty);
                Assert.Equal(new[] { "IncorrectSerialNumberError" }, Messages(() => Call(form, "btnStep1_Next_Click", form, EventArgs.Empty)));
                Get<MaskedTextBox>(form, "tbSerialNumber").Text = "ABCDE12345FGHIJ67890";
                Assert.Equal(new[] { "LicenseCodeGenerationError" }, Messages(() => Call(form, "btnStep1_Next_Click", form, EventArgs.Empty)));
                Assert.Same(Get<object>(form, "notebookPage1"), notebook.SelectedPage);

                // Behind the licence-code step: the activation code itself is checked and refused.
                notebook.SelectedPage = Get<Pixel.Controls.NotebookPage>(form, "notebookPage4");
                Assert.Equal(new[] { "IncorrectActivationCodeError" }, Messages(() => Call(form, "btnStep4_Next_Click", form, EventArgs.Empty)));
                Get<MaskedTextBox>(form, "tbActCode").Text = "ABCDE12345FGHIJ67890KLMNO";
                Assert.Equal(new[] { "IncorrectActivationCodeError" }, Messages(() => Call(form, "btnStep4_Next_Click", form, EventArgs.Empty)));
                Assert.Same(Get<object>(form, "notebookPage4"), notebook.SelectedPage);
            }
        }

        [Fact]
        public void StudioLicenceFileIsWrittenAndReadBack()
        {
            string path = Path.Combine(iFolder, StudioLicense.LicenseFileName);
            StudioLicense.SaveToFile(path, "Lab Sample, Main St 1", "http://lab.example/upload", "LIC-TEXT");
            Assert.DoesNotContain("Lab Sample", File.ReadAllText(path));
            string message;
            StudioLicense licence = StudioLicense.GetFromFile(path, out message);
            Assert.Null(message);
            Assert.Equal("Lab Sample, Main St 1", licence.LabolatoryData);
            Assert.Equal("http://lab.example/upload", licence.SendingURL);
            Assert.Equal("LIC-TEXT", licence.License);
            Assert.Null(StudioLicense.GetFromHasp());
        }

        [Fact]
        public void DamagedStudioLicenceFileGivesAMessage()
        {
            string path = Path.Combine(iFolder, StudioLicense.LicenseFileName);
            StudioLicense.SaveToFile(path, "Lab", "http://lab.example", "LIC");
            byte[] data = File.ReadAllBytes(path);
            data[data.Length / 2] ^= 0xFF;
            File.WriteAllBytes(path, data.Take(data.Length - 5).ToArray());
            string message;
            Assert.Null(StudioLicense.GetFromFile(path, out message));
            Assert.StartsWith("The studio licence file cannot be read: ", message);
        }

        [Fact]
        public void CryptoStreamCodesByPositionAndHidesTheTrim()
        {
            MemoryStream raw = new MemoryStream();
            using (pxCryptoStream writer = new pxCryptoStream(raw, CryptoStreamMode.Write, "key"))
            {
                writer.Write(new byte[] { 1, 2, 3, 4, 5, 6 }, 0, 6);
                Assert.NotEqual(new byte[] { 1, 2, 3, 4, 5, 6 }, raw.ToArray());
                writer.SetTrim(1, 2);
                byte[] buffer = new byte[10];
                Assert.Equal(3, writer.ReadAtPosition(buffer, 0, 10));
                Assert.Equal(new byte[] { 2, 3, 4 }, buffer.Take(3).ToArray());
            }
        }

        [Fact]
        public void OutOfMemoryDialogAnswersAbort()
        {
            DialogResult result = DialogResult.None;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (FormWizardOutOfMem form in Application.OpenForms.OfType<FormWizardOutOfMem>().ToList())
                {
                    Assert.False(Get<Button>(form, "btnContinue").Enabled);
                    Get<Button>(form, "btnAbort").PerformClick();
                }
            };
            timer.Start();
            try { result = FormWizardOutOfMem.ShowOutOfMemory(null); }
            finally { timer.Dispose(); }
            Assert.Equal(DialogResult.Abort, result);
        }
    }
}
