/*
 * Shows log nodes in a WinForms ListBox, one item for each line of a node's formatted text. Opened
 * stays true until the list box is disposed, and its setter ignores any value.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging
{
    public class ListBoxLogger : WindowsControlLoggerBase
    {
        ListBox logListBox;
        bool enabled = true;
        public override bool Opened { get { return !logListBox.IsDisposed; } protected set { } }
        public override bool Enabled { get { return enabled; } set { enabled = value; } }
        public ListBox LogListBox { get { return logListBox; } private set { logListBox = value; } }

        public ListBoxLogger(ListBox logListBox) : base(logListBox)
        {
            LogListBox = logListBox;
        }

        /// <summary>
        /// Splitting with StringSplitOptions.None keeps empty pieces, so text ending in a line
        /// break adds a blank last item.
        /// </summary>
        protected override void SynchronizedAddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
            // One item per line of the node's text; the last line is kept in view.
            LogListBox.Items.AddRange(FormatLogNode(logNode, cfg).Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.None));
            LogListBox.TopIndex = LogListBox.Items.Count - 1;
        }
    }
}
