/*
 * Runs a borderless wizard that activates the licence through the licence object it is given,
 * moving between notebook pages as each step succeeds. Page 0 offers to activate, and page 1 takes
 * the serial number. Page 2 is shown while the licence object builds this computer's licence code
 * in the background. The callback puts that code on page 4, which asks for the activation code. A
 * successful Activate leads to page 3, whose OK button closes the form with DialogResult.OK, so
 * page 4 comes before page 3 in the flow. A failure shows a warning and leaves the user on a page
 * where the input can be entered again.
 */
namespace EventAlbumMaker
{
    using PelsaNex.Controls.Buttons;
    using PelsaNex.Controls.Imaging;
    using PelsaNex.Lng;
    using LIC3;
    using Pixel.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using PelsaNex.Utils;
    using PelsaNex.Utils.Debugging.DebugHistory;

    public class FormActivation : Form
    {
        private IContainer components;
        private MaskedTextBox tbSerialNumber;
        private Label lblConstStep1_SerialNumber;
        private Label lblConstDataLoadingInProgress;
        private Label lblConstStep0_Text2;
        private Label lblConstStep0_Text3;
        private Label lblConstActivationCompleted;
        private Label lblConstStep4_Text1;
        private Label lblConstStep0_Text1;
        private LinkLabel lblConstActivationLink;
        private MaskedTextBox tbActCode;
        private Label lblConstStep4_ActivationCode;
        private TextBox tbLicCode;
        private Label lblConstStep4_LicenseCode;
        private Notebook notebook;
        private NotebookPage notebookPage0;
        private NotebookPage notebookPage1;
        private NotebookPage notebookPage2;
        private NotebookPage notebookPage3;
        private NotebookPage notebookPage4;
        private Label lblConstStep4_Text2;
        private Label lblConstStep4_Text3;
        private Label lblConstStep1_Text1;
        private Panel pnlCloseWindow;
        private TransparentPictureBox pbCloseWindow;
        private Label lblConstLicenseActivation;
        private AquaButton btnStep0_DoNotActivateLicenseNow;
        private AquaButton btnStep0_LicenseActivation;
        private AquaButton btnStep1_Cancel;
        private AquaButton btnStep1_Next;
        private AquaButton btnStep4_Cancel;
        private AquaButton btnStep4_Next;
        private AquaButton btnStep5_OK;
        private Label lblConstStep1_Text2;
        private LinkLabel linkLblStep1_Mail;
        private ModuleData iThisModule;
        /// <summary>
        /// Licence object supplied by the caller; the licence code generation and the activation
        /// both go through it.
        /// </summary>
        private LicenceObject licObject;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormActivation(LicenceObject licObject)
        {
            this.licObject = licObject;
            InitializeComponent();
            // Comes after InitializeComponent, so every control and its designer text already
            // exist when the form is handed over for translation.
            Lng.AutoTranslate(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void activationLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://" + lblConstActivationLink.Text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnStep0_LicenseActivation_Click(object sender, EventArgs e)
        {
            notebook.SelectedPage = notebookPage1;
        }

        /// <summary>
        /// A complete serial number is handed to the licence object, which answers with the licence
        /// code of this computer (licCodeGenAsyncResultMethod); meanwhile the loading page shows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnStep1_Next_Click(object sender, EventArgs e)
        {
            // MaskCompleted is true only when every required position of the mask (four groups of
            // five alphanumerics) is filled, so a partial serial keeps the user on page 1.
            if (!tbSerialNumber.MaskCompleted)
            {
                MessageBox.Show(this, IncorrectSerialNumberError, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The loading page is selected before the call, so if the callback runs at once, its
            // own page choice is the one left showing. Text includes the dashes, because
            // TextMaskFormat keeps its default.
            notebook.SelectedPage = notebookPage2;
            licObject.GenerateLicenceCodeAsync(tbSerialNumber.Text, licCodeGenAsyncResultMethod);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnStep4_Next_Click(object sender, EventArgs e)
        {
            // The || stops early: Activate runs only once the 25-character activation mask is
            // complete. An incomplete code and any result other than OK give the same warning and
            // leave page 4 showing.
            if (!tbActCode.MaskCompleted || licObject.Activate(tbLicCode.Text, tbActCode.Text) != LicenceObject.Result.OK)
            {
                MessageBox.Show(this, IncorrectActivationCodeError, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Page 3 is the completion page and is reached only after Activate returns OK.
            notebook.SelectedPage = notebookPage3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnStep5_OK_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so that the caller sees OK; the cancel buttons
            // carry DialogResult.Cancel instead.
            DialogResult = DialogResult.OK;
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
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notebook = new Pixel.Controls.Notebook();
            this.notebookPage0 = new Pixel.Controls.NotebookPage();
            this.notebookPage1 = new Pixel.Controls.NotebookPage();
            this.notebookPage2 = new Pixel.Controls.NotebookPage();
            this.notebookPage3 = new Pixel.Controls.NotebookPage();
            this.notebookPage4 = new Pixel.Controls.NotebookPage();
            this.lblConstLicenseActivation = new System.Windows.Forms.Label();
            this.lblConstStep0_Text1 = new System.Windows.Forms.Label();
            this.lblConstStep0_Text2 = new System.Windows.Forms.Label();
            this.lblConstStep0_Text3 = new System.Windows.Forms.Label();
            this.lblConstStep1_Text1 = new System.Windows.Forms.Label();
            this.lblConstStep1_SerialNumber = new System.Windows.Forms.Label();
            this.lblConstStep1_Text2 = new System.Windows.Forms.Label();
            this.lblConstDataLoadingInProgress = new System.Windows.Forms.Label();
            this.lblConstActivationCompleted = new System.Windows.Forms.Label();
            this.lblConstStep4_Text1 = new System.Windows.Forms.Label();
            this.lblConstStep4_LicenseCode = new System.Windows.Forms.Label();
            this.lblConstStep4_Text2 = new System.Windows.Forms.Label();
            this.lblConstStep4_Text3 = new System.Windows.Forms.Label();
            this.lblConstStep4_ActivationCode = new System.Windows.Forms.Label();
            this.linkLblStep1_Mail = new System.Windows.Forms.LinkLabel();
            this.lblConstActivationLink = new System.Windows.Forms.LinkLabel();
            this.btnStep0_LicenseActivation = new PelsaNex.Controls.Buttons.AquaButton();
            this.btnStep0_DoNotActivateLicenseNow = new PelsaNex.Controls.Buttons.AquaButton();
            this.btnStep1_Next = new PelsaNex.Controls.Buttons.AquaButton();
            this.btnStep1_Cancel = new PelsaNex.Controls.Buttons.AquaButton();
            this.btnStep4_Next = new PelsaNex.Controls.Buttons.AquaButton();
            this.btnStep4_Cancel = new PelsaNex.Controls.Buttons.AquaButton();
            this.btnStep5_OK = new PelsaNex.Controls.Buttons.AquaButton();
            this.tbSerialNumber = new System.Windows.Forms.MaskedTextBox();
            this.tbLicCode = new System.Windows.Forms.TextBox();
            this.tbActCode = new System.Windows.Forms.MaskedTextBox();
            this.pnlCloseWindow = new System.Windows.Forms.Panel();
            this.pbCloseWindow = new PelsaNex.Controls.Imaging.TransparentPictureBox();
            this.notebook.SuspendLayout();
            this.SuspendLayout();
            this.lblConstLicenseActivation.Location = new System.Drawing.Point(16, 10);
            this.lblConstLicenseActivation.Name = "lblConstLicenseActivation";
            this.lblConstLicenseActivation.Size = new System.Drawing.Size(400, 24);
            this.lblConstLicenseActivation.Text = "License activation";
            this.lblConstLicenseActivation.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.lblConstStep0_Text1.Location = new System.Drawing.Point(10, 10);
            this.lblConstStep0_Text1.Name = "lblConstStep0_Text1";
            this.lblConstStep0_Text1.Size = new System.Drawing.Size(430, 36);
            this.lblConstStep0_Text1.Text = "This copy of Event Album Maker runs as a demo version until its license is activated.";
            this.lblConstStep0_Text2.Location = new System.Drawing.Point(10, 50);
            this.lblConstStep0_Text2.Name = "lblConstStep0_Text2";
            this.lblConstStep0_Text2.Size = new System.Drawing.Size(430, 36);
            this.lblConstStep0_Text2.Text = "To activate it you need the serial number you got with the program and a connection to the activation site.";
            this.lblConstStep0_Text3.Location = new System.Drawing.Point(10, 90);
            this.lblConstStep0_Text3.Name = "lblConstStep0_Text3";
            this.lblConstStep0_Text3.Size = new System.Drawing.Size(430, 24);
            this.lblConstStep0_Text3.Text = "Do you want to activate the license now?";
            this.lblConstStep1_Text1.Location = new System.Drawing.Point(10, 10);
            this.lblConstStep1_Text1.Name = "lblConstStep1_Text1";
            this.lblConstStep1_Text1.Size = new System.Drawing.Size(430, 36);
            this.lblConstStep1_Text1.Text = "Step 1: enter the serial number of your license.";
            this.lblConstStep1_SerialNumber.Location = new System.Drawing.Point(10, 56);
            this.lblConstStep1_SerialNumber.Name = "lblConstStep1_SerialNumber";
            this.lblConstStep1_SerialNumber.Size = new System.Drawing.Size(110, 20);
            this.lblConstStep1_SerialNumber.Text = "Serial number:";
            this.lblConstStep1_Text2.Location = new System.Drawing.Point(10, 100);
            this.lblConstStep1_Text2.Name = "lblConstStep1_Text2";
            this.lblConstStep1_Text2.Size = new System.Drawing.Size(430, 20);
            this.lblConstStep1_Text2.Text = "No serial number? Write to us:";
            this.lblConstDataLoadingInProgress.Location = new System.Drawing.Point(10, 100);
            this.lblConstDataLoadingInProgress.Name = "lblConstDataLoadingInProgress";
            this.lblConstDataLoadingInProgress.Size = new System.Drawing.Size(430, 24);
            this.lblConstDataLoadingInProgress.Text = "Data loading in progress, please wait...";
            this.lblConstActivationCompleted.Location = new System.Drawing.Point(10, 60);
            this.lblConstActivationCompleted.Name = "lblConstActivationCompleted";
            this.lblConstActivationCompleted.Size = new System.Drawing.Size(430, 24);
            this.lblConstActivationCompleted.Text = "The license has been activated. Thank you!";
            this.lblConstStep4_Text1.Location = new System.Drawing.Point(10, 10);
            this.lblConstStep4_Text1.Name = "lblConstStep4_Text1";
            this.lblConstStep4_Text1.Size = new System.Drawing.Size(430, 20);
            this.lblConstStep4_Text1.Text = "Step 2: this is the license code of this computer.";
            this.lblConstStep4_LicenseCode.Location = new System.Drawing.Point(10, 36);
            this.lblConstStep4_LicenseCode.Name = "lblConstStep4_LicenseCode";
            this.lblConstStep4_LicenseCode.Size = new System.Drawing.Size(110, 20);
            this.lblConstStep4_LicenseCode.Text = "License code:";
            this.lblConstStep4_Text2.Location = new System.Drawing.Point(10, 66);
            this.lblConstStep4_Text2.Name = "lblConstStep4_Text2";
            this.lblConstStep4_Text2.Size = new System.Drawing.Size(430, 20);
            this.lblConstStep4_Text2.Text = "Enter it on the activation site to get the activation code:";
            this.lblConstStep4_Text3.Location = new System.Drawing.Point(10, 112);
            this.lblConstStep4_Text3.Name = "lblConstStep4_Text3";
            this.lblConstStep4_Text3.Size = new System.Drawing.Size(430, 20);
            this.lblConstStep4_Text3.Text = "Step 3: enter the activation code you got.";
            this.lblConstStep4_ActivationCode.Location = new System.Drawing.Point(10, 138);
            this.lblConstStep4_ActivationCode.Name = "lblConstStep4_ActivationCode";
            this.lblConstStep4_ActivationCode.Size = new System.Drawing.Size(110, 20);
            this.lblConstStep4_ActivationCode.Text = "Activation code:";
            this.linkLblStep1_Mail.Location = new System.Drawing.Point(10, 122);
            this.linkLblStep1_Mail.Name = "linkLblStep1_Mail";
            this.linkLblStep1_Mail.Size = new System.Drawing.Size(300, 20);
            this.linkLblStep1_Mail.Text = "licence@studio.example";
            this.linkLblStep1_Mail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLblStep1_Mail_LinkClicked);
            this.lblConstActivationLink.Location = new System.Drawing.Point(10, 88);
            this.lblConstActivationLink.Name = "lblConstActivationLink";
            this.lblConstActivationLink.Size = new System.Drawing.Size(300, 20);
            this.lblConstActivationLink.Text = "www.studio.example/activation";
            this.lblConstActivationLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.activationLinkLabel_LinkClicked);
            this.btnStep0_LicenseActivation.Location = new System.Drawing.Point(160, 150);
            this.btnStep0_LicenseActivation.Name = "btnStep0_LicenseActivation";
            this.btnStep0_LicenseActivation.Size = new System.Drawing.Size(130, 28);
            this.btnStep0_LicenseActivation.Text = "Activate license";
            this.btnStep0_LicenseActivation.Click += new System.EventHandler(this.btnStep0_LicenseActivation_Click);
            this.btnStep0_DoNotActivateLicenseNow.Location = new System.Drawing.Point(300, 150);
            this.btnStep0_DoNotActivateLicenseNow.Name = "btnStep0_DoNotActivateLicenseNow";
            this.btnStep0_DoNotActivateLicenseNow.Size = new System.Drawing.Size(130, 28);
            this.btnStep0_DoNotActivateLicenseNow.Text = "Not now";
            this.btnStep1_Next.Location = new System.Drawing.Point(160, 150);
            this.btnStep1_Next.Name = "btnStep1_Next";
            this.btnStep1_Next.Size = new System.Drawing.Size(130, 28);
            this.btnStep1_Next.Text = "Next";
            this.btnStep1_Next.Click += new System.EventHandler(this.btnStep1_Next_Click);
            this.btnStep1_Cancel.Location = new System.Drawing.Point(300, 150);
            this.btnStep1_Cancel.Name = "btnStep1_Cancel";
            this.btnStep1_Cancel.Size = new System.Drawing.Size(130, 28);
            this.btnStep1_Cancel.Text = "Cancel";
            this.btnStep4_Next.Location = new System.Drawing.Point(160, 170);
            this.btnStep4_Next.Name = "btnStep4_Next";
            this.btnStep4_Next.Size = new System.Drawing.Size(130, 28);
            this.btnStep4_Next.Text = "Next";
            this.btnStep4_Next.Click += new System.EventHandler(this.btnStep4_Next_Click);
            this.btnStep4_Cancel.Location = new System.Drawing.Point(300, 170);
            this.btnStep4_Cancel.Name = "btnStep4_Cancel";
            this.btnStep4_Cancel.Size = new System.Drawing.Size(130, 28);
            this.btnStep4_Cancel.Text = "Cancel";
            this.btnStep5_OK.Location = new System.Drawing.Point(300, 150);
            this.btnStep5_OK.Name = "btnStep5_OK";
            this.btnStep5_OK.Size = new System.Drawing.Size(130, 28);
            this.btnStep5_OK.Text = "OK";
            this.btnStep5_OK.Click += new System.EventHandler(this.btnStep5_OK_Click);
            this.btnStep0_DoNotActivateLicenseNow.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnStep1_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnStep4_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.tbSerialNumber.Location = new System.Drawing.Point(124, 53);
            this.tbSerialNumber.Mask = "AAAAA-AAAAA-AAAAA-AAAAA";
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.Size = new System.Drawing.Size(200, 20);
            this.tbLicCode.Location = new System.Drawing.Point(124, 33);
            this.tbLicCode.Name = "tbLicCode";
            this.tbLicCode.ReadOnly = true;
            this.tbLicCode.Size = new System.Drawing.Size(300, 20);
            this.tbActCode.Location = new System.Drawing.Point(124, 135);
            this.tbActCode.Mask = "AAAAA-AAAAA-AAAAA-AAAAA-AAAAA";
            this.tbActCode.Name = "tbActCode";
            this.tbActCode.Size = new System.Drawing.Size(240, 20);
            this.notebookPage0.Name = "notebookPage0";
            this.notebookPage0.Controls.Add(this.lblConstStep0_Text1);
            this.notebookPage0.Controls.Add(this.lblConstStep0_Text2);
            this.notebookPage0.Controls.Add(this.lblConstStep0_Text3);
            this.notebookPage0.Controls.Add(this.btnStep0_LicenseActivation);
            this.notebookPage0.Controls.Add(this.btnStep0_DoNotActivateLicenseNow);
            this.notebookPage1.Name = "notebookPage1";
            this.notebookPage1.Controls.Add(this.lblConstStep1_Text1);
            this.notebookPage1.Controls.Add(this.lblConstStep1_SerialNumber);
            this.notebookPage1.Controls.Add(this.tbSerialNumber);
            this.notebookPage1.Controls.Add(this.lblConstStep1_Text2);
            this.notebookPage1.Controls.Add(this.linkLblStep1_Mail);
            this.notebookPage1.Controls.Add(this.btnStep1_Next);
            this.notebookPage1.Controls.Add(this.btnStep1_Cancel);
            this.notebookPage2.Name = "notebookPage2";
            this.notebookPage2.Controls.Add(this.lblConstDataLoadingInProgress);
            this.notebookPage3.Name = "notebookPage3";
            this.notebookPage3.Controls.Add(this.lblConstActivationCompleted);
            this.notebookPage3.Controls.Add(this.btnStep5_OK);
            this.notebookPage4.Name = "notebookPage4";
            this.notebookPage4.Controls.Add(this.lblConstStep4_Text1);
            this.notebookPage4.Controls.Add(this.lblConstStep4_LicenseCode);
            this.notebookPage4.Controls.Add(this.tbLicCode);
            this.notebookPage4.Controls.Add(this.lblConstStep4_Text2);
            this.notebookPage4.Controls.Add(this.lblConstActivationLink);
            this.notebookPage4.Controls.Add(this.lblConstStep4_Text3);
            this.notebookPage4.Controls.Add(this.lblConstStep4_ActivationCode);
            this.notebookPage4.Controls.Add(this.tbActCode);
            this.notebookPage4.Controls.Add(this.btnStep4_Next);
            this.notebookPage4.Controls.Add(this.btnStep4_Cancel);
            this.notebook.Controls.Add(this.notebookPage0);
            this.notebook.Controls.Add(this.notebookPage1);
            this.notebook.Controls.Add(this.notebookPage2);
            this.notebook.Controls.Add(this.notebookPage3);
            this.notebook.Controls.Add(this.notebookPage4);
            this.notebook.Location = new System.Drawing.Point(10, 44);
            this.notebook.Name = "notebook";
            this.notebook.Size = new System.Drawing.Size(450, 206);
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
            this.CancelButton = this.btnStep1_Cancel;
            this.ClientSize = new System.Drawing.Size(470, 260);
            this.Controls.Add(this.notebook);
            this.Controls.Add(this.pnlCloseWindow);
            this.Controls.Add(this.lblConstLicenseActivation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormActivation";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "License activation";
            this.notebook.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void licCodeGenAsyncResultMethod(LicenceObject.Result result, string licenceCode)
        {
            // The answer may come on another thread.
            if (InvokeRequired)
            {
                // Posts the same call with the same arguments to the UI thread and returns; on
                // that second pass InvokeRequired is false.
                BeginInvoke(new LicenceObject.LicenceCodeResultMethod(licCodeGenAsyncResultMethod), result, licenceCode);
                return;
            }
            if (result != LicenceObject.Result.OK)
            {
                // On failure the wizard goes back to the serial page, so the user can change the
                // serial and press Next again.
                notebook.SelectedPage = notebookPage1;
                MessageBox.Show(this, LicenseCodeGenerationError, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The read-only box shows the code to give on the activation site; its Text is also
            // what btnStep4_Next_Click passes to Activate.
            tbLicCode.Text = licenceCode;
            notebook.SelectedPage = notebookPage4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void linkLblStep1_Mail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("mailto:" + linkLblStep1_Mail.Text);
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
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The window has no border of its own: a frame is drawn round it.
            e.Graphics.DrawRectangle(Pens.SteelBlue, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }

        /// <summary>
        /// Shown as the warning when the serial mask is incomplete. The other two texts below cover
        /// a rejected activation code and a failed licence code generation.
        /// </summary>
        private string IncorrectSerialNumberError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Hidden text: the holder gives its own name.
                return nameof(IncorrectSerialNumberError);
            }
        }

        private string IncorrectActivationCodeError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Hidden text: the holder gives its own name.
                return nameof(IncorrectActivationCodeError);
            }
        }

        private string LicenseCodeGenerationError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Hidden text: the holder gives its own name.
                return nameof(LicenseCodeGenerationError);
            }
        }
    }
}
