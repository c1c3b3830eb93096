namespace EventAlbumMaker
{
    using PelsaNex.Controls.Buttons;
    using PelsaNex.Controls.Imaging;
    using PelsaNex.Controls.MaskedTextBoxes;
    using PelsaNex.Lng;
    using LIC3;
    using Pixel.Controls;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using PelsaNex.Utils;
    using PelsaNex.Utils.Debugging.DebugHistory;

    /// <summary>
    /// Licence activation window for the given licence object. Its notebook pages lead from the
    /// choice to activate, through entering the serial number and the activation code, to
    /// completion; a separate page shows that data is loading.
    /// </summary>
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
        private LicenceObject licObject;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormActivation(LicenceObject licObject)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void activationLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnStep0_LicenseActivation_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnStep1_Next_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnStep4_Next_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnStep5_OK_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void licCodeGenAsyncResultMethod(LicenceObject.Result result, string licenceCode)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void linkLblStep1_Mail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void pbCloseWindow_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void pnlCloseWindow_MouseClick(object sender, MouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        private string IncorrectSerialNumberError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        private string IncorrectActivationCodeError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        private string LicenseCodeGenerationError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }
    }
}
