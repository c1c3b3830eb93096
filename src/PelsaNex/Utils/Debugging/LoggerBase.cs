using System;
using System.IO;

namespace PelsaNex.Utils.Debugging
{
    /// <summary>
    /// Detail of a log entry: an entry is written when its level is not above the configured one.
    /// </summary>
    public enum LogLevel
    {
        Disabled,
        Error,
        Warning,
        Message,
        Detailed
    }

    /// <summary>
    /// What a logger writes before each entry besides its text.
    /// </summary>
    public enum LogExtraContents
    {
        None,
        InWindowsTaskManagerFormat
    }

    /// <summary>
    /// Object that can show its state as a log node tree.
    /// </summary>
    public interface ILogServiceable
    {
        LogMemoryNode AsLogMemoryNode { get; }
    }

    /// <summary>
    /// Base of the library's own exceptions.
    /// </summary>
    public class BelrorelException : ApplicationException
    {
        public BelrorelException() { }
        public BelrorelException(string message) : base(message) { }
        public BelrorelException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Log nodes kept while memory-mode logging is on.
    /// </summary>
    public class LoggingCommonMemoryData : LogMemoryNodeCollection
    {
    }

    /// <summary>
    /// One log output.
    /// </summary>
    public abstract class LoggerBase
    {
        public abstract bool Opened { get; protected set; }
        public abstract bool Enabled { get; set; }
        public abstract void AddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg);

        /// <summary>
        /// The text a node is written as: extra contents, indented text, its name/value pairs and
        /// its child nodes.
        /// </summary>
        public static string FormatLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (cfg.LoggingExtraContents == LogExtraContents.InWindowsTaskManagerFormat && !logNode.SimpleNode && logNode.Level == 0)
            {
                sb.AppendFormat("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2:N0} K: ", DateTime.Now,
                    System.Threading.Thread.CurrentThread.ManagedThreadId, System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024);
            }
            string indent = new string(' ', logNode.Level * 2);
            sb.Append(indent);
            if (logNode.ObjectName != null)
                sb.Append(logNode.ObjectName).Append(": ");
            sb.Append(logNode.LogText);
            for (int i = 0; i < logNode.LogEntryCount; i++)
            {
                sb.Append(Environment.NewLine).Append(indent).Append("  ")
                  .Append(logNode.LogEntryName(i).PadRight(logNode.LongestName)).Append(" = ").Append(logNode.LogEntryValue(i));
            }
            for (int i = 0; i < logNode.ChildNodesCount; i++)
                sb.Append(Environment.NewLine).Append(FormatLogNode(logNode.GetChildNode(i), cfg));
            return sb.ToString();
        }
    }

    /// <summary>
    /// Base of the loggers that write into a file.
    /// </summary>
    public abstract class FileLoggerBase : LoggerBase
    {
        protected FileLoggerParams Params { get; private set; }

        /// <summary>
        /// Keeps the parameters and makes the folder of the output file.
        /// </summary>
        protected void Init(FileLoggerParams flp)
        {
            Params = flp;
            if (!string.IsNullOrEmpty(flp.LogDirectory))
                Directory.CreateDirectory(flp.LogDirectory);
        }

        protected FileMode OpenMode
        {
            get { return Params.CreationMode == FileLoggerParams.FileCreationMode.Append ? FileMode.Append : FileMode.Create; }
        }
    }

    /// <summary>
    /// Where and how a file logger writes.
    /// </summary>
    public class FileLoggerParams
    {
        public enum FileCreationMode
        {
            Overwrite,
            Append
        }

        public FileCreationMode CreationMode { get; set; }
        public string LogDirectory { get; set; }
        public string LogFileName { get; set; }

        public string OutputFile
        {
            get { return string.IsNullOrEmpty(LogFileName) ? null : Path.Combine(LogDirectory ?? "", LogFileName); }
        }
    }
}
