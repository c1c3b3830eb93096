using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace PelsaNex.Utils.Actions
{
    /// <summary>
    /// A command of the program: its caption, category, shortcut and handler.
    /// </summary>
    public class ActionItem
    {
        public ActionItem(string caption, string category, Keys shortcutKeys, EventHandler handler)
        {
            Caption = caption;
            Category = category;
            ShortcutKeys = shortcutKeys;
            Handler = handler;
        }

        public string Caption { get; private set; }
        public string Category { get; private set; }
        public Keys ShortcutKeys { get; private set; }
        public EventHandler Handler { get; private set; }

        public void Execute(object sender)
        {
            Handler(sender, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The program's commands, in the order they were added.
    /// </summary>
    public class ActionCollection : Collection<ActionItem>
    {
    }
}
