using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging
{
    /// <summary>
    /// Logger that writes into a Windows Forms ListBox through WindowsControlLoggerBase.
    /// </summary>
    public class ListBoxLogger : WindowsControlLoggerBase
    {
        ListBox logListBox;
        public override bool Opened { get { return true; } protected set { } }
        public override bool Enabled { get { return true; } set { } }
        public ListBox LogListBox { get { return logListBox; } private set { logListBox = value; } }

        public ListBoxLogger(ListBox logListBox) : base(logListBox)
        {
            LogListBox = logListBox;
        }

        /// <summary>
        /// Base-class hook that receives one log node together with the shared configuration.
        /// </summary>
        protected override void SynchronizedAddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
        }
    }
}
