/*
 * An out-of-memory dialog with a Continue button (OK result) and an Abort button (Abort result).
 * The constructor disables Continue after the designer code runs, so the dialog opens with only
 * Abort usable. Clicking the help label passes the label's text to Process.Start, which opens it
 * as a URL.
 */
using PelsaNex.Controls.Buttons;

namespace EventAlbumMaker
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    public class FormWizardOutOfMem : Form
    {
        public FormWizardOutOfMem()
        {
            InitializeComponent();

            // Must come after InitializeComponent, because the button is created there.
            btnContinue.Enabled = false;
        }

        private void lblConstWikiHelpLink_Click(object sender, EventArgs e)
        {
            // The label text itself is the target, so editing that text changes which page opens.
            Process.Start(lblConstWikiHelpLink.Text);
            return;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnContinue;
        private System.Windows.Forms.Button btnAbort;
        private System.Windows.Forms.Label lblConstLine1;
        private System.Windows.Forms.Label lblConstLine2;
        private PelsaNex.Controls.Imaging.TransparentPictureBox transparentPictureBox1;
        private System.Windows.Forms.Label lblConstPleaseVisitForMoreInfo;
        private System.Windows.Forms.Label lblConstWikiHelpLink;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnContinue = new System.Windows.Forms.Button();
            this.btnAbort = new System.Windows.Forms.Button();
            this.lblConstLine1 = new System.Windows.Forms.Label();
            this.lblConstLine2 = new System.Windows.Forms.Label();
            this.transparentPictureBox1 = new PelsaNex.Controls.Imaging.TransparentPictureBox();
            this.lblConstPleaseVisitForMoreInfo = new System.Windows.Forms.Label();
            this.lblConstWikiHelpLink = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // btnContinue
            //
            this.btnContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnContinue.Location = new System.Drawing.Point(226, 150);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(75, 23);
            this.btnContinue.TabIndex = 0;
            this.btnContinue.Text = "Continue";
            this.btnContinue.UseVisualStyleBackColor = true;
            //
            // btnAbort
            //
            this.btnAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.btnAbort.Location = new System.Drawing.Point(307, 150);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(75, 23);
            this.btnAbort.TabIndex = 1;
            this.btnAbort.Text = "Abort";
            this.btnAbort.UseVisualStyleBackColor = true;
            //
            // lblConstLine1
            //
            this.lblConstLine1.Location = new System.Drawing.Point(80, 12);
            this.lblConstLine1.Name = "lblConstLine1";
            this.lblConstLine1.Size = new System.Drawing.Size(302, 30);
            this.lblConstLine1.TabIndex = 2;
            this.lblConstLine1.Text = "The application has run out of memory.";
            //
            // lblConstLine2
            //
            this.lblConstLine2.Location = new System.Drawing.Point(80, 46);
            this.lblConstLine2.Name = "lblConstLine2";
            this.lblConstLine2.Size = new System.Drawing.Size(302, 40);
            this.lblConstLine2.TabIndex = 3;
            this.lblConstLine2.Text = "Please close other applications or use smaller images, then try again.";
            //
            // transparentPictureBox1
            //
            this.transparentPictureBox1.Location = new System.Drawing.Point(12, 12);
            this.transparentPictureBox1.Name = "transparentPictureBox1";
            this.transparentPictureBox1.Size = new System.Drawing.Size(56, 56);
            this.transparentPictureBox1.TabIndex = 4;
            //
            // lblConstPleaseVisitForMoreInfo
            //
            this.lblConstPleaseVisitForMoreInfo.AutoSize = true;
            this.lblConstPleaseVisitForMoreInfo.Location = new System.Drawing.Point(80, 94);
            this.lblConstPleaseVisitForMoreInfo.Name = "lblConstPleaseVisitForMoreInfo";
            this.lblConstPleaseVisitForMoreInfo.Size = new System.Drawing.Size(141, 13);
            this.lblConstPleaseVisitForMoreInfo.TabIndex = 5;
            this.lblConstPleaseVisitForMoreInfo.Text = "Please visit for more info:";
            //
            // lblConstWikiHelpLink
            //
            this.lblConstWikiHelpLink.AutoSize = true;
            this.lblConstWikiHelpLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblConstWikiHelpLink.ForeColor = System.Drawing.Color.Blue;
            this.lblConstWikiHelpLink.Location = new System.Drawing.Point(80, 114);
            this.lblConstWikiHelpLink.Name = "lblConstWikiHelpLink";
            this.lblConstWikiHelpLink.Size = new System.Drawing.Size(260, 13);
            this.lblConstWikiHelpLink.TabIndex = 6;
            this.lblConstWikiHelpLink.Text = "http://wiki.helpdesk.example/index.php?title=OOM";
            this.lblConstWikiHelpLink.Click += new System.EventHandler(this.lblConstWikiHelpLink_Click);
            //
            // FormWizardOutOfMem
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 185);
            this.Controls.Add(this.lblConstWikiHelpLink);
            this.Controls.Add(this.lblConstPleaseVisitForMoreInfo);
            this.Controls.Add(this.transparentPictureBox1);
            this.Controls.Add(this.lblConstLine2);
            this.Controls.Add(this.lblConstLine1);
            this.Controls.Add(this.btnAbort);
            this.Controls.Add(this.btnContinue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormWizardOutOfMem";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Out of memory";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
