using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging
{
    /// <summary>
    /// Holds the attached loggers and passes each log node on to them.
    /// </summary>
    public class LoggerCollection
    {
        private System.Collections.ArrayList unsynchLoggers;
        private System.Collections.ArrayList loggers;

        private System.Collections.ArrayList Loggers { get { return null; } set { } }
        public int Count { get { return 0; } }

        public LoggerCollection()
        {

        }

        public LoggerBase Get(int index)
        {
            return null;
        }

        /// <summary>
        /// Adds one logger to the collection.
        /// </summary>
        public void AppendLogger(LoggerBase log)
        {
        }

        /// <summary>
        /// Takes an Object rather than a LoggerBase, so any reference can be passed for removal.
        /// </summary>
        public void RemoveLogger(Object logReference)
        {
        }

        public void RemoveAllLoggers()
        {
        }

        /// <summary>
        /// Forwards one log node with the shared configuration.
        /// </summary>
        public void AddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
        }
    }
}
