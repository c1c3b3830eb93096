/*
 * The album's fields are copied into the dialog once, from coreLink.Project, on the first Load or
 * Activated event; the handler is attached to both. Width, height, DPI, units and the two
 * timestamps are shown read-only and are never written back. The album name is checked with
 * FormMain.IsAlbumName in two places: the OK click handler and the FormClosing handler. A rejected
 * name keeps the dialog open. Cancel only clears the editable boxes, so the album keeps its
 * values.
 */
using System;
using System.Windows.Forms;

namespace EventAlbumMaker
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Shows the properties of the album in coreLink; OK writes the editable ones back.
    /// </summary>
    public class FormProperties : Form
    {
        /// <summary>
        /// Must be set before the form is shown. While it is null, the fields stay empty and OK
        /// writes nothing.
        /// </summary>
        public PelsaNex.Controls.Containers.CoreControl coreLink = null;

        private IContainer components = null;
        private TabControl tabControl1;
        private TabPage tabPageGeneral;
        private TextBox tbProjectName;
        private Label lblConstAlbumName;
        private Label lblConstAlbumDescription;
        private RichTextBox rtbProjectDescription;
        private Label lblConstEMail;
        private TextBox tbProjectEmail;
        private TextBox tbProjectAuthor;
        private Label lblConstAuthor;
        private GroupBox gbAlbumConstInfo;
        private Label lblConstAlbumWidth;
        private Label lblConstAlbumDPI;
        private Label lblConstAlbumHeight;
        private Label lblConstAlbumCreationTime;
        private Label lblConstAlbumLastModification;
        private TextBox textBoxAlbumLastModTime;
        private TextBox textBoxAlbumCreationTime;
        private TextBox textBoxAlbumDpi;
        private TextBox textBoxAlbumHeight;
        private TextBox textBoxAlbumWidth;
        private TextBox textBoxAlbumUnits;
        private Label lblConstAlbumUnits;
        private Button btnCancel;
        private Button btnOK;
        private CheckBox chkResizeAlbum;
        
        public FormProperties()
        {
            InitializeComponent();
            // InitializeComponent also attaches this handler to Activated. The Tag guard in the
            // handler means only the first of these events fills the fields.
            this.Load += new EventHandler(this.PropertiesForm_Activated); //bez menedzera okien Activated nie przychodzi
            // The check uses the trimmed text, like btnOK_Click. The |= keeps a cancel already
            // requested by an earlier handler.
            this.FormClosing += (s, e) => e.Cancel |= DialogResult == DialogResult.OK && !FormMain.IsAlbumName(tbProjectName.Text.Trim()); //Mono closes on DialogResult OK, before Click refuses the name

            return;
        }
        
        private void PropertiesForm_Activated(object sender, EventArgs e)
        {
            // A non-null Tag means the fields were already filled. Returning here keeps what the
            // user typed when the window is activated again.
            if (coreLink == null || this.Tag != null)
                return;
            this.Tag = coreLink.Project; //wczytane raz, kolejne aktywacje nie kasuja zmian
            PelsaNex.Controls.Containers.CoreControl.cProject p = coreLink.Project;
            tbProjectName.Text = p.ProjectName;
            rtbProjectDescription.Text = p.ProjectDescription;
            tbProjectAuthor.Text = p.ProjectAuthor;
            tbProjectEmail.Text = p.ProjectEmail;
            textBoxAlbumWidth.Text = p.ProjectWidth.ToString();
            textBoxAlbumHeight.Text = p.ProjectHeight.ToString();
            textBoxAlbumDpi.Text = p.ProjectDPI.ToString();
            textBoxAlbumUnits.Text = ((PelsaNex.Controls.Containers.CoreControl.iUnits)p.ProjectUnits).ToString();
            textBoxAlbumCreationTime.Text = p.ProjectCreateTime.ToString();
            textBoxAlbumLastModTime.Text = p.ProjectLastModificationTime.ToString();
            chkResizeAlbum.Checked = p.ProjectResize;
        }
        
        /// <summary>
        /// OK writes name, description, author, e-mail and the resize flag to the album; a name it cannot be saved under is refused.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (coreLink == null)
                return;
            PelsaNex.Controls.Containers.CoreControl.cProject p = coreLink.Project;
            // This runs before anything is written, so a refused name leaves the project
            // untouched.
            if (!FormMain.IsAlbumName(tbProjectName.Text.Trim()))
            {
                MessageBox.Show(this, "The album cannot be saved under this name.", Text);
                // btnOK carries DialogResult.OK. Resetting it to None keeps the modal dialog open
                // so the name can be corrected.
                this.DialogResult = DialogResult.None;
                return;
            }
            // A blank name, once trimmed, keeps the current ProjectName. The other fields are
            // written even when empty.
            if (tbProjectName.Text.Trim().Length > 0)
                p.ProjectName = tbProjectName.Text.Trim();
            p.ProjectDescription = rtbProjectDescription.Text;
            p.ProjectAuthor = tbProjectAuthor.Text;
            p.ProjectEmail = tbProjectEmail.Text;
            p.ProjectResize = chkResizeAlbum.Checked;
            // Set on every accepted OK, even when no field differs from the stored value.
            p.ProjectChanged = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only the editable boxes are cleared. The project object is not touched, because only
            // btnOK_Click writes to it.
            this.tbProjectAuthor.Clear();
            this.tbProjectEmail.Clear();
            this.tbProjectName.Clear();
            this.rtbProjectDescription.Clear();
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.tbProjectName = new System.Windows.Forms.TextBox();
            this.lblConstAlbumName = new System.Windows.Forms.Label();
            this.lblConstAlbumDescription = new System.Windows.Forms.Label();
            this.rtbProjectDescription = new System.Windows.Forms.RichTextBox();
            this.lblConstEMail = new System.Windows.Forms.Label();
            this.tbProjectEmail = new System.Windows.Forms.TextBox();
            this.tbProjectAuthor = new System.Windows.Forms.TextBox();
            this.lblConstAuthor = new System.Windows.Forms.Label();
            this.gbAlbumConstInfo = new System.Windows.Forms.GroupBox();
            this.lblConstAlbumWidth = new System.Windows.Forms.Label();
            this.lblConstAlbumDPI = new System.Windows.Forms.Label();
            this.lblConstAlbumHeight = new System.Windows.Forms.Label();
            this.lblConstAlbumCreationTime = new System.Windows.Forms.Label();
            this.lblConstAlbumLastModification = new System.Windows.Forms.Label();
            this.textBoxAlbumLastModTime = new System.Windows.Forms.TextBox();
            this.textBoxAlbumCreationTime = new System.Windows.Forms.TextBox();
            this.textBoxAlbumDpi = new System.Windows.Forms.TextBox();
            this.textBoxAlbumHeight = new System.Windows.Forms.TextBox();
            this.textBoxAlbumWidth = new System.Windows.Forms.TextBox();
            this.textBoxAlbumUnits = new System.Windows.Forms.TextBox();
            this.lblConstAlbumUnits = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.chkResizeAlbum = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.gbAlbumConstInfo.SuspendLayout();
            this.SuspendLayout();
            //
            // tabControl1
            //
            this.tabControl1.Controls.Add(this.tabPageGeneral);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(410, 560);
            this.tabControl1.TabIndex = 0;
            //
            // tabPageGeneral
            //
            this.tabPageGeneral.Controls.Add(this.chkResizeAlbum);
            this.tabPageGeneral.Controls.Add(this.gbAlbumConstInfo);
            this.tabPageGeneral.Controls.Add(this.tbProjectAuthor);
            this.tabPageGeneral.Controls.Add(this.lblConstAuthor);
            this.tabPageGeneral.Controls.Add(this.tbProjectEmail);
            this.tabPageGeneral.Controls.Add(this.lblConstEMail);
            this.tabPageGeneral.Controls.Add(this.rtbProjectDescription);
            this.tabPageGeneral.Controls.Add(this.lblConstAlbumDescription);
            this.tabPageGeneral.Controls.Add(this.lblConstAlbumName);
            this.tabPageGeneral.Controls.Add(this.tbProjectName);
            this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageGeneral.Size = new System.Drawing.Size(402, 534);
            this.tabPageGeneral.TabIndex = 0;
            this.tabPageGeneral.Text = "General";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            //
            // lblConstAlbumName
            //
            this.lblConstAlbumName.AutoSize = true;
            this.lblConstAlbumName.Location = new System.Drawing.Point(8, 12);
            this.lblConstAlbumName.Name = "lblConstAlbumName";
            this.lblConstAlbumName.Size = new System.Drawing.Size(67, 13);
            this.lblConstAlbumName.TabIndex = 0;
            this.lblConstAlbumName.Text = "Album name:";
            //
            // tbProjectName
            //
            this.tbProjectName.Location = new System.Drawing.Point(8, 28);
            this.tbProjectName.Name = "tbProjectName";
            this.tbProjectName.Size = new System.Drawing.Size(386, 20);
            this.tbProjectName.TabIndex = 1;
            //
            // lblConstAlbumDescription
            //
            this.lblConstAlbumDescription.AutoSize = true;
            this.lblConstAlbumDescription.Location = new System.Drawing.Point(8, 56);
            this.lblConstAlbumDescription.Name = "lblConstAlbumDescription";
            this.lblConstAlbumDescription.Size = new System.Drawing.Size(63, 13);
            this.lblConstAlbumDescription.TabIndex = 2;
            this.lblConstAlbumDescription.Text = "Description:";
            //
            // rtbProjectDescription
            //
            this.rtbProjectDescription.Location = new System.Drawing.Point(8, 72);
            this.rtbProjectDescription.Name = "rtbProjectDescription";
            this.rtbProjectDescription.Size = new System.Drawing.Size(386, 120);
            this.rtbProjectDescription.TabIndex = 3;
            this.rtbProjectDescription.Text = "";
            //
            // lblConstAuthor
            //
            this.lblConstAuthor.AutoSize = true;
            this.lblConstAuthor.Location = new System.Drawing.Point(8, 200);
            this.lblConstAuthor.Name = "lblConstAuthor";
            this.lblConstAuthor.Size = new System.Drawing.Size(41, 13);
            this.lblConstAuthor.TabIndex = 4;
            this.lblConstAuthor.Text = "Author:";
            //
            // tbProjectAuthor
            //
            this.tbProjectAuthor.Location = new System.Drawing.Point(8, 216);
            this.tbProjectAuthor.Name = "tbProjectAuthor";
            this.tbProjectAuthor.Size = new System.Drawing.Size(386, 20);
            this.tbProjectAuthor.TabIndex = 5;
            //
            // lblConstEMail
            //
            this.lblConstEMail.AutoSize = true;
            this.lblConstEMail.Location = new System.Drawing.Point(8, 244);
            this.lblConstEMail.Name = "lblConstEMail";
            this.lblConstEMail.Size = new System.Drawing.Size(39, 13);
            this.lblConstEMail.TabIndex = 6;
            this.lblConstEMail.Text = "E-mail:";
            //
            // tbProjectEmail
            //
            this.tbProjectEmail.Location = new System.Drawing.Point(8, 260);
            this.tbProjectEmail.Name = "tbProjectEmail";
            this.tbProjectEmail.Size = new System.Drawing.Size(386, 20);
            this.tbProjectEmail.TabIndex = 7;
            //
            // gbAlbumConstInfo
            //
            this.gbAlbumConstInfo.Controls.Add(this.lblConstAlbumUnits);
            this.gbAlbumConstInfo.Controls.Add(this.textBoxAlbumUnits);
            this.gbAlbumConstInfo.Controls.Add(this.textBoxAlbumWidth);
            this.gbAlbumConstInfo.Controls.Add(this.textBoxAlbumHeight);
            this.gbAlbumConstInfo.Controls.Add(this.textBoxAlbumDpi);
            this.gbAlbumConstInfo.Controls.Add(this.textBoxAlbumCreationTime);
            this.gbAlbumConstInfo.Controls.Add(this.textBoxAlbumLastModTime);
            this.gbAlbumConstInfo.Controls.Add(this.lblConstAlbumLastModification);
            this.gbAlbumConstInfo.Controls.Add(this.lblConstAlbumCreationTime);
            this.gbAlbumConstInfo.Controls.Add(this.lblConstAlbumHeight);
            this.gbAlbumConstInfo.Controls.Add(this.lblConstAlbumDPI);
            this.gbAlbumConstInfo.Controls.Add(this.lblConstAlbumWidth);
            this.gbAlbumConstInfo.Location = new System.Drawing.Point(8, 292);
            this.gbAlbumConstInfo.Name = "gbAlbumConstInfo";
            this.gbAlbumConstInfo.Size = new System.Drawing.Size(386, 200);
            this.gbAlbumConstInfo.TabIndex = 8;
            this.gbAlbumConstInfo.TabStop = false;
            this.gbAlbumConstInfo.Text = "Album info";
            //
            // lblConstAlbumWidth
            //
            this.lblConstAlbumWidth.AutoSize = true;
            this.lblConstAlbumWidth.Location = new System.Drawing.Point(10, 24);
            this.lblConstAlbumWidth.Name = "lblConstAlbumWidth";
            this.lblConstAlbumWidth.Size = new System.Drawing.Size(38, 13);
            this.lblConstAlbumWidth.TabIndex = 0;
            this.lblConstAlbumWidth.Text = "Width:";
            //
            // textBoxAlbumWidth
            //
            this.textBoxAlbumWidth.Location = new System.Drawing.Point(150, 21);
            this.textBoxAlbumWidth.Name = "textBoxAlbumWidth";
            this.textBoxAlbumWidth.ReadOnly = true;
            this.textBoxAlbumWidth.Size = new System.Drawing.Size(226, 20);
            this.textBoxAlbumWidth.TabIndex = 1;
            //
            // lblConstAlbumHeight
            //
            this.lblConstAlbumHeight.AutoSize = true;
            this.lblConstAlbumHeight.Location = new System.Drawing.Point(10, 52);
            this.lblConstAlbumHeight.Name = "lblConstAlbumHeight";
            this.lblConstAlbumHeight.Size = new System.Drawing.Size(41, 13);
            this.lblConstAlbumHeight.TabIndex = 2;
            this.lblConstAlbumHeight.Text = "Height:";
            //
            // textBoxAlbumHeight
            //
            this.textBoxAlbumHeight.Location = new System.Drawing.Point(150, 49);
            this.textBoxAlbumHeight.Name = "textBoxAlbumHeight";
            this.textBoxAlbumHeight.ReadOnly = true;
            this.textBoxAlbumHeight.Size = new System.Drawing.Size(226, 20);
            this.textBoxAlbumHeight.TabIndex = 3;
            //
            // lblConstAlbumDPI
            //
            this.lblConstAlbumDPI.AutoSize = true;
            this.lblConstAlbumDPI.Location = new System.Drawing.Point(10, 80);
            this.lblConstAlbumDPI.Name = "lblConstAlbumDPI";
            this.lblConstAlbumDPI.Size = new System.Drawing.Size(28, 13);
            this.lblConstAlbumDPI.TabIndex = 4;
            this.lblConstAlbumDPI.Text = "DPI:";
            //
            // textBoxAlbumDpi
            //
            this.textBoxAlbumDpi.Location = new System.Drawing.Point(150, 77);
            this.textBoxAlbumDpi.Name = "textBoxAlbumDpi";
            this.textBoxAlbumDpi.ReadOnly = true;
            this.textBoxAlbumDpi.Size = new System.Drawing.Size(226, 20);
            this.textBoxAlbumDpi.TabIndex = 5;
            //
            // lblConstAlbumUnits
            //
            this.lblConstAlbumUnits.AutoSize = true;
            this.lblConstAlbumUnits.Location = new System.Drawing.Point(10, 108);
            this.lblConstAlbumUnits.Name = "lblConstAlbumUnits";
            this.lblConstAlbumUnits.Size = new System.Drawing.Size(34, 13);
            this.lblConstAlbumUnits.TabIndex = 6;
            this.lblConstAlbumUnits.Text = "Units:";
            //
            // textBoxAlbumUnits
            //
            this.textBoxAlbumUnits.Location = new System.Drawing.Point(150, 105);
            this.textBoxAlbumUnits.Name = "textBoxAlbumUnits";
            this.textBoxAlbumUnits.ReadOnly = true;
            this.textBoxAlbumUnits.Size = new System.Drawing.Size(226, 20);
            this.textBoxAlbumUnits.TabIndex = 7;
            //
            // lblConstAlbumCreationTime
            //
            this.lblConstAlbumCreationTime.AutoSize = true;
            this.lblConstAlbumCreationTime.Location = new System.Drawing.Point(10, 136);
            this.lblConstAlbumCreationTime.Name = "lblConstAlbumCreationTime";
            this.lblConstAlbumCreationTime.Size = new System.Drawing.Size(75, 13);
            this.lblConstAlbumCreationTime.TabIndex = 8;
            this.lblConstAlbumCreationTime.Text = "Creation time:";
            //
            // textBoxAlbumCreationTime
            //
            this.textBoxAlbumCreationTime.Location = new System.Drawing.Point(150, 133);
            this.textBoxAlbumCreationTime.Name = "textBoxAlbumCreationTime";
            this.textBoxAlbumCreationTime.ReadOnly = true;
            this.textBoxAlbumCreationTime.Size = new System.Drawing.Size(226, 20);
            this.textBoxAlbumCreationTime.TabIndex = 9;
            //
            // lblConstAlbumLastModification
            //
            this.lblConstAlbumLastModification.AutoSize = true;
            this.lblConstAlbumLastModification.Location = new System.Drawing.Point(10, 164);
            this.lblConstAlbumLastModification.Name = "lblConstAlbumLastModification";
            this.lblConstAlbumLastModification.Size = new System.Drawing.Size(92, 13);
            this.lblConstAlbumLastModification.TabIndex = 10;
            this.lblConstAlbumLastModification.Text = "Last modification:";
            //
            // textBoxAlbumLastModTime
            //
            this.textBoxAlbumLastModTime.Location = new System.Drawing.Point(150, 161);
            this.textBoxAlbumLastModTime.Name = "textBoxAlbumLastModTime";
            this.textBoxAlbumLastModTime.ReadOnly = true;
            this.textBoxAlbumLastModTime.Size = new System.Drawing.Size(226, 20);
            this.textBoxAlbumLastModTime.TabIndex = 11;
            //
            // chkResizeAlbum
            //
            this.chkResizeAlbum.AutoSize = true;
            this.chkResizeAlbum.Location = new System.Drawing.Point(8, 500);
            this.chkResizeAlbum.Name = "chkResizeAlbum";
            this.chkResizeAlbum.Size = new System.Drawing.Size(88, 17);
            this.chkResizeAlbum.TabIndex = 9;
            this.chkResizeAlbum.Text = "Resize album";
            this.chkResizeAlbum.UseVisualStyleBackColor = true;
            //
            // btnOK
            //
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(266, 580);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(347, 580);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // FormProperties
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 615);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Album properties";
            this.Activated += new System.EventHandler(this.PropertiesForm_Activated);
            this.tabControl1.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.gbAlbumConstInfo.ResumeLayout(false);
            this.gbAlbumConstInfo.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
