using System;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Runtime.ConstrainedExecution;

namespace PelsaNex.Utils.Debugging
{
    /// <summary>
    /// Process-wide static entry point for assertions, failures, flushing and attaching loggers.
    /// </summary>
    public static class Asserter
    {
        private static readonly LoggingCommonMemoryData memoryLog;
        public static LoggingCommonConfiguration Config { get { return null; } }
        private static readonly LoggingCommonConfiguration config;
        private static readonly LoggerCollection loggers;
        /// <summary>
        /// Runs once, before any member is first used, so the readonly fields are set before any
        /// call can reach them.
        /// </summary>
        static Asserter()
        {
            memoryLog = new LoggingCommonMemoryData();
            config = new LoggingCommonConfiguration();
            loggers = new LoggerCollection();
        }

        public static void AttachLogger(LoggerBase log)
        {
        }
        public static void DetachLogger(Object logReference)
        {
        }
        public static void DetachAllLoggers()
        {
        }

        public static void Assert(Boolean condition, ModuleData modData, string message)
        {
        }

        public static void Fail(ModuleData modData, string message)
        {
        }

        public static void Flush()
        {
        }   

        private static LoggingCommonMemoryData MemoryLog
        {
            get { return null; }
        }
        private static LoggerCollection Loggers
        {
            get { return null; }
        }
    }
}
