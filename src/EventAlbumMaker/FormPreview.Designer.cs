using System.Windows.Forms;
using System.Drawing.Imaging;
using System.ComponentModel;

using PelsaNex.Utils;
using PelsaNex.Utils.Debugging;

namespace EventAlbumMaker
{
	partial class FormPreview : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components; 

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.pbPreview = new PictureBox();
			this.SuspendLayout();
			this.pbPreview.Dock = DockStyle.Fill;
			this.pbPreview.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbPreview.BackColor = System.Drawing.Color.Black;
			this.pbPreview.Name = "pbPreview";
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.Controls.Add(this.pbPreview);
			this.KeyPreview = true;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Name = "FormPreview";
			this.Text = "Preview";
			this.ResumeLayout(false);
		}
		#endregion
    }
}
