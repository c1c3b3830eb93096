/*
 * Times named intervals against one Stopwatch that all names share, started by the first
 * StartProfiling. StartProfiling records the elapsed time under the name and replaces any earlier
 * start of that name. EndProfiling subtracts that start from the current elapsed time and drops
 * the name. It can then show the result in a message box, write it to the log, or both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace PelsaNex.Utils.Debugging
{
    /// <summary>
    /// Holds a moment since the stopwatch started when stored by StartProfiling, and a duration
    /// when returned by EndProfiling.
    /// </summary>
    public struct ProfilerData
    {
        public ProfilerData(long ticks, long ms)
            : this()
        {
            Ticks = ticks;
            Milliseconds = ms;
        }

        public long Ticks;
        public long Milliseconds;
    }

    static public class Profiler
    {
        public enum EndProfilingMode
        {
            ReturnTicksOnly,
            MessageBox,
            WriteToLog,
            MessageBoxAndWriteToLog
        };

        private static Dictionary<String, ProfilerData> iCounters = new Dictionary<string, ProfilerData>();

        private static Stopwatch iStopWatch;

        /// <summary>
        /// Keeps the start time under the name; Ticks are TimeSpan ticks (100 ns).
        /// </summary>
        public static void StartProfiling(string profilerName)
        {
            if (iStopWatch == null)
                iStopWatch = Stopwatch.StartNew();
            TimeSpan now = iStopWatch.Elapsed;
            iCounters[profilerName] = new ProfilerData(now.Ticks, (long)now.TotalMilliseconds);
        }

        /// <summary>
        /// Returns the time since StartProfiling of the same name and forgets that start. A name
        /// that was never started throws KeyNotFoundException.
        /// </summary>
        public static ProfilerData EndProfiling(string profilerName, EndProfilingMode endMode)
        {
            ProfilerData start = iCounters[profilerName];
            long ticks = iStopWatch.Elapsed.Ticks - start.Ticks;
            iCounters.Remove(profilerName);
            // Milliseconds are whole: 25,000,000 ticks divided by 10,000 ticks per millisecond
            // give 2500, and the text reads "<name>: 2500 ms (25000000 ticks)".
            ProfilerData data = new ProfilerData(ticks, ticks / TimeSpan.TicksPerMillisecond);
            string text = profilerName + ": " + data.Milliseconds + " ms (" + data.Ticks + " ticks)";
            // ReturnTicksOnly matches neither test and only returns the data; the message box is
            // modal, so with both modes the log line is written after it closes.
            if (endMode == EndProfilingMode.MessageBox || endMode == EndProfilingMode.MessageBoxAndWriteToLog)
                System.Windows.Forms.MessageBox.Show(text, profilerName);
            if (endMode == EndProfilingMode.WriteToLog || endMode == EndProfilingMode.MessageBoxAndWriteToLog)
                Logger.AddString(text);
            return data;
        }
    }
}
