namespace EventAlbumMaker
{
    partial class FormLayers
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layerspanelMain = new PelsaNex.Controls.Imaging.BelrorelImageLayersPanel();
            this.btnLayerDelete = new System.Windows.Forms.Button();
            this.btnMoveLayerDown = new System.Windows.Forms.Button();
            this.btnMoveLayerUp = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnDeselectLayer = new System.Windows.Forms.Button();
            this.btnHideAllLayersExceptSelected = new System.Windows.Forms.Button();
            this.btnRevealAllHiddenLayers = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // layerspanelMain
            // 
            this.layerspanelMain.Location = new System.Drawing.Point(4, 24);
            this.layerspanelMain.Name = "layerspanelMain";
            this.layerspanelMain.Size = new System.Drawing.Size(232, 300);
            this.layerspanelMain.TabIndex = 0;
            this.layerspanelMain.Click += new System.EventHandler(this.layerspanelMain_Click);
            this.layerspanelMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.layerspanelMain_MouseDown);
            // 
            // btnLayerDelete
            // 
            this.btnLayerDelete.Enabled = false;
            this.btnLayerDelete.Location = new System.Drawing.Point(4, 330);
            this.btnLayerDelete.Name = "btnLayerDelete";
            this.btnLayerDelete.Size = new System.Drawing.Size(28, 24);
            this.btnLayerDelete.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnLayerDelete, "Delete layer");
            this.btnLayerDelete.UseVisualStyleBackColor = true;
            this.btnLayerDelete.Click += new System.EventHandler(this.btnLayerDelete_Click);
            // 
            // btnMoveLayerDown
            // 
            this.btnMoveLayerDown.Enabled = false;
            this.btnMoveLayerDown.Location = new System.Drawing.Point(70, 330);
            this.btnMoveLayerDown.Name = "btnMoveLayerDown";
            this.btnMoveLayerDown.Size = new System.Drawing.Size(28, 24);
            this.btnMoveLayerDown.TabIndex = 3;
            this.toolTip1.SetToolTip(this.btnMoveLayerDown, "Move layer down");
            this.btnMoveLayerDown.UseVisualStyleBackColor = true;
            this.btnMoveLayerDown.Click += new System.EventHandler(this.btnMoveLayerDown_Click);
            // 
            // btnMoveLayerUp
            // 
            this.btnMoveLayerUp.Enabled = false;
            this.btnMoveLayerUp.Location = new System.Drawing.Point(37, 330);
            this.btnMoveLayerUp.Name = "btnMoveLayerUp";
            this.btnMoveLayerUp.Size = new System.Drawing.Size(28, 24);
            this.btnMoveLayerUp.TabIndex = 2;
            this.toolTip1.SetToolTip(this.btnMoveLayerUp, "Move layer up");
            this.btnMoveLayerUp.UseVisualStyleBackColor = true;
            this.btnMoveLayerUp.Click += new System.EventHandler(this.btnMoveLayerUp_Click);
            // 
            // btnDeselectLayer
            // 
            this.btnDeselectLayer.Location = new System.Drawing.Point(103, 330);
            this.btnDeselectLayer.Name = "btnDeselectLayer";
            this.btnDeselectLayer.Size = new System.Drawing.Size(28, 24);
            this.btnDeselectLayer.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnDeselectLayer, "Deselect layer");
            this.btnDeselectLayer.UseVisualStyleBackColor = true;
            this.btnDeselectLayer.Click += new System.EventHandler(this.btnDeselectLayer_Click);
            // 
            // btnHideAllLayersExceptSelected
            // 
            this.btnHideAllLayersExceptSelected.Location = new System.Drawing.Point(136, 330);
            this.btnHideAllLayersExceptSelected.Name = "btnHideAllLayersExceptSelected";
            this.btnHideAllLayersExceptSelected.Size = new System.Drawing.Size(28, 24);
            this.btnHideAllLayersExceptSelected.TabIndex = 5;
            this.toolTip1.SetToolTip(this.btnHideAllLayersExceptSelected, "Hide all layers except the selected one");
            this.btnHideAllLayersExceptSelected.UseVisualStyleBackColor = true;
            // 
            // btnRevealAllHiddenLayers
            // 
            this.btnRevealAllHiddenLayers.Enabled = false;
            this.btnRevealAllHiddenLayers.Location = new System.Drawing.Point(169, 330);
            this.btnRevealAllHiddenLayers.Name = "btnRevealAllHiddenLayers";
            this.btnRevealAllHiddenLayers.Size = new System.Drawing.Size(28, 24);
            this.btnRevealAllHiddenLayers.TabIndex = 6;
            this.toolTip1.SetToolTip(this.btnRevealAllHiddenLayers, "Reveal all hidden layers");
            this.btnRevealAllHiddenLayers.UseVisualStyleBackColor = true;
            // 
            // FormLayers
            // 
            this.ClientSize = new System.Drawing.Size(240, 360);
            this.Controls.Add(this.btnRevealAllHiddenLayers);
            this.Controls.Add(this.btnHideAllLayersExceptSelected);
            this.Controls.Add(this.btnDeselectLayer);
            this.Controls.Add(this.btnMoveLayerUp);
            this.Controls.Add(this.btnMoveLayerDown);
            this.Controls.Add(this.btnLayerDelete);
            this.Controls.Add(this.layerspanelMain);
            this.Name = "FormLayers";
            this.Text = "Layers";
            this.ResumeLayout(false);
        }

        #endregion

        private PelsaNex.Controls.Imaging.BelrorelImageLayersPanel layerspanelMain;
        private System.Windows.Forms.Button btnLayerDelete;
        private System.Windows.Forms.Button btnMoveLayerDown;
        private System.Windows.Forms.Button btnMoveLayerUp;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnDeselectLayer;
        public System.Windows.Forms.Button btnHideAllLayersExceptSelected;
        public System.Windows.Forms.Button btnRevealAllHiddenLayers;
    }
}
