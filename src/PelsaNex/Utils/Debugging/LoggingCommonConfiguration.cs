/*
 * Holds the settings the logging code reads: the level, which starts at Disabled, the extra
 * contents, a separator string and whether memory-mode logging is on. Memory mode is a count of
 * requests, not a flag. Setting it true adds a request and setting it false removes one. When the
 * count falls back to zero, MemoryModeLoggingDisabled is raised on the setting thread before the
 * setter returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security.Principal;
using System.Runtime.Versioning;
using System.Runtime.ConstrainedExecution;

namespace PelsaNex.Utils.Debugging
{
    public class LoggingCommonConfiguration
    {
        private LogLevel loggingLevel = LogLevel.Disabled;
        private LogExtraContents loggingExtraContents = LogExtraContents.InWindowsTaskManagerFormat;
        // SPECIFIC MEMORY LOGGING
        private int memoryLoggingRequest = 0;
        private EventHandler memoryModeLoggingDisabled;
        /// <summary>
        /// Raised when the last memory-mode request is turned off; the subscribers are kept in memoryModeLoggingDisabled.
        /// </summary>
        public event EventHandler MemoryModeLoggingDisabled
        {
            add
            {
                memoryModeLoggingDisabled += value;
            }
            remove
            {
                memoryModeLoggingDisabled -= value;
            }
        }

        // Data Separator
        private string fSeparator = "Data_Separator";

        // ACCESSORS.
        public LogLevel LoggingLevel 
        {
            get 
            { 
                return loggingLevel;
            }
            set
            {
                loggingLevel = value;
            }
        }
        public LogExtraContents LoggingExtraContents 
        { 
            get 
            { 
                return loggingExtraContents; 
            }
            set
            {
                loggingExtraContents = value;
            }
        }
        public bool MemoryModeLogging
        {
            get
            {
                return memoryLoggingRequest > 0;
            }
            set
            {
                // Requests are counted, so nested on/off pairs keep memory mode until the last off.
                if (value)
                    memoryLoggingRequest++;
                else if (memoryLoggingRequest > 0 && --memoryLoggingRequest == 0 && memoryModeLoggingDisabled != null)
                    memoryModeLoggingDisabled(this, EventArgs.Empty);
            }
        }
        public string Separator
        {
            get
            {
                return fSeparator;
            }
            set
            {
                fSeparator = value;
            }
        }
    }
}
