using System;
using PelsaNex.Utils;
using PelsaNex.Utils.Debugging;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using PelsaNex.Utils.Debugging.DebugHistory;
using PelsaNex.Utils.Threading;
using PelsaNex.Utils.Win32;
using System.Windows.Forms;
namespace PelsaNex.Utils.Debugging.DebugHistory
{
	/// <summary>
	/// Named per-thread track that holds entries in a queue, with a capacity setting kept
	/// alongside.
	/// </summary>
	public class DebugTrack
	{
		private Queue<DebugTrackEntry> iTrackEntries;

		private string fName;

		private int fTrackCapacity;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DebugTrack(string name)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DebugTrack(string name, int trackCapacity)
		{
		}

		/// <summary>
		/// Returns a DebugTrackEntry; the body returns the default value, which is null for a class
		/// type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DebugTrackEntry EnqueueTrackEntry(DebugTrackEntry newTrackEntry)
		{
			return default(DebugTrackEntry);
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		public int TrackCapacity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
namespace PelsaNex.Utils.Debugging.DebugHistory
{
	/// <summary>
	/// Per-thread debug history; both dictionaries are keyed by Thread, so each thread sees only
	/// its own tracks and lists.
	/// </summary>
	public static class DebugHistory
	{
		private static Dictionary<Thread, ThreadDebugHistoryList> iThreadDebugHistoryList;

		private static Dictionary<Thread, DebugTrackList> iThreadTrackList;

		/// <summary>
		/// Shared lock object for both dictionaries; it is created in the static constructor, so it
		/// exists before any member runs.
		/// </summary>
		private static object iSyncRoot;

		private static DebugHistoryConfig fConfig;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartTrack(string trackName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartTrack(string trackName, int trackCapacity)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static DebugTrack LocateTrackForCurrentThread(string trackName)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void RemoveDebugTrackEntryFromCurrentThread(DebugTrackEntry trackEntry)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Lock()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Lock(int seconds, string context)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Unlock()
		{
		}

		/// <summary>
		/// Returns an AutoLock struct meant for a using block, so the unlock happens in Dispose
		/// even when an exception is thrown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static AutoLock AutoLock(int seconds, string context)
		{
			return default(AutoLock);
		}

		public static DebugHistoryConfig Config
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTrackEntry(string trackName, DebugTrackEntry trackEntry, DebugHistoryLogLevel requiredLevel)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTrackEntry(string trackName, string debugTrackText, DebugHistoryLogLevel requiredLevel)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTrackEntry(string trackName, DebugTrackEntry trackEntry)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTrackEntry(string trackName, string debugTrackText)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DumpToLogger()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DebugHistory()
		{
			// The lock object and config are created once per AppDomain here, before the first
			// static member is used.
			iSyncRoot = new object();
			fConfig = new DebugHistoryConfig();
		}
	}
/// <summary>
/// Exception type for adding entries to a track name that the current thread has not started.
/// </summary>
public class TrackNotStartedException : BelrorelException
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TrackNotStartedException()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TrackNotStartedException(string message) : base(message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TrackNotStartedException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
