namespace EventAlbumMaker
{
    using PelsaNex.Controls.Buttons;
    using PelsaNex.Controls.Imaging;
    using PelsaNex.Controls.MaskedTextBoxes;
    using PelsaNex.Lng;
    using PelsaNex.Utils;
    using PelsaNex.Utils.Debugging.DebugHistory;
    using LIC3;
    using Pixel.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Licence transfer window for the given licence object, with two notebook pages: a choice to
    /// transfer now or later, then a page showing the uninstall code.
    /// </summary>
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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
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
        protected override void Dispose(bool disposing)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
        }
    }
}
