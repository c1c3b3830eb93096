/*
 * Appends each log node's formatted text to a WinForms TextBox, followed by a line break only when
 * the node asks for one. Opened stays true until the text box is disposed, and its setter ignores
 * any value.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging
{
    public class TextBoxLogger : WindowsControlLoggerBase
    {
        TextBox logTextBox;
        bool enabled = true;
        public override bool Opened { get { return !logTextBox.IsDisposed; } protected set { } }
        public override bool Enabled { get { return enabled; } set { enabled = value; } }
        public TextBox LogTextBox { get { return logTextBox; } private set { logTextBox = value; } }

        public TextBoxLogger(TextBox logTextBox) : base(logTextBox)
        {
            LogTextBox = logTextBox;
        }

        protected override void SynchronizedAddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
            LogTextBox.AppendText(FormatLogNode(logNode, cfg) + (logNode.WithNewLine ? System.Environment.NewLine : ""));
        }
    }
}
