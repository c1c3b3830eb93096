using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace PelsaNex.Utils.Debugging
{
    /// <summary>
    /// Elapsed time of one profiling run, kept both as ticks and as milliseconds.
    /// </summary>
    public struct ProfilerData
    {
        public ProfilerData(long ticks, long ms)
            : this()
        {
        }

        public long Ticks;
        public long Milliseconds;
    }

    static public class Profiler
    {
        /// <summary>
        /// Chooses what EndProfiling does with the measured time besides returning it.
        /// </summary>
        public enum EndProfilingMode
        {
            ReturnTicksOnly,
            MessageBox,
            WriteToLog,
            MessageBoxAndWriteToLog
        };

        /// <summary>
        /// Keyed by profiler name, so runs that reuse a name share one entry. Dictionary is not
        /// thread-safe.
        /// </summary>
        private static Dictionary<String, ProfilerData> iCounters = new Dictionary<string, ProfilerData>();

        private static Stopwatch iStopWatch;

        public static void StartProfiling(string profilerName)
        {
        }

        /// <summary>
        /// Returns a zeroed ProfilerData.
        /// </summary>
        public static ProfilerData EndProfiling(string profilerName, EndProfilingMode endMode)
        {
            return new ProfilerData();
        }
    }
}
