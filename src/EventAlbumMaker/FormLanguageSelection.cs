using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelsaNex;
using PelsaNex.ImageProcessor.FileHelpers;
using PelsaNex.Controls.Buttons;
using PelsaNex.Controls.Imaging;

namespace EventAlbumMaker
{
    public class FormLanguageSelection : Form
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Lists the available interface languages; a change of selection switches the language at
        /// once so the user can preview it.
        /// </summary>
        private System.Windows.Forms.ListBox listboxLanguages;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblConstWhatDoYouWantToDo;
        private PelsaNex.Controls.Buttons.AquaButton btnOK;
        private System.Windows.Forms.Panel pnlCloseWindow;
        private PelsaNex.Controls.Imaging.TransparentPictureBox pbCloseWindow;
        /// <summary>
        /// Temporary language copy, for returning back...
        /// </summary>
        private string iTempLang;

        /// <summary>
        /// Disposes this form and all it's components
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
        }
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormLanguageSelection()
        {
        }

        /// <summary>
        /// Main paint function...
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Selects default language based on setup... called in main window so that
        /// this function is an interface to this window...
        /// </summary>
        public void SelectLanguageOnStartup(string langName)
        {
        }

        private void LanguageSelectionForm_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies the chosen language right away; the previous choice stays in iTempLang so it can
        /// be undone.
        /// </summary>
        private void listboxLanguages_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// If the form closes without OK, the language saved in iTempLang is put back.
        /// </summary>
        private void LanguageSelectionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Confirms the shown language, so closing afterwards keeps it and does not revert.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The close panel and its picture both close the window; the two handlers must stay in
        /// step because either control may get the click.
        /// </summary>
        private void pnlCloseWindow_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void pbCloseWindow_MouseClick(object sender, MouseEventArgs e)
        {
        }
    }
}
