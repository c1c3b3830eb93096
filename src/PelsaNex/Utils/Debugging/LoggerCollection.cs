/*
 * Holds the attached loggers in an ArrayList behind an ArrayList.Synchronized wrapper, whose
 * members each lock the inner list's SyncRoot. AddLogNode takes that same lock for the whole
 * broadcast and walks the inner list, so no logger is added or removed while a node is being sent.
 * It hands the node only to loggers that are both opened and enabled.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging
{
    public class LoggerCollection
    {
        private System.Collections.ArrayList unsynchLoggers;
        private System.Collections.ArrayList loggers;

        private System.Collections.ArrayList Loggers { get { return loggers; } set { loggers = value; } }
        public int Count { get { return Loggers.Count; } }

        public LoggerCollection()
        {
            unsynchLoggers = new System.Collections.ArrayList();
            loggers = System.Collections.ArrayList.Synchronized(unsynchLoggers);
        }

        public LoggerBase Get(int index)
        {
            return (LoggerBase)Loggers[index];
        }

        public void AppendLogger(LoggerBase log)
        {
            Loggers.Add(log);
        }

        /// <summary>
        /// Matches by Equals and does nothing when the reference isn't in the list.
        /// </summary>
        public void RemoveLogger(Object logReference)
        {
            Loggers.Remove(logReference);
        }

        public void RemoveAllLoggers()
        {
            Loggers.Clear();
        }

        public void AddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
            lock (Loggers.SyncRoot)
            {
                foreach (LoggerBase log in unsynchLoggers)
                {
                    if (log.Opened && log.Enabled)
                        log.AddLogNode(logNode, cfg);
                }
            }
        }
    }
}
