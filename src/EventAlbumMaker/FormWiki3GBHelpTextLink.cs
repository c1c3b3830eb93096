using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace EventAlbumMaker
{
	using PelsaNex.Utils;

	public class FormWiki3GBHelpTextLink : Form
	{
		private PelsaNex.Utils.ModuleData iThisModule = null;

	    public FormWiki3GBHelpTextLink(string exceptionInfo)
        {
            InitializeComponent();

#if DEBUG
			btnOK.Enabled = true;
#endif
			if (iThisModule == null)
				iThisModule = new ModuleData(this);

			lblConstExceptionError.Text = string.Format("{0} {1}", iThisModule.FullFilePath, exceptionInfo);
        }

        private void lblConstWikiHelpLink_Click(object sender, EventArgs e)
        {
            btnOK.Enabled = true;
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
        private System.Windows.Forms.PictureBox pbErrorIcon;
        private System.Windows.Forms.Label lblConstWikiHelpLink;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblConstExceptionError;
        private System.Windows.Forms.Label lblConstPleaseVisitForMoreInfo;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbErrorIcon = new System.Windows.Forms.PictureBox();
            this.lblConstWikiHelpLink = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblConstExceptionError = new System.Windows.Forms.Label();
            this.lblConstPleaseVisitForMoreInfo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbErrorIcon)).BeginInit();
            this.SuspendLayout();
            //
            // pbErrorIcon
            //
            this.pbErrorIcon.Image = System.Drawing.SystemIcons.Error.ToBitmap();
            this.pbErrorIcon.Location = new System.Drawing.Point(12, 12);
            this.pbErrorIcon.Name = "pbErrorIcon";
            this.pbErrorIcon.Size = new System.Drawing.Size(32, 32);
            this.pbErrorIcon.TabIndex = 0;
            this.pbErrorIcon.TabStop = false;
            //
            // lblConstExceptionError
            //
            this.lblConstExceptionError.Location = new System.Drawing.Point(56, 12);
            this.lblConstExceptionError.Name = "lblConstExceptionError";
            this.lblConstExceptionError.Size = new System.Drawing.Size(326, 70);
            this.lblConstExceptionError.TabIndex = 1;
            this.lblConstExceptionError.Text = "Error";
            //
            // lblConstPleaseVisitForMoreInfo
            //
            this.lblConstPleaseVisitForMoreInfo.AutoSize = true;
            this.lblConstPleaseVisitForMoreInfo.Location = new System.Drawing.Point(56, 90);
            this.lblConstPleaseVisitForMoreInfo.Name = "lblConstPleaseVisitForMoreInfo";
            this.lblConstPleaseVisitForMoreInfo.Size = new System.Drawing.Size(141, 13);
            this.lblConstPleaseVisitForMoreInfo.TabIndex = 2;
            this.lblConstPleaseVisitForMoreInfo.Text = "Please visit for more info:";
            //
            // lblConstWikiHelpLink
            //
            this.lblConstWikiHelpLink.AutoSize = true;
            this.lblConstWikiHelpLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblConstWikiHelpLink.ForeColor = System.Drawing.Color.Blue;
            this.lblConstWikiHelpLink.Location = new System.Drawing.Point(56, 110);
            this.lblConstWikiHelpLink.Name = "lblConstWikiHelpLink";
            this.lblConstWikiHelpLink.Size = new System.Drawing.Size(260, 13);
            this.lblConstWikiHelpLink.TabIndex = 3;
            this.lblConstWikiHelpLink.Text = "http://wiki.helpdesk.example/index.php?title=3GB";
            this.lblConstWikiHelpLink.Click += new System.EventHandler(this.lblConstWikiHelpLink_Click);
            //
            // btnOK
            //
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(307, 140);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            //
            // FormWiki3GBHelpTextLink
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 175);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblConstWikiHelpLink);
            this.Controls.Add(this.lblConstPleaseVisitForMoreInfo);
            this.Controls.Add(this.lblConstExceptionError);
            this.Controls.Add(this.pbErrorIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormWiki3GBHelpTextLink";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Error";
            ((System.ComponentModel.ISupportInitialize)(this.pbErrorIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
