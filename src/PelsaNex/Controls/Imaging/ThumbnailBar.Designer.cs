namespace PelsaNex.Controls.Imaging
{
    partial class ThumbnailBar
    {
        /// <summary> 
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer iScrollTimer;
        private Controls.Containers.TransparentPanel RightScroller;
        private Controls.Containers.TransparentPanel LeftScroller;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripPicture;
        private System.Windows.Forms.ToolStripMenuItem menuItemPicture_EditInPhotoshop;
        private System.Windows.Forms.ToolStripMenuItem menuItemPicture_SendToLab;
        private System.Windows.Forms.ToolStripMenuItem menuItemPicture_Delete;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripTemplate;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_EditInPhotoshop;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_SendToLab;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_SaveAs;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_SendAsEmail;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_Duplicate;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_Delete;
        private System.Windows.Forms.ToolStripMenuItem menuItemPicture_Duplicate;
        private System.Windows.Forms.Panel CursorPanel;
        private System.Windows.Forms.ToolStripMenuItem menuItemPhotoCorrections;
        private System.Windows.Forms.ToolStripMenuItem menuItemPreview;
        private System.Windows.Forms.ToolStripMenuItem menuItemEdit;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripGlobal;
        private System.Windows.Forms.ToolStripMenuItem menuItemAdd;
        private System.Windows.Forms.ToolStripMenuItem menuItemCounter;
        private System.Windows.Forms.ToolStripMenuItem menuItemPicture_Duplicate_Increase;
        private System.Windows.Forms.ToolStripMenuItem menuItemPicture_Duplicate_Decrease;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_SaveAs_PSDFile;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_SaveAs_JPGFile;
        private System.Windows.Forms.ToolStripMenuItem menuItemAddPictureByLbnSenderX;
        private System.Windows.Forms.ToolStripMenuItem rotateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem right90ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem left90ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rotate180ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem flipHorizontalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem flipVerticalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuItemTemplate_Unlock;

        #region Kod generowany przez Projektanta składników

        /// <summary> 
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować 
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStripGlobal = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddPictureByLbnSenderX = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPhotoCorrections = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCounter = new System.Windows.Forms.ToolStripMenuItem();
            this.RightScroller = new PelsaNex.Controls.Containers.TransparentPanel();
            this.CursorPanel = new System.Windows.Forms.Panel();
            this.contextMenuStripTemplate = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemTemplate_EditInPhotoshop = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTemplate_SendToLab = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTemplate_SaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTemplate_SaveAs_PSDFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTemplate_SaveAs_JPGFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTemplate_SendAsEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTemplate_Duplicate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTemplate_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTemplate_Unlock = new System.Windows.Forms.ToolStripMenuItem();
            this.LeftScroller = new PelsaNex.Controls.Containers.TransparentPanel();
            this.iScrollTimer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripPicture = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemPicture_EditInPhotoshop = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPicture_SendToLab = new System.Windows.Forms.ToolStripMenuItem();
            this.rotateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.right90ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.left90ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotate180ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.flipHorizontalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flipVerticalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPicture_Duplicate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPicture_Duplicate_Increase = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPicture_Duplicate_Decrease = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPicture_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripGlobal.SuspendLayout();
            this.contextMenuStripTemplate.SuspendLayout();
            this.contextMenuStripPicture.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripGlobal
            // 
            this.contextMenuStripGlobal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAdd,
            this.menuItemPreview,
            this.menuItemPhotoCorrections,
            this.menuItemEdit,
            this.menuItemCounter});
            this.contextMenuStripGlobal.Name = "contextMenuStrip1";
            this.contextMenuStripGlobal.Size = new System.Drawing.Size(102, 114);
            this.contextMenuStripGlobal.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuGlobal_Opening);
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAddPictureByLbnSenderX});
            this.menuItemAdd.Name = "menuItemAdd";
            this.menuItemAdd.Size = new System.Drawing.Size(101, 22);
            this.menuItemAdd.Text = "Add Image";
            this.menuItemAdd.Visible = false;
            this.menuItemAdd.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // menuItemAddPictureByLbnSenderX
            // 
            this.menuItemAddPictureByLbnSenderX.Name = "menuItemAddPictureByLbnSenderX";
            this.menuItemAddPictureByLbnSenderX.Size = new System.Drawing.Size(241, 22);
            this.menuItemAddPictureByLbnSenderX.Text = "Add picture by LbnSenderX service";
            this.menuItemAddPictureByLbnSenderX.Visible = false;
            // 
            // menuItemPreview
            // 
            this.menuItemPreview.Name = "menuItemPreview";
            this.menuItemPreview.Size = new System.Drawing.Size(101, 22);
            this.menuItemPreview.Text = "Preview";
            this.menuItemPreview.Visible = false;
            this.menuItemPreview.Click += new System.EventHandler(this.previewToolStripMenuItem_Click);
            // 
            // menuItemPhotoCorrections
            // 
            this.menuItemPhotoCorrections.Name = "menuItemPhotoCorrections";
            this.menuItemPhotoCorrections.Size = new System.Drawing.Size(101, 22);
            this.menuItemPhotoCorrections.Text = "Corrections";
            this.menuItemPhotoCorrections.Visible = false;
            this.menuItemPhotoCorrections.Click += new System.EventHandler(this.PhotoCorrectionsToolStripMenuItem_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.Name = "menuItemEdit";
            this.menuItemEdit.Size = new System.Drawing.Size(101, 22);
            this.menuItemEdit.Text = "Edit";
            this.menuItemEdit.Click += new System.EventHandler(this.EditPhotoshopToolStripMenuItem_Click);
            // 
            // menuItemCounter
            // 
            this.menuItemCounter.Name = "menuItemCounter";
            this.menuItemCounter.Size = new System.Drawing.Size(101, 22);
            this.menuItemCounter.Text = "Pages @ of #";
            // 
            // RightScroller
            // 
            this.RightScroller.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RightScroller.BackgroundDrawMode = PelsaNex.Controls.Containers.BackgroundDrawMode.Normal;
            this.RightScroller.Cursor = System.Windows.Forms.Cursors.Default;
            this.RightScroller.Location = new System.Drawing.Point(190, 63);
            this.RightScroller.Name = "RightScroller";
            this.RightScroller.NoBackgroundColor = System.Drawing.Color.Transparent;
            this.RightScroller.OffsetImagePosX = 0;
            this.RightScroller.OffsetImagePosY = 0;
            this.RightScroller.Size = new System.Drawing.Size(16, 49);
            this.RightScroller.TabIndex = 22;
            this.RightScroller.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RightScroller_MouseDown);
            this.RightScroller.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RightScroller_MouseMove);
            this.RightScroller.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RightScroller_MouseUp);
            // 
            // CursorPanel
            // 
            this.CursorPanel.Location = new System.Drawing.Point(265, 26);
            this.CursorPanel.Name = "CursorPanel";
            this.CursorPanel.Size = new System.Drawing.Size(37, 98);
            this.CursorPanel.TabIndex = 23;
            // 
            // contextMenuStripTemplate
            // 
            this.contextMenuStripTemplate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemTemplate_EditInPhotoshop,
            this.menuItemTemplate_SendToLab,
            this.menuItemTemplate_SaveAs,
            this.menuItemTemplate_SendAsEmail,
            this.menuItemTemplate_Duplicate,
            this.menuItemTemplate_Delete,
            this.menuItemTemplate_Unlock});
            this.contextMenuStripTemplate.Name = "contextMenuStrip2";
            this.contextMenuStripTemplate.Size = new System.Drawing.Size(108, 202);
            this.contextMenuStripTemplate.Opening += new System.ComponentModel.CancelEventHandler(this.contextTemplateMenu_Opening);
            // 
            // menuItemTemplate_EditInPhotoshop
            // 
            this.menuItemTemplate_EditInPhotoshop.Name = "menuItemTemplate_EditInPhotoshop";
            this.menuItemTemplate_EditInPhotoshop.Size = new System.Drawing.Size(107, 22);
            this.menuItemTemplate_EditInPhotoshop.Text = "Edit";
            this.menuItemTemplate_EditInPhotoshop.Visible = false;
            // 
            // menuItemTemplate_SendToLab
            // 
            this.menuItemTemplate_SendToLab.Name = "menuItemTemplate_SendToLab";
            this.menuItemTemplate_SendToLab.Size = new System.Drawing.Size(107, 22);
            this.menuItemTemplate_SendToLab.Text = "Print";
            this.menuItemTemplate_SendToLab.Click += new System.EventHandler(this.sendToLabToolStripMenuItem_Click);
            // 
            // menuItemTemplate_SaveAs
            // 
            this.menuItemTemplate_SaveAs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemTemplate_SaveAs_PSDFile,
            this.menuItemTemplate_SaveAs_JPGFile});
            this.menuItemTemplate_SaveAs.Name = "menuItemTemplate_SaveAs";
            this.menuItemTemplate_SaveAs.Size = new System.Drawing.Size(107, 22);
            this.menuItemTemplate_SaveAs.Text = "Save as";
            // 
            // menuItemTemplate_SaveAs_PSDFile
            // 
            this.menuItemTemplate_SaveAs_PSDFile.Name = "menuItemTemplate_SaveAs_PSDFile";
            this.menuItemTemplate_SaveAs_PSDFile.Size = new System.Drawing.Size(101, 22);
            this.menuItemTemplate_SaveAs_PSDFile.Text = "PSD file";
            this.menuItemTemplate_SaveAs_PSDFile.Click += new System.EventHandler(this.pSDFileToolStripMenuItem_Click);
            // 
            // menuItemTemplate_SaveAs_JPGFile
            // 
            this.menuItemTemplate_SaveAs_JPGFile.Name = "menuItemTemplate_SaveAs_JPGFile";
            this.menuItemTemplate_SaveAs_JPGFile.Size = new System.Drawing.Size(101, 22);
            this.menuItemTemplate_SaveAs_JPGFile.Text = "JPG file";
            this.menuItemTemplate_SaveAs_JPGFile.Visible = false;
            this.menuItemTemplate_SaveAs_JPGFile.Click += new System.EventHandler(this.jPGFileToolStripMenuItem_Click);
            // 
            // menuItemTemplate_SendAsEmail
            // 
            this.menuItemTemplate_SendAsEmail.Name = "menuItemTemplate_SendAsEmail";
            this.menuItemTemplate_SendAsEmail.Size = new System.Drawing.Size(107, 22);
            this.menuItemTemplate_SendAsEmail.Text = "Send as";
            this.menuItemTemplate_SendAsEmail.Visible = false;
            // 
            // menuItemTemplate_Duplicate
            // 
            this.menuItemTemplate_Duplicate.Name = "menuItemTemplate_Duplicate";
            this.menuItemTemplate_Duplicate.Size = new System.Drawing.Size(107, 22);
            this.menuItemTemplate_Duplicate.Text = "Duplicate";
            this.menuItemTemplate_Duplicate.Click += new System.EventHandler(this.copyToolStripMenuItem1_Click);
            // 
            // menuItemTemplate_Delete
            // 
            this.menuItemTemplate_Delete.Name = "menuItemTemplate_Delete";
            this.menuItemTemplate_Delete.Size = new System.Drawing.Size(107, 22);
            this.menuItemTemplate_Delete.Text = "Delete";
            this.menuItemTemplate_Delete.Click += new System.EventHandler(this.deleteToolStripMenuItem1_Click);
            // 
            // menuItemTemplate_Unlock
            // 
            this.menuItemTemplate_Unlock.Enabled = false;
            this.menuItemTemplate_Unlock.Name = "menuItemTemplate_Unlock";
            this.menuItemTemplate_Unlock.Size = new System.Drawing.Size(107, 22);
            this.menuItemTemplate_Unlock.Text = "Unlock";
            this.menuItemTemplate_Unlock.Click += new System.EventHandler(this.menuItemTemplate_Unlock_Click);
            // 
            // LeftScroller
            // 
            this.LeftScroller.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LeftScroller.BackgroundDrawMode = PelsaNex.Controls.Containers.BackgroundDrawMode.Normal;
            this.LeftScroller.Cursor = System.Windows.Forms.Cursors.Default;
            this.LeftScroller.Location = new System.Drawing.Point(310, 42);
            this.LeftScroller.Name = "LeftScroller";
            this.LeftScroller.NoBackgroundColor = System.Drawing.Color.Transparent;
            this.LeftScroller.OffsetImagePosX = 0;
            this.LeftScroller.OffsetImagePosY = 0;
            this.LeftScroller.Size = new System.Drawing.Size(16, 49);
            this.LeftScroller.TabIndex = 21;
            this.LeftScroller.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LeftScroller_MouseDown);
            this.LeftScroller.MouseMove += new System.Windows.Forms.MouseEventHandler(this.LeftScroller_MouseMove);
            this.LeftScroller.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LeftScroller_MouseUp);
            // 
            // iScrollTimer
            // 
            this.iScrollTimer.Interval = 400;
            this.iScrollTimer.Tick += new System.EventHandler(this.iScrollTimer_Tick);
            // 
            // contextMenuStripPicture
            // 
            this.contextMenuStripPicture.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemPicture_EditInPhotoshop,
            this.menuItemPicture_SendToLab,
            this.rotateToolStripMenuItem,
            this.menuItemPicture_Duplicate,
            this.menuItemPicture_Delete});
            this.contextMenuStripPicture.Name = "contextPictureMenu";
            this.contextMenuStripPicture.Size = new System.Drawing.Size(108, 114);
            this.contextMenuStripPicture.Opening += new System.ComponentModel.CancelEventHandler(this.contextPictureMenu_Opening);
            // 
            // menuItemPicture_EditInPhotoshop
            // 
            this.menuItemPicture_EditInPhotoshop.Name = "menuItemPicture_EditInPhotoshop";
            this.menuItemPicture_EditInPhotoshop.Size = new System.Drawing.Size(107, 22);
            this.menuItemPicture_EditInPhotoshop.Text = "Edit";
            this.menuItemPicture_EditInPhotoshop.Visible = false;
            this.menuItemPicture_EditInPhotoshop.Click += new System.EventHandler(this.EditPhotoshopToolStripMenuItem_Click);
            // 
            // menuItemPicture_SendToLab
            // 
            this.menuItemPicture_SendToLab.Name = "menuItemPicture_SendToLab";
            this.menuItemPicture_SendToLab.Size = new System.Drawing.Size(107, 22);
            this.menuItemPicture_SendToLab.Text = "Print";
            this.menuItemPicture_SendToLab.Click += new System.EventHandler(this.sendToLabToolStripMenuItem_Click);
            // 
            // rotateToolStripMenuItem
            // 
            this.rotateToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.right90ToolStripMenuItem,
            this.left90ToolStripMenuItem,
            this.rotate180ToolStripMenuItem,
            this.toolStripSeparator1,
            this.flipHorizontalToolStripMenuItem,
            this.flipVerticalToolStripMenuItem});
            this.rotateToolStripMenuItem.Name = "rotateToolStripMenuItem";
            this.rotateToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.rotateToolStripMenuItem.Text = "Rotate";
            this.rotateToolStripMenuItem.MouseMove += new System.Windows.Forms.MouseEventHandler(this.rotateToolStripMenuItem_MouseMove);
            // 
            // right90ToolStripMenuItem
            // 
            this.right90ToolStripMenuItem.Name = "right90ToolStripMenuItem";
            this.right90ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.right90ToolStripMenuItem.Text = "Right 90";
            this.right90ToolStripMenuItem.Click += new System.EventHandler(this.right90ToolStripMenuItem_Click);
            // 
            // left90ToolStripMenuItem
            // 
            this.left90ToolStripMenuItem.Name = "left90ToolStripMenuItem";
            this.left90ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.left90ToolStripMenuItem.Text = "Left 90";
            this.left90ToolStripMenuItem.Click += new System.EventHandler(this.left90ToolStripMenuItem_Click);
            // 
            // rotate180ToolStripMenuItem
            // 
            this.rotate180ToolStripMenuItem.Name = "rotate180ToolStripMenuItem";
            this.rotate180ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.rotate180ToolStripMenuItem.Text = "Cancel";
            this.rotate180ToolStripMenuItem.Click += new System.EventHandler(this.rotate180ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(160, 6);
            // 
            // flipHorizontalToolStripMenuItem
            // 
            this.flipHorizontalToolStripMenuItem.Name = "flipHorizontalToolStripMenuItem";
            this.flipHorizontalToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.flipHorizontalToolStripMenuItem.Text = "Flip horizontal";
            this.flipHorizontalToolStripMenuItem.Click += new System.EventHandler(this.flipHorizontalToolStripMenuItem_Click);
            // 
            // flipVerticalToolStripMenuItem
            // 
            this.flipVerticalToolStripMenuItem.Name = "flipVerticalToolStripMenuItem";
            this.flipVerticalToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.flipVerticalToolStripMenuItem.Text = "Flip vertical";
            this.flipVerticalToolStripMenuItem.Click += new System.EventHandler(this.flipVerticalToolStripMenuItem_Click);
            // 
            // menuItemPicture_Duplicate
            // 
            this.menuItemPicture_Duplicate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemPicture_Duplicate_Increase,
            this.menuItemPicture_Duplicate_Decrease});
            this.menuItemPicture_Duplicate.Name = "menuItemPicture_Duplicate";
            this.menuItemPicture_Duplicate.Size = new System.Drawing.Size(107, 22);
            this.menuItemPicture_Duplicate.Text = "Duplicate";
            // 
            // menuItemPicture_Duplicate_Increase
            // 
            this.menuItemPicture_Duplicate_Increase.Name = "menuItemPicture_Duplicate_Increase";
            this.menuItemPicture_Duplicate_Increase.Size = new System.Drawing.Size(110, 22);
            this.menuItemPicture_Duplicate_Increase.Text = "Copy";
            this.menuItemPicture_Duplicate_Increase.Click += new System.EventHandler(this.increaseToolStripMenuItem_Click);
            // 
            // menuItemPicture_Duplicate_Decrease
            // 
            this.menuItemPicture_Duplicate_Decrease.Name = "menuItemPicture_Duplicate_Decrease";
            this.menuItemPicture_Duplicate_Decrease.Size = new System.Drawing.Size(110, 22);
            this.menuItemPicture_Duplicate_Decrease.Text = "Decrease";
            this.menuItemPicture_Duplicate_Decrease.Visible = false;
            this.menuItemPicture_Duplicate_Decrease.Click += new System.EventHandler(this.decreaseToolStripMenuItem_Click);
            // 
            // menuItemPicture_Delete
            // 
            this.menuItemPicture_Delete.Name = "menuItemPicture_Delete";
            this.menuItemPicture_Delete.Size = new System.Drawing.Size(107, 22);
            this.menuItemPicture_Delete.Text = "Delete";
            this.menuItemPicture_Delete.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // ThumbnailBar
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CursorPanel);
            this.Controls.Add(this.RightScroller);
            this.Controls.Add(this.LeftScroller);
            this.Name = "ThumbnailBar";
            this.Size = new System.Drawing.Size(444, 88);
            this.DragLeave += new System.EventHandler(this.ThumbnailBar_DragLeave);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.ThumbnailBar_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.ThumbnailBar_DragOver);
            this.MouseEnter += new System.EventHandler(this.ThumbnailBar_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.ThumbnailBar_MouseLeave);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.ThumbnailBar_MouseWheel);
            this.SizeChanged += new System.EventHandler(this.ThumbnailBar_SizeChanged);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.ThumbnailBar_DragEnter);
            this.contextMenuStripGlobal.ResumeLayout(false);
            this.contextMenuStripTemplate.ResumeLayout(false);
            this.contextMenuStripPicture.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
