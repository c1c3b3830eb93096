using System.ComponentModel;
using System.Windows.Forms;

namespace PelsaNex.Controls.Lists.GlacialList
{
	internal class GLComboBox : ComboBox, GLEmbeddedControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		protected GLItem m_item;
		protected GLSubItem m_subItem;
		protected GlacialList m_Parent;

		public GLComboBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		public GLItem Item
		{
			get {return m_item;}
			set {m_item = value;}
		}

		public GLSubItem SubItem
		{
			get {return m_subItem;}
			set {m_subItem = value;}
		}

		public GlacialList ListControl
		{
			get {return m_Parent;}
			set 
			{
				// The previous list's edit is ended with EndEdit(false) before the reference is
				// replaced, so assigning any value, null included, ends that edit.
				if (m_Parent !=null)
				{
					m_Parent.EndEdit(false);

				}
				m_Parent =value;
			}
		}


		#region GLEmbeddedControl Members

		#region Data Methods
		// mandatory
		public string GLReturnText()
		{
			return Text;		
		}
		#endregion
		
		/// <summary>
		/// Always returns true. Setting ListControl here ends any edit still open on a previously
		/// loaded list.
		/// </summary>
		public bool GLLoad(GLItem item, GLSubItem subItem, GlacialList listctrl)
		{
			Item = item;
			SubItem = subItem;
			ListControl = listctrl;
			return true;
		}

		public void GLUnload()
		{
			Item = null;
			SubItem = null;
			// Clearing ListControl ends the current list's edit through the setter.
			ListControl = null;
		}

		#endregion
	}
}
