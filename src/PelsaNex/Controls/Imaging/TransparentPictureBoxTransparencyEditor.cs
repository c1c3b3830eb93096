using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace PelsaNex.Controls.Imaging
{
    /// <summary>Class provides ITransparency level UI editor for TransparentPictureBox control.</summary>
    class TransparentPictureBoxTransparencyEditor : System.Drawing.Design.UITypeEditor 
	{
        /// <summary>Holds the reference to the Windows Forms design-time service for the editor</summary>
        private IWindowsFormsEditorService edSvc;

        /// <summary>MSDN:
		/// <remarks>Virtual function.  When called by the PropertyGrid control, 
		/// this function gets the edit style currently used by the editor.
		/// 
		/// <seealso cref="http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpref/html/frlrfsystemdrawingdesignuitypeeditorclasstopic.asp">
		/// <para>UITypeEditor: Base class for creating new type editors</para></seealso>
		/// </remarks>
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// we use simple dropdown style editor
			return UITypeEditorEditStyle.DropDown ;
		}//end GetEditStyle()


        /// <summary>When called, we will pop up a new control, initialize it, then
        /// display it.</summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
            // Get the IWindowsFormsEditorService implementation from the service provider
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Create new TrackBar
            TrackBar tb = new TrackBar();
            // The range matches the byte property, 0 to 255.
            tb.Minimum = 0;
            tb.Maximum = 255;
            tb.TickFrequency = 25;
            tb.LargeChange = 15;
            // Value arrives boxed as a byte, so the unboxing cast has to be to byte before
            // widening to int; null gives 0.
            int iInitValue = value == null ? 0 : (int)(byte)value;
            // A byte cannot be out of range, so this check never changes the value; it keeps
            // TrackBar.Value from throwing.
            if( iInitValue <0 || iInitValue >255)
                iInitValue = 0;
            // Set before the handler is attached so that the initial value does not close the
            // dropdown at once.
            tb.Value = iInitValue;
            // Any change of the value closes the dropdown, so one step or click commits the edit.
            tb.ValueChanged += this.tb_ValueChanged;

            // Start the modal UI display of our new editor control
            edSvc.DropDownControl(tb);
            // DropDownControl blocks until the dropdown closes; the value of the track bar at that
            // moment is returned as the new byte.
            return (byte) tb.Value;
        }//edn EditValue()

        /// <summary>Local new TrackBar control with its ValueChanged event handler</summary>
        private void tb_ValueChanged(object sender, EventArgs e)
        {
            // When Value changes, exit the modal,
            // Close the dropdown.
            edSvc.CloseDropDown();
        }

    }// *** end of class TransparentPictureBoxTransparencyEditor ***
}
