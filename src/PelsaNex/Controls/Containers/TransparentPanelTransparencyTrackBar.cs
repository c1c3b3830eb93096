/*
 * Percentage picker for a drop-down editor: a 0–100 track bar paired with a label that mirrors its
 * value as text. Moving the slider updates the label and raises ValueChanged, but only once a
 * TransparentPanel instance has been assigned. Releasing the mouse closes the editor's drop-down.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PelsaNex.Controls.Containers {
	internal class TransparentPanelTransparencyTrackBar : UserControl {
		private System.ComponentModel.IContainer components;
		private TrackBar trackBar1;
		private System.Windows.Forms.Label lblValue;
		private IWindowsFormsEditorService fEditorService;
		private TransparentPanel fTransparentPanelInstance;
		private EventHandler valueChangedHandler;

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.lblValue = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.SuspendLayout();
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(0, 0);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(160, 45);
			this.trackBar1.TabIndex = 0;
			this.trackBar1.TickFrequency = 10;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			this.trackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
			// 
			// lblValue
			// 
			this.lblValue.Location = new System.Drawing.Point(160, 12);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(40, 20);
			this.lblValue.TabIndex = 1;
			this.lblValue.Text = "0%";
			this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TransparentPanelTransparencyTrackBar
			// 
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.trackBar1);
			this.Name = "TransparentPanelTransparencyTrackBar";
			this.Size = new System.Drawing.Size(200, 45);
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public IWindowsFormsEditorService EditorService {
			get { return this.fEditorService; }
			set { this.fEditorService = value; }
		}

		public TransparentPanel TransparentPanelInstance {
			get { return this.fTransparentPanelInstance; }
			set { this.fTransparentPanelInstance = value; }
		}

		public int Value {
			// Reads back from the label, not the track bar: "35%" trims to "35" and parses to 35.
			get { return int.Parse(this.lblValue.Text.TrimEnd('%')); }
			set {
				this.lblValue.Text = string.Format("{0}" + "%", value);
				// The track bar's range is 0 to 100, so other values throw
				// ArgumentOutOfRangeException; a changed value also fires trackBar1_ValueChanged.
				this.trackBar1.Value = value;
			}
		}

		public event EventHandler ValueChanged {
			add { this.valueChangedHandler += value; }
			remove { this.valueChangedHandler -= value; }
		}

		public TransparentPanelTransparencyTrackBar() {
			InitializeComponent();
		}

		private void trackBar1_ValueChanged(object sender, EventArgs e) {
			if (this.fTransparentPanelInstance != null)
			{
				this.lblValue.Text = string.Format("{0}" + "%", this.trackBar1.Value);
				if (this.valueChangedHandler != null)
					this.valueChangedHandler(this, new EventArgs());
			}
		}

		private void trackBar1_MouseUp(object sender, MouseEventArgs e) {
			if (this.fEditorService != null)
				this.fEditorService.CloseDropDown();
		}
	}
}
