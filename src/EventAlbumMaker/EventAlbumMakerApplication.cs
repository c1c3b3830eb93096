/*
 * Holds the application's version constants, a shared action collection and one static monitor
 * used as a process-wide lock. Lock writes the caller's context to the trace, waits on iSyncRoot,
 * then traces again with the milliseconds spent waiting. Unlock releases the monitor. AutoLock
 * takes the lock and returns an object that calls Unlock at its exit. The two ignore-block helpers
 * bracket a region for the Lng parser, and only when MakerDirectories.ProductionMode is set.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace EventAlbumMaker
{
    using System.Diagnostics;

    using global::EventAlbumMaker.Properties;

    using PelsaNex.Lng;
    using PelsaNex.Utils;
    using PelsaNex.Utils.Actions;
    using PelsaNex.Utils.Threading;

    public class EventAlbumMakerApplication
    {
        public const string Version = "2.0.4.17";
        public const string Date = "2011.03.21";
        public const string Time = "15:00";

        /// <summary>
        /// Normal or Demo, others (empty means hardware is in use) go.
        /// </summary>
        public const string ReleaseString = "";

        /// <summary>
        /// Shared by every Lock, Unlock and AutoLock call, so all of them contend for this one
        /// monitor.
        /// </summary>
        static private object iSyncRoot = new object();
        static private readonly ActionCollection fActions = new ActionCollection();

        /// <summary>
        /// In production mode, begins a block the language parser ignores (Lng.BeginIgnoreBlock).
        /// </summary>
        private void IgnoreBlockStart()
        {
            if (MakerDirectories.ProductionMode)
            {
                Lng.BeginIgnoreBlock();
            }
        }

        static private void Lock()
        {
            // Uses the current stack trace as the context, so the trace lines show which call path
            // waited.
            Lock(0, Environment.StackTrace);
        }

        static private void Lock(int seconds, string context)
        {
            PerformanceTimer performanceTimer = new PerformanceTimer();

            Trace.WriteLine(context, "beginLockObject");
            Monitor.Enter(iSyncRoot);
            // TotalMilliseconds here is the time spent blocked in Monitor.Enter, because the timer
            // was created just before the wait.
            Trace.WriteLine(context, "endLockObject " + performanceTimer.TotalMilliseconds);
            performanceTimer.Restart();
        }

        /// <summary>
        /// Monitor.Exit throws SynchronizationLockException when the calling thread does not hold
        /// iSyncRoot, so each Unlock must follow a Lock on the same thread.
        /// </summary>
        static private void Unlock()
        {
            Monitor.Exit(iSyncRoot);
        }

        static private AutoLock AutoLock(int seconds, string context)
        {
            // The lock is already held when the AutoLock is returned, and it stays held until the
            // AutoLock runs Unlock at exit.
            Lock(seconds, context);
            return new AutoLock(new AutoLock.DoAtExit(Unlock));
        }

        static public ActionCollection Actions
        {
            get
            {
                return EventAlbumMakerApplication.fActions;
            }
        }

        static public string VersionNoRevision
        {
            get
            {
                return Version.Substring(0, Version.LastIndexOf('.',
                                                                Version.LastIndexOf(
                                                                    ".", Version.Length - 1,
                                                                    System.StringComparison.OrdinalIgnoreCase)));
            }
        }

        /// <summary>
        /// In production mode, ends the ignored block (Lng.EndIgnoreBlock).
        /// </summary>
        private void IgnoreBlockEnd()
        {
	        if (MakerDirectories.ProductionMode)
	        {
		        Lng.EndIgnoreBlock();
	        }
        }
    }
}
