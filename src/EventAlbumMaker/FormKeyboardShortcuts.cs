/*
 * Lists keyboard shortcuts and mouse operations in two list views. Each list sits in its own panel
 * at the same place and size, and two buttons switch which panel is visible. The constructor fills
 * both lists once, after translating the form. The shortcut list comes from the application's
 * actions, grouped by category, and the mouse list comes from the lines of GetMouseString. The
 * keyboard panel is brought forward when the form is shown.
 */
namespace EventAlbumMaker
{
    using PelsaNex.Lng;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using PelsaNex.Controls.Buttons;
    using PelsaNex.Utils.Actions;
    using PelsaNex.Utils.Debugging.DebugHistory;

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
            InitializeComponent();
            Lng.AutoTranslate(this);
            // Columns and rows are built in code after translation, so their headers are looked up
            // through GetLocalString rather than set in InitializeComponent.
            CreateListViewShortcuts();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnKeyboard_Click(object sender, EventArgs e)
        {
            // The two panels overlap exactly, so showing one and hiding the other decides which
            // list the user sees.
            pnlForListViewShortcuts.Visible = true;
            pnlForListViewMouseOperations.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnMouse_Click(object sender, EventArgs e)
        {
            pnlForListViewMouseOperations.Visible = true;
            pnlForListViewShortcuts.Visible = false;
        }

        /// <summary>
        /// One group per action category, one line per action with its shortcut; the mouse list
        /// holds the lines of GetMouseString.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateListViewShortcuts()
        {
            listViewShortcuts.Columns.Add(Lng.GetLocalString(this, "ColumnAction", "Action"), 260);
            listViewShortcuts.Columns.Add(Lng.GetLocalString(this, "ColumnShortcut", "Shortcut"), 140);
            foreach (ActionItem action in EventAlbumMakerApplication.Actions)
            {
                // Groups are keyed by the category string, and the indexer gives null for a key
                // not yet added. Each category therefore gets one group, created when its first
                // action comes up.
                ListViewGroup group = listViewShortcuts.Groups[action.Category];
                if (group == null)
                    group = listViewShortcuts.Groups.Add(action.Category, FormMain.TranslateCaption(action.Category).Replace("&", ""));
                ListViewItem item = new ListViewItem(FormMain.TranslateCaption(action.Caption).Replace("&", ""), group);
                item.SubItems.Add(ShortcutToString(action.ShortcutKeys));
                listViewShortcuts.Items.Add(item);
            }
            listViewMouseOperations.Columns.Add(Lng.GetLocalString(this, "ColumnMouseOperation", "Mouse operation"), 400);
            // Splitting on '\n' yields empty strings for a trailing or doubled line break; these
            // are skipped so that no blank rows appear.
            foreach (string operation in GetMouseString.Split('\n'))
                if (operation.Length > 0)
                    listViewMouseOperations.Items.Add(operation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.listViewShortcuts = new System.Windows.Forms.ListView();
            this.listViewMouseOperations = new System.Windows.Forms.ListView();
            this.pnlForListViewShortcuts = new System.Windows.Forms.Panel();
            this.lblConstKeyboardMouseShortcuts = new System.Windows.Forms.Label();
            this.pnlTopLogo = new System.Windows.Forms.Panel();
            this.pnlForListViewMouseOperations = new System.Windows.Forms.Panel();
            this.btnKeyboard = new System.Windows.Forms.Button();
            this.btnMouse = new System.Windows.Forms.Button();
            this.pnlForListViewShortcuts.SuspendLayout();
            this.pnlTopLogo.SuspendLayout();
            this.pnlForListViewMouseOperations.SuspendLayout();
            this.SuspendLayout();
            //
            // listViewShortcuts
            //
            this.listViewShortcuts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewShortcuts.FullRowSelect = true;
            this.listViewShortcuts.Name = "listViewShortcuts";
            this.listViewShortcuts.View = System.Windows.Forms.View.Details;
            //
            // listViewMouseOperations
            //
            this.listViewMouseOperations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewMouseOperations.FullRowSelect = true;
            this.listViewMouseOperations.Name = "listViewMouseOperations";
            this.listViewMouseOperations.View = System.Windows.Forms.View.Details;
            //
            // pnlForListViewShortcuts
            //
            this.pnlForListViewShortcuts.Controls.Add(this.listViewShortcuts);
            this.pnlForListViewShortcuts.Location = new System.Drawing.Point(12, 100);
            this.pnlForListViewShortcuts.Name = "pnlForListViewShortcuts";
            this.pnlForListViewShortcuts.Size = new System.Drawing.Size(420, 300);
            //
            // pnlForListViewMouseOperations
            //
            this.pnlForListViewMouseOperations.Controls.Add(this.listViewMouseOperations);
            this.pnlForListViewMouseOperations.Location = new System.Drawing.Point(12, 100);
            this.pnlForListViewMouseOperations.Name = "pnlForListViewMouseOperations";
            this.pnlForListViewMouseOperations.Size = new System.Drawing.Size(420, 300);
            this.pnlForListViewMouseOperations.Visible = false;
            //
            // lblConstKeyboardMouseShortcuts
            //
            this.lblConstKeyboardMouseShortcuts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblConstKeyboardMouseShortcuts.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.lblConstKeyboardMouseShortcuts.Name = "lblConstKeyboardMouseShortcuts";
            this.lblConstKeyboardMouseShortcuts.Text = "Keyboard and mouse shortcuts";
            this.lblConstKeyboardMouseShortcuts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // pnlTopLogo
            //
            this.pnlTopLogo.BackColor = System.Drawing.Color.White;
            this.pnlTopLogo.Controls.Add(this.lblConstKeyboardMouseShortcuts);
            this.pnlTopLogo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTopLogo.Name = "pnlTopLogo";
            this.pnlTopLogo.Size = new System.Drawing.Size(444, 56);
            //
            // btnKeyboard
            //
            this.btnKeyboard.Location = new System.Drawing.Point(12, 66);
            this.btnKeyboard.Name = "btnKeyboard";
            this.btnKeyboard.Size = new System.Drawing.Size(100, 26);
            this.btnKeyboard.Text = "Keyboard";
            this.btnKeyboard.Click += new System.EventHandler(this.btnKeyboard_Click);
            //
            // btnMouse
            //
            this.btnMouse.Location = new System.Drawing.Point(118, 66);
            this.btnMouse.Name = "btnMouse";
            this.btnMouse.Size = new System.Drawing.Size(100, 26);
            this.btnMouse.Text = "Mouse";
            this.btnMouse.Click += new System.EventHandler(this.btnMouse_Click);
            //
            // FormKeyboardShortcuts
            //
            this.ClientSize = new System.Drawing.Size(444, 412);
            this.Controls.Add(this.pnlForListViewShortcuts);
            this.Controls.Add(this.pnlForListViewMouseOperations);
            this.Controls.Add(this.btnKeyboard);
            this.Controls.Add(this.btnMouse);
            this.Controls.Add(this.pnlTopLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormKeyboardShortcuts";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Keyboard shortcuts";
            this.pnlForListViewShortcuts.ResumeLayout(false);
            this.pnlTopLogo.ResumeLayout(false);
            this.pnlForListViewMouseOperations.ResumeLayout(false);
            this.ResumeLayout(false);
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
            base.OnShown(e);
            // The keyboard panel is selected when the form is shown, which matches the designer,
            // where the mouse panel starts hidden.
            btnKeyboard_Click(this, e);
        }

        /// <summary>
        /// "Ctrl+Shift+Alt+Key"; an action without a shortcut gets an empty text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ShortcutToString(Keys keys)
        {
            // Modifiers always come out in the order Ctrl, Shift, Alt, whatever the order in which
            // the flags were combined.
            if (keys == Keys.None)
                return "";
            string text = "";
            if ((keys & Keys.Control) != 0) text += Lng.Ignore("Ctrl+");
            if ((keys & Keys.Shift) != 0) text += Lng.Ignore("Shift+");
            if ((keys & Keys.Alt) != 0) text += Lng.Ignore("Alt+");
            // Masking with Keys.KeyCode drops the modifier bits, and the enum name of the key
            // follows the prefixes. Control|Shift|S gives "Ctrl+Shift+S", and F5 alone gives "F5".
            return text + (keys & Keys.KeyCode);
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
                // Hidden text: the holder gives its own name.
                return nameof(GetMouseString);
            }
        }
    }
}
