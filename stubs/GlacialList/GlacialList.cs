// Stand-in for the outside Glacial List control (GlacialList, GLItem, GLSubItem, GLEmbeddedControl,
// RECT), written from its callers in src/PelsaNex/Controls/Lists/GlacialList: only what GLComboBox
// and ThemeRoutines use, plus the start of an in-place edit that loads an embedded editor.
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PelsaNex.Controls.Lists.GlacialList
{
    /// <summary>A row of the list.</summary>
    public class GLItem
    {
    }

    /// <summary>A cell of a row; an in-place edit writes its text.</summary>
    public class GLSubItem
    {
        public string Text { get; set; }
    }

    /// <summary>An editor control shown inside a cell while it is edited.</summary>
    public interface GLEmbeddedControl
    {
        GLItem Item { get; set; }
        GLSubItem SubItem { get; set; }
        GlacialList ListControl { get; set; }
        string GLReturnText();
        bool GLLoad(GLItem item, GLSubItem subItem, GlacialList listctrl);
        void GLUnload();
    }

    /// <summary>Win32 rectangle passed to the uxtheme calls.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left, top, right, bottom;
    }

    /// <summary>The list control, reduced to editing one cell through an embedded control.</summary>
    public class GlacialList : Control
    {
        private GLEmbeddedControl activeEditor;

        /// <summary>Ends any open edit, then loads the editor for the cell and shows it.</summary>
        public void StartEdit(GLEmbeddedControl editor, GLItem item, GLSubItem subItem)
        {
            EndEdit(true);
            if (editor.GLLoad(item, subItem, this))
            {
                activeEditor = editor;
                Controls.Add((Control)editor);
            }
        }

        /// <summary>Closes the open edit; with acceptChanges the editor's text goes into the cell.</summary>
        public void EndEdit(bool acceptChanges)
        {
            GLEmbeddedControl editor = activeEditor;
            if (editor == null)
                return;
            activeEditor = null;
            if (acceptChanges)
                editor.SubItem.Text = editor.GLReturnText();
            Controls.Remove((Control)editor);
            editor.GLUnload();
        }
    }
}
