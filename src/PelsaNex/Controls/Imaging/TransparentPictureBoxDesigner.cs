using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Resources;
using PelsaNex.Classes.Util;

namespace PelsaNex.Controls.Imaging
{
    /// <summary>Designer class to enable nice displaying of the TransparentPb control
    /// at design time.</summary>
    class TransparentPictureBoxDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        /// <summary>TransparentPictureBox instance under design</summary>
        private TransparentPictureBox iTransparentPictureBoxControl;

        /// <summary>Initializes designer info for the component</summary>
        public override void Initialize(IComponent component)
        {
            // initialize our internal copy of control
            this.iTransparentPictureBoxControl = (TransparentPictureBox)component;
            // now let the base class do the work
            base.Initialize(component);
        }

        /// <summary>OnPaintAdornments override implements 'pseudo-transparency' 
        /// code for TransparentPb control (ToolBox note/name and transparent
        /// bounding box).</summary>
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            //Always call the base first
            base.OnPaintAdornments(pe);
            // Now draw the control type name as a note against the TransparentPb
            // and the representation of the bounding box for the control (defined
            // by either Size or Bounds.
            Rectangle modControlArea = Control.Bounds;
            // Note pseudo-transparency, because the the Control background is transparent.
            StringFormat format = new StringFormat();
            // Near/Near puts the type name in the top-left corner of the 30 pixel tall strip.
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Near;
            // Paint a note with the control type name
            pe.Graphics.DrawString(Control.GetType().Name,
                              new Font("Microsoft Sans Serif", 10f, GraphicsUnit.Point), Brushes.Black,
                              new Rectangle(0,0,modControlArea.Width, 30), format);
            // Create pen for bounding rectangle
            pe.Graphics.DrawRectangle(new Pen(Color.Black, 0.0f), 0, 0, modControlArea.Width - 1, modControlArea.Height - 1);
        } // OnPaintAdornments

    }//end class
}
