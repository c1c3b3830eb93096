/*
 * A fixed About dialog whose layout comes from InitializeComponent. The constructor stores the
 * licence, builds the controls, runs Lng.AutoTranslate, and only then fills the version, release
 * date and serial labels. The serial label shows a localized demo text or the licence's serial
 * number. Clicking the web label opens a page whose address is built from that label's text.
 */
using System.Diagnostics;

namespace EventAlbumMaker
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using PelsaNex.Lng;

    public class FormAbout : Form
    {
        private IContainer components = null;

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

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormAbout));

            this.pbBELRORELLogo = new System.Windows.Forms.PictureBox();
            this.lngi_Copyright = new System.Windows.Forms.Label();
            this.lblConstWWW = new System.Windows.Forms.Label();
            this.lblConstEamVersion = new System.Windows.Forms.Label();
            this.lblDynEAMVersion = new System.Windows.Forms.Label();
            this.lblConstReleased = new System.Windows.Forms.Label();
            this.lblDynReleased = new System.Windows.Forms.Label();
            this.lblDynSerialNumber = new System.Windows.Forms.Label();
            this.lblConstSerialNumber = new System.Windows.Forms.Label();
            this.pbEAMLogo = new System.Windows.Forms.PictureBox();
            this.lblConstBaseOn = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbBELRORELLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbEAMLogo)).BeginInit();
            this.SuspendLayout();
            //
            // pbBELRORELLogo
            //
            this.pbBELRORELLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbBELRORELLogo.Location = new System.Drawing.Point(2, 0);
            this.pbBELRORELLogo.Name = "pbBELRORELLogo";
            this.pbBELRORELLogo.Size = new System.Drawing.Size(144, 102);
            this.pbBELRORELLogo.TabIndex = 35;
            this.pbBELRORELLogo.TabStop = false;
            //
            // lngi_Copyright
            //
            this.lngi_Copyright.BackColor = System.Drawing.Color.Transparent;
            this.lngi_Copyright.Location = new System.Drawing.Point(234, 465);
            this.lngi_Copyright.Name = "lngi_Copyright";
            this.lngi_Copyright.Size = new System.Drawing.Size(447, 22);
            this.lngi_Copyright.TabIndex = 31;
            this.lngi_Copyright.Text = "Copyright © Jane Sample 2008-2010. All rights reserved.";
            this.lngi_Copyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblConstWWW
            //
            this.lblConstWWW.AutoSize = true;
            this.lblConstWWW.BackColor = System.Drawing.Color.Transparent;
            this.lblConstWWW.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblConstWWW.Font = new System.Drawing.Font("Trajan Pro", 15F);
            this.lblConstWWW.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.lblConstWWW.Location = new System.Drawing.Point(234, 488);
            this.lblConstWWW.Name = "lblConstWWW";
            this.lblConstWWW.Size = new System.Drawing.Size(182, 42);
            this.lblConstWWW.TabIndex = 30;
            this.lblConstWWW.Text = "www.studio.example";
            this.lblConstWWW.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblConstWWW.Click += new System.EventHandler(this.lblConstWWW_Click);
            //
            // lblConstEamVersion
            //
            this.lblConstEamVersion.AutoSize = true;
            this.lblConstEamVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblConstEamVersion.Font = new System.Drawing.Font("Palatino Linotype", 8.25F);
            this.lblConstEamVersion.Location = new System.Drawing.Point(143, 422);
            this.lblConstEamVersion.Name = "lblConstEamVersion";
            this.lblConstEamVersion.Size = new System.Drawing.Size(48, 13);
            this.lblConstEamVersion.TabIndex = 34;
            this.lblConstEamVersion.Text = "Version:";
            this.lblConstEamVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // lblDynEAMVersion
            //
            this.lblDynEAMVersion.AutoSize = true;
            this.lblDynEAMVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblDynEAMVersion.Font = new System.Drawing.Font("Palatino Linotype", 8.25F);
            this.lblDynEAMVersion.Location = new System.Drawing.Point(199, 422);
            this.lblDynEAMVersion.Name = "lblDynEAMVersion";
            this.lblDynEAMVersion.Size = new System.Drawing.Size(49, 13);
            this.lblDynEAMVersion.TabIndex = 36;
            this.lblDynEAMVersion.Text = "VersionK";
            this.lblDynEAMVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // lblConstReleased
            //
            this.lblConstReleased.AutoSize = true;
            this.lblConstReleased.BackColor = System.Drawing.Color.Transparent;
            this.lblConstReleased.Font = new System.Drawing.Font("Palatino Linotype", 8.25F);
            this.lblConstReleased.Location = new System.Drawing.Point(143, 440);
            this.lblConstReleased.Name = "lblConstReleased";
            this.lblConstReleased.Size = new System.Drawing.Size(53, 13);
            this.lblConstReleased.TabIndex = 33;
            this.lblConstReleased.Text = "Released:";
            this.lblConstReleased.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // lblDynReleased
            //
            this.lblDynReleased.AutoSize = true;
            this.lblDynReleased.BackColor = System.Drawing.Color.Transparent;
            this.lblDynReleased.Font = new System.Drawing.Font("Palatino Linotype", 8.25F);
            this.lblDynReleased.Location = new System.Drawing.Point(199, 440);
            this.lblDynReleased.Name = "lblDynReleased";
            this.lblDynReleased.Size = new System.Drawing.Size(64, 13);
            this.lblDynReleased.TabIndex = 37;
            this.lblDynReleased.Text = "ReleasedK";
            this.lblDynReleased.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // lblDynSerialNumber
            //
            this.lblDynSerialNumber.AutoSize = true;
            this.lblDynSerialNumber.BackColor = System.Drawing.Color.Transparent;
            this.lblDynSerialNumber.Font = new System.Drawing.Font("Palatino Linotype", 8.25F);
            this.lblDynSerialNumber.Location = new System.Drawing.Point(199, 459);
            this.lblDynSerialNumber.Name = "lblDynSerialNumber";
            this.lblDynSerialNumber.Size = new System.Drawing.Size(76, 13);
            this.lblDynSerialNumber.TabIndex = 32;
            this.lblDynSerialNumber.Text = "SerialNumberK";
            this.lblDynSerialNumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // lblConstSerialNumber
            //
            this.lblConstSerialNumber.AutoSize = true;
            this.lblConstSerialNumber.BackColor = System.Drawing.Color.Transparent;
            this.lblConstSerialNumber.Font = new System.Drawing.Font("Palatino Linotype", 8.25F);
            this.lblConstSerialNumber.Location = new System.Drawing.Point(175, 459);
            this.lblConstSerialNumber.Name = "lblConstSerialNumber";
            this.lblConstSerialNumber.Size = new System.Drawing.Size(21, 13);
            this.lblConstSerialNumber.TabIndex = 29;
            this.lblConstSerialNumber.Text = "S/N";
            this.lblConstSerialNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // pbEAMLogo
            //
            this.pbEAMLogo.Image = ((System.Drawing.Image)(resources.GetObject("picEAMLogo.Image")));
            this.pbEAMLogo.Location = new System.Drawing.Point(133, 0);
            this.pbEAMLogo.Name = "pbEAMLogo";
            this.pbEAMLogo.Size = new System.Drawing.Size(194, 415);
            this.pbEAMLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbEAMLogo.TabIndex = 37;
            this.pbEAMLogo.TabStop = false;
            //
            // lblConstBaseOn
            //
            this.lblConstBaseOn.AutoSize = true;
            this.lblConstBaseOn.BackColor = System.Drawing.Color.Transparent;
            this.lblConstBaseOn.Font = new System.Drawing.Font("Palatino Linotype", 8.25F);
            this.lblConstBaseOn.Location = new System.Drawing.Point(143, 477);
            this.lblConstBaseOn.Name = "lblConstBaseOn";
            this.lblConstBaseOn.Size = new System.Drawing.Size(49, 13);
            this.lblConstBaseOn.TabIndex = 38;
            this.lblConstBaseOn.Text = "Based on:";
            this.lblConstBaseOn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // FormAbout
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(684, 535);
            this.Controls.Add(this.lblConstBaseOn);
            this.Controls.Add(this.pbEAMLogo);
            this.Controls.Add(this.lblDynReleased);
            this.Controls.Add(this.lblDynEAMVersion);
            this.Controls.Add(this.pbBELRORELLogo);
            this.Controls.Add(this.lngi_Copyright);
            this.Controls.Add(this.lblConstWWW);
            this.Controls.Add(this.lblConstEamVersion);
            this.Controls.Add(this.lblConstReleased);
            this.Controls.Add(this.lblDynSerialNumber);
            this.Controls.Add(this.lblConstSerialNumber);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Event Album Maker. About...";
            ((System.ComponentModel.ISupportInitialize)(this.pbBELRORELLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbEAMLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private PictureBox pbBELRORELLogo;
        private Label lngi_Copyright;
        private Label lblConstWWW;
        private Label lblConstEamVersion;
        private Label lblDynEAMVersion;
        private Label lblConstReleased;
        private Label lblDynReleased;
        private Label lblDynSerialNumber;
        private Label lblConstSerialNumber;
        private PictureBox pbEAMLogo;
        private Label lblConstBaseOn;

        private LIC3.LicenceObject licObject = null;
        
        /// <summary>
        /// The demo version shows that in place of the licence's serial number. The licence object
        /// is stored before the controls are built.
        /// </summary>
        public FormAbout(bool demoVersion, LIC3.LicenceObject licObject)
        {
            this.licObject = licObject;
            
            InitializeComponent();
            Lng.AutoTranslate(this);
            lblDynEAMVersion.Text = EventAlbumMakerApplication.Version;
            lblDynReleased.Text = EventAlbumMakerApplication.Date;
            // In demo mode licObject is not read, so it may be null there. Otherwise SerialNumber
            // is read, and a null licence throws NullReferenceException.
            lblDynSerialNumber.Text = demoVersion ? Lng.GetLocalString(this, "DemoVersion", "Demo version") : licObject.SerialNumber;
        }

        private void lblConstWWW_Click(object sender, EventArgs e)
        {
            // The host part comes from lblConstWWW.Text, so changing or translating that label
            // changes the page that opens.
            System.Diagnostics.Process.Start("http://" + lblConstWWW.Text + "/products/EamSite.html");
        }
    }
}
