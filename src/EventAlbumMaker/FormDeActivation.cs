/*
 * Runs a borderless two-page dialog that removes the licence from this computer through the
 * licence object it is given and shows the resulting uninstall code. Page 0 asks for confirmation.
 * After a successful Deactivate, page 1 shows the code in a read-only box, and its OK button
 * closes the form with DialogResult.OK. Not now, which is also the form's cancel button, closes it
 * with DialogResult.Cancel. The red corner panel and its picture close the form directly.
 */
namespace EventAlbumMaker
{
    using PelsaNex.Controls.Buttons;
    using PelsaNex.Controls.Imaging;
    using PelsaNex.Lng;
    using PelsaNex.Utils;
    using PelsaNex.Utils.Debugging.DebugHistory;
    using LIC3;
    using Pixel.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public class FormDeActivation : Form
    {
        private ModuleData iThisModule;
        private LicenceObject licObject;
        private IContainer components;
        private MaskedTextBox tbUninstallCode;
        private Label lblConstStep1_UninstallCode;
        private Label lblConstStep0_Text2;
        private Label lblConstStep0_Text3;
        private Label lblConstStep0_Text1;
        private Notebook notebook;
        private NotebookPage notebookPage0;
        private NotebookPage notebookPage1;
        private Label lblConstStep1_Text1;
        private Panel pnlCloseWindow;
        private TransparentPictureBox pbCloseWindow;
        private Label lblConstLicenseTransfer;
        private AquaButton btnStep0_DoNotTransferNow;
        private AquaButton btnStep0_LicenseTransfer;
        private AquaButton btnStep1_OK;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormDeActivation(LicenceObject licObject)
        {
            this.licObject = licObject;
            InitializeComponent();
            Lng.AutoTranslate(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notebook = new Pixel.Controls.Notebook();
            this.notebookPage0 = new Pixel.Controls.NotebookPage();
            this.notebookPage1 = new Pixel.Controls.NotebookPage();
            this.lblConstLicenseTransfer = new System.Windows.Forms.Label();
            this.lblConstStep0_Text1 = new System.Windows.Forms.Label();
            this.lblConstStep0_Text2 = new System.Windows.Forms.Label();
            this.lblConstStep0_Text3 = new System.Windows.Forms.Label();
            this.lblConstStep1_Text1 = new System.Windows.Forms.Label();
            this.lblConstStep1_UninstallCode = new System.Windows.Forms.Label();
            this.tbUninstallCode = new System.Windows.Forms.MaskedTextBox();
            this.btnStep0_LicenseTransfer = new PelsaNex.Controls.Buttons.AquaButton();
            this.btnStep0_DoNotTransferNow = new PelsaNex.Controls.Buttons.AquaButton();
            this.btnStep1_OK = new PelsaNex.Controls.Buttons.AquaButton();
            this.pnlCloseWindow = new System.Windows.Forms.Panel();
            this.pbCloseWindow = new PelsaNex.Controls.Imaging.TransparentPictureBox();
            this.notebook.SuspendLayout();
            this.SuspendLayout();
            this.lblConstLicenseTransfer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.lblConstLicenseTransfer.Location = new System.Drawing.Point(16, 10);
            this.lblConstLicenseTransfer.Name = "lblConstLicenseTransfer";
            this.lblConstLicenseTransfer.Size = new System.Drawing.Size(400, 24);
            this.lblConstLicenseTransfer.Text = "License transfer";
            this.lblConstStep0_Text1.Location = new System.Drawing.Point(10, 10);
            this.lblConstStep0_Text1.Name = "lblConstStep0_Text1";
            this.lblConstStep0_Text1.Size = new System.Drawing.Size(430, 36);
            this.lblConstStep0_Text1.Text = "To move the license to another computer, it is removed from this one first.";
            this.lblConstStep0_Text2.Location = new System.Drawing.Point(10, 50);
            this.lblConstStep0_Text2.Name = "lblConstStep0_Text2";
            this.lblConstStep0_Text2.Size = new System.Drawing.Size(430, 36);
            this.lblConstStep0_Text2.Text = "You then get an uninstall code; send it to us with your serial number.";
            this.lblConstStep0_Text3.Location = new System.Drawing.Point(10, 90);
            this.lblConstStep0_Text3.Name = "lblConstStep0_Text3";
            this.lblConstStep0_Text3.Size = new System.Drawing.Size(430, 24);
            this.lblConstStep0_Text3.Text = "Do you want to transfer the license now?";
            this.lblConstStep1_Text1.Location = new System.Drawing.Point(10, 10);
            this.lblConstStep1_Text1.Name = "lblConstStep1_Text1";
            this.lblConstStep1_Text1.Size = new System.Drawing.Size(430, 36);
            this.lblConstStep1_Text1.Text = "The license has been removed from this computer. Your uninstall code:";
            this.lblConstStep1_UninstallCode.Location = new System.Drawing.Point(10, 56);
            this.lblConstStep1_UninstallCode.Name = "lblConstStep1_UninstallCode";
            this.lblConstStep1_UninstallCode.Size = new System.Drawing.Size(110, 20);
            this.lblConstStep1_UninstallCode.Text = "Uninstall code:";
            this.tbUninstallCode.Location = new System.Drawing.Point(124, 53);
            this.tbUninstallCode.Name = "tbUninstallCode";
            this.tbUninstallCode.ReadOnly = true;
            this.tbUninstallCode.Size = new System.Drawing.Size(300, 20);
            this.btnStep0_LicenseTransfer.Location = new System.Drawing.Point(160, 150);
            this.btnStep0_LicenseTransfer.Name = "btnStep0_LicenseTransfer";
            this.btnStep0_LicenseTransfer.Size = new System.Drawing.Size(130, 28);
            this.btnStep0_LicenseTransfer.Text = "Transfer license";
            this.btnStep0_LicenseTransfer.Click += new System.EventHandler(this.btnStep0_LicenseTransfer_Click);
            this.btnStep0_DoNotTransferNow.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnStep0_DoNotTransferNow.Location = new System.Drawing.Point(300, 150);
            this.btnStep0_DoNotTransferNow.Name = "btnStep0_DoNotTransferNow";
            this.btnStep0_DoNotTransferNow.Size = new System.Drawing.Size(130, 28);
            this.btnStep0_DoNotTransferNow.Text = "Not now";
            this.btnStep1_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnStep1_OK.Location = new System.Drawing.Point(300, 150);
            this.btnStep1_OK.Name = "btnStep1_OK";
            this.btnStep1_OK.Size = new System.Drawing.Size(130, 28);
            this.btnStep1_OK.Text = "OK";
            this.notebookPage0.Controls.Add(this.lblConstStep0_Text1);
            this.notebookPage0.Controls.Add(this.lblConstStep0_Text2);
            this.notebookPage0.Controls.Add(this.lblConstStep0_Text3);
            this.notebookPage0.Controls.Add(this.btnStep0_LicenseTransfer);
            this.notebookPage0.Controls.Add(this.btnStep0_DoNotTransferNow);
            this.notebookPage0.Name = "notebookPage0";
            this.notebookPage1.Controls.Add(this.lblConstStep1_Text1);
            this.notebookPage1.Controls.Add(this.lblConstStep1_UninstallCode);
            this.notebookPage1.Controls.Add(this.tbUninstallCode);
            this.notebookPage1.Controls.Add(this.btnStep1_OK);
            this.notebookPage1.Name = "notebookPage1";
            this.notebook.Controls.Add(this.notebookPage0);
            this.notebook.Controls.Add(this.notebookPage1);
            this.notebook.Location = new System.Drawing.Point(10, 44);
            this.notebook.Name = "notebook";
            this.notebook.Size = new System.Drawing.Size(450, 196);
            this.notebook.SelectedPage = this.notebookPage0;
            this.pnlCloseWindow.BackColor = System.Drawing.Color.IndianRed;
            this.pnlCloseWindow.Controls.Add(this.pbCloseWindow);
            this.pnlCloseWindow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlCloseWindow.Location = new System.Drawing.Point(446, 4);
            this.pnlCloseWindow.Name = "pnlCloseWindow";
            this.pnlCloseWindow.Size = new System.Drawing.Size(20, 20);
            this.pnlCloseWindow.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlCloseWindow_MouseClick);
            this.pbCloseWindow.Location = new System.Drawing.Point(2, 2);
            this.pbCloseWindow.Name = "pbCloseWindow";
            this.pbCloseWindow.Size = new System.Drawing.Size(16, 16);
            this.pbCloseWindow.Click += new System.EventHandler(this.pbCloseWindow_Click);
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnStep0_DoNotTransferNow;
            this.ClientSize = new System.Drawing.Size(470, 250);
            this.Controls.Add(this.notebook);
            this.Controls.Add(this.pnlCloseWindow);
            this.Controls.Add(this.lblConstLicenseTransfer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormDeActivation";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "License transfer";
            this.notebook.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The licence object removes the licence and gives the uninstall code to send in; a refusal
        /// is shown and the first page stays.
        /// </summary>
        private void btnStep0_LicenseTransfer_Click(object sender, EventArgs e)
        {
            string uninstallCode;
            // Deactivate hands back the uninstall code through its out parameter; the code is
            // shown only when the result is OK.
            if (licObject.Deactivate(out uninstallCode) != LicenceObject.Result.OK)
            {
                // The warning text is looked up for this form under the key TransferRefused, with
                // the English wording passed along with it.
                MessageBox.Show(this, Lng.GetLocalString(this, "TransferRefused", "The license transfer was refused; the license stays on this computer."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            tbUninstallCode.Text = uninstallCode;
            // The transfer button lives only on page 0, so once the code is shown there is no way
            // back to request another removal from this dialog.
            notebook.SelectedPage = notebookPage1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void pbCloseWindow_Click(object sender, EventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void pnlCloseWindow_MouseClick(object sender, MouseEventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            // The frame is one pixel smaller than the client size, so its right and bottom edges
            // fall on the last visible pixel row and column.
            base.OnPaint(e);
            // The window has no border of its own: a frame is drawn round it.
            e.Graphics.DrawRectangle(Pens.SteelBlue, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }
}
