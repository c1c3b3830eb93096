using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelsaNex;
using PelsaNex.Lng;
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
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listboxLanguages = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblConstWhatDoYouWantToDo = new System.Windows.Forms.Label();
            this.btnOK = new PelsaNex.Controls.Buttons.AquaButton();
            this.pnlCloseWindow = new System.Windows.Forms.Panel();
            this.pbCloseWindow = new PelsaNex.Controls.Imaging.TransparentPictureBox();
            this.pnlCloseWindow.SuspendLayout();
            this.SuspendLayout();
            //
            // listboxLanguages
            //
            this.listboxLanguages.Location = new System.Drawing.Point(20, 70);
            this.listboxLanguages.Name = "listboxLanguages";
            this.listboxLanguages.Size = new System.Drawing.Size(260, 108);
            this.listboxLanguages.TabIndex = 0;
            this.listboxLanguages.SelectedIndexChanged += new System.EventHandler(this.listboxLanguages_SelectedIndexChanged);
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(16, 12);
            this.label2.Name = "label2";
            this.label2.Text = "Language";
            //
            // lblConstWhatDoYouWantToDo
            //
            this.lblConstWhatDoYouWantToDo.Location = new System.Drawing.Point(17, 42);
            this.lblConstWhatDoYouWantToDo.Name = "lblConstWhatDoYouWantToDo";
            this.lblConstWhatDoYouWantToDo.Size = new System.Drawing.Size(263, 22);
            this.lblConstWhatDoYouWantToDo.Text = "Select the language of the program:";
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(190, 190);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // pnlCloseWindow
            //
            this.pnlCloseWindow.BackColor = System.Drawing.Color.IndianRed;
            this.pnlCloseWindow.Controls.Add(this.pbCloseWindow);
            this.pnlCloseWindow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlCloseWindow.Location = new System.Drawing.Point(276, 4);
            this.pnlCloseWindow.Name = "pnlCloseWindow";
            this.pnlCloseWindow.Size = new System.Drawing.Size(20, 20);
            this.pnlCloseWindow.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlCloseWindow_MouseClick);
            //
            // pbCloseWindow
            //
            this.pbCloseWindow.Location = new System.Drawing.Point(2, 2);
            this.pbCloseWindow.Name = "pbCloseWindow";
            this.pbCloseWindow.Size = new System.Drawing.Size(16, 16);
            this.pbCloseWindow.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbCloseWindow_MouseClick);
            //
            // FormLanguageSelection
            //
            this.AcceptButton = this.btnOK;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(300, 232);
            this.Controls.Add(this.pnlCloseWindow);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblConstWhatDoYouWantToDo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listboxLanguages);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormLanguageSelection";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Language";
            this.Shown += new System.EventHandler(this.LanguageSelectionForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LanguageSelectionForm_FormClosing);
            this.pnlCloseWindow.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormLanguageSelection()
        {
            InitializeComponent();
            listboxLanguages.Items.AddRange(Localization.GetLanguageNames());
            iTempLang = Localization.SelectedLanguageName;
            Lng.AutoTranslate(this);
        }

        /// <summary>
        /// Main paint function...
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The window has no border of its own: a frame is drawn round it.
            e.Graphics.DrawRectangle(Pens.SteelBlue, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }

        /// <summary>
        /// Selects default language based on setup... called in main window so that
        /// this function is an interface to this window...
        /// </summary>
        public void SelectLanguageOnStartup(string langName)
        {
            Localization.SelectLanguage(langName);
        }

        private void LanguageSelectionForm_Shown(object sender, EventArgs e)
        {
            listboxLanguages.SelectedItem = Localization.SelectedLanguageName;
        }

        /// <summary>
        /// Applies the chosen language right away; the previous choice stays in iTempLang so it can
        /// be undone.
        /// </summary>
        private void listboxLanguages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listboxLanguages.SelectedItem == null)
                return;
            Localization.SelectLanguage((string)listboxLanguages.SelectedItem);
            Lng.AutoTranslate(this);
        }

        /// <summary>
        /// If the form closes without OK, the language saved in iTempLang is put back.
        /// </summary>
        private void LanguageSelectionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (iTempLang != null)
                Localization.SelectLanguage(iTempLang);
        }

        /// <summary>
        /// Confirms the shown language, so closing afterwards keeps it and does not revert.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            iTempLang = null;
            GlobalConfiguration.CurrentLanguage = Localization.SelectedLanguageName;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The close panel and its picture both close the window; the two handlers must stay in
        /// step because either control may get the click.
        /// </summary>
        private void pnlCloseWindow_MouseClick(object sender, MouseEventArgs e)
        {
            Close();
        }

        private void pbCloseWindow_MouseClick(object sender, MouseEventArgs e)
        {
            Close();
        }
    }
}
