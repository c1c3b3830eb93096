/*
 * Turns assertion failures into log nodes and routes them, using one configuration, one in-memory
 * queue and one logger collection shared by the whole process and built in the static constructor.
 * Assert calls Fail only when the condition is false. Fail builds a node with the message, the
 * module and the caller's stack, then either queues it in memory or sends it straight to the
 * attached loggers, as the configuration says. Flush passes the queued nodes on to the loggers.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Runtime.ConstrainedExecution;

namespace PelsaNex.Utils.Debugging
{
    public static class Asserter
    {
        private static readonly LoggingCommonMemoryData memoryLog;
        public static LoggingCommonConfiguration Config { get { return config; } }
        private static readonly LoggingCommonConfiguration config;
        private static readonly LoggerCollection loggers;
        static Asserter()
        {
            memoryLog = new LoggingCommonMemoryData();
            config = new LoggingCommonConfiguration();
            loggers = new LoggerCollection();
        }

        public static void AttachLogger(LoggerBase log)
        {
            Loggers.AppendLogger(log);
        }
        /// <summary>
        /// Removal matches by Equals; a reference that isn't attached leaves the collection
        /// unchanged.
        /// </summary>
        public static void DetachLogger(Object logReference)
        {
            Loggers.RemoveLogger(logReference);
        }
        public static void DetachAllLoggers()
        {
            Loggers.RemoveAllLoggers();
        }

        public static void Assert(Boolean condition, ModuleData modData, string message)
        {
            if (!condition)
                Fail(modData, message);
        }

        /// <summary>
        /// Logs the failure with the module and the caller's stack at LogLevel.Error, kept in
        /// memory while memory-mode logging is on.
        /// </summary>
        public static void Fail(ModuleData modData, string message)
        {
            // When the configured level compares below LogLevel.Error, no node is built and
            // nothing is queued or sent.
            if (Config.LoggingLevel < LogLevel.Error)
                return;
            LogMemoryNode node = new LogMemoryNode();
            node.LogText = "Assertion failed: " + message;
            node.SimpleNode = false;
            if (modData != null)
                node.AddLogEntry("Module", modData.ToString());
            // Skipping one frame leaves Fail itself out of the trace; false leaves out file names
            // and line numbers.
            node.AddLogEntry("StackTrace", new System.Diagnostics.StackTrace(1, false).ToString());
            if (Config.MemoryModeLogging)
                MemoryLog.EnqueueNode(node);
            else
                Loggers.AddLogNode(node, Config);
        }

        public static void Flush()
        {
            MemoryLog.SendToLoggers(Loggers, Config);
        }   

        private static LoggingCommonMemoryData MemoryLog
        {
            get { return memoryLog; }
        }
        private static LoggerCollection Loggers
        {
            get { return loggers; }
        }
    }
}
