using System.Windows.Forms;
using LIC3;
using PelsaNex.Controls.Imaging;
using PelsaNex.Lng;
using PelsaNex.Utils.Actions;

namespace EventAlbumMaker
{
    /// <summary>
    /// The Application menu (language, shortcuts, licence activation and transfer, about) and, at
    /// the window's start, its licence and its language.
    /// </summary>
    public partial class FormMain
    {
        private LicenceObject iLicence;
        private bool iDemoVersion;

        /// <summary>
        /// A menu caption in the current language; its id is the caption without '&amp;'.
        /// </summary>
        internal static string TranslateCaption(string caption)
        {
            return Lng.GetString("FormMain", caption.Replace("&", ""), caption);
        }

        partial void AddApplicationActions(ActionCollection actions)
        {
            actions.Add(new ActionItem("&Language...", CategoryApplication, Keys.None, (sender, e) => SelectLanguage()));
            actions.Add(new ActionItem("&Keyboard shortcuts...", CategoryApplication, Keys.None, (sender, e) => ShowDialogOf(new FormKeyboardShortcuts())));
            actions.Add(new ActionItem("License &activation...", CategoryApplication, Keys.None, (sender, e) => ShowDialogOf(new FormActivation(iLicence))));
            actions.Add(new ActionItem("License &transfer...", CategoryApplication, Keys.None, (sender, e) => ShowDialogOf(new FormDeActivation(iLicence))));
            actions.Add(new ActionItem("A&bout...", CategoryApplication, Keys.None, (sender, e) => ShowDialogOf(new FormAbout(iDemoVersion, iLicence))));
        }

        /// <summary>
        /// Asks the dongle and the licence object for a licence (without one the program is the
        /// demo), and puts the window and its menus in the current language.
        /// </summary>
        private void StartApplication()
        {
            HaspEx.Instance = new HaspEx();
            iLicence = new LicenceObject();
            iDemoVersion = !HaspEx.Instance.IsValid() && !iLicence.IsLicensed;
            // Save as (PSD export is a module of its own) and Unlock come with a licence only.
            foreach (ThumbnailBar bar in new[] { barPages, barPictures, barOrnaments })
                bar.SaveAsEnabled = bar.UnlockEnabled = !iDemoVersion;
            iCategoryMenus[CategoryAlbum].DropDownItems[iUnlockMenuIndex].Enabled = !iDemoVersion;
            Lng.AutoTranslate(this);
            foreach (ToolStripMenuItem menu in menuMain.Items)
            {
                menu.Text = TranslateCaption(menu.Text);
                foreach (ToolStripItem item in menu.DropDownItems)
                    item.Text = TranslateCaption(item.Text);
            }
        }

        /// <summary>
        /// A language kept with OK restarts the window in it.
        /// </summary>
        private void SelectLanguage()
        {
            using (FormLanguageSelection form = new FormLanguageSelection())
                if (form.ShowDialog(this) == DialogResult.OK)
                    Restart();
        }

        private void ShowDialogOf(Form form)
        {
            using (form)
                form.ShowDialog(this);
        }
    }
}
