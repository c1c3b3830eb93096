namespace EventAlbumMaker
{
    using PelsaNex.Lng;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using PelsaNex.Controls.Buttons;
    using PelsaNex.Utils.Debugging.DebugHistory;

    /// <summary>
    /// Window listing keyboard shortcuts and mouse operations in two list views, with the keyboard
    /// and mouse buttons switching between them.
    /// </summary>
    public class FormKeyboardShortcuts : Form
    {
        private ListView listViewShortcuts;
        private ListView listViewMouseOperations;
        private IContainer components;
        private Panel pnlForListViewShortcuts;
        private Label lblConstKeyboardMouseShortcuts;
        private Panel pnlTopLogo;
        private Panel pnlForListViewMouseOperations;
        private Button btnKeyboard;
        private Button btnMouse;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormKeyboardShortcuts()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnKeyboard_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnMouse_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateListViewShortcuts()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void listViewShortcuts_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void listViewMouseOperations_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnShown(EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ShortcutToString(Keys keys)
        {
            return null;
        }

        private string GetKeyboardString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        private string GetMouseString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }
    }
}
