/*
 * Keeps a bounded debug history per thread, for dumping to the log. A thread first starts named
 * tracks. Each added entry is appended to the thread's history list and queued in one track, and
 * when that track passes its capacity its oldest entry leaves both. StartTrack, AddTrackEntry and
 * DumpToLogger take one shared monitor with a 10-second timeout before touching the per-thread
 * dictionaries, and throw LockTimeoutException when it is not got in time. AddTrackEntry on a
 * thread with no started track throws TrackNotStartedException.
 */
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
	/// A named queue holding at most fTrackCapacity entries; the one-argument constructor uses
	/// 0x40, that is 64.
	/// </summary>
	public class DebugTrack
	{
		private Queue<DebugTrackEntry> iTrackEntries;

		private string fName;

		private int fTrackCapacity;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DebugTrack(string name) : this(name, 0x40)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DebugTrack(string name, int trackCapacity)
		{
			fName = name;
			fTrackCapacity = trackCapacity;
			iTrackEntries = new Queue<DebugTrackEntry>();
		}

		/// <summary>
		/// Returns the oldest entry when the capacity is passed and it leaves the track, else null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DebugTrackEntry EnqueueTrackEntry(DebugTrackEntry newTrackEntry)
		{
			newTrackEntry.ParentTrack = this;
			iTrackEntries.Enqueue(newTrackEntry);
			// Only one entry leaves per call, so after TrackCapacity is lowered the queue shrinks
			// by one per add. With capacity 2, the third add returns the first entry.
			return iTrackEntries.Count > fTrackCapacity ? iTrackEntries.Dequeue() : default(DebugTrackEntry);
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return fName;
			}
		}

		public int TrackCapacity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return fTrackCapacity;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				fTrackCapacity = value;
			}
		}
	}
}
namespace PelsaNex.Utils.Debugging.DebugHistory
{
	public static class DebugHistory
	{
		/// <summary>
		/// Per thread, the entries of all its tracks in the order they were added; DumpToLogger
		/// prints from this.
		/// </summary>
		private static Dictionary<Thread, ThreadDebugHistoryList> iThreadDebugHistoryList;

		private static Dictionary<Thread, DebugTrackList> iThreadTrackList;

		private static object iSyncRoot;

		private static DebugHistoryConfig fConfig;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartTrack(string trackName)
		{
			StartTrack(trackName, 0x40);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartTrack(string trackName, int trackCapacity)
		{
			using (AutoLock(10, "DebugHistory.StartTrack"))
			{
				DebugTrackList tracks;
				// Both dictionaries get the thread here together and nowhere else, so a thread
				// with a track list always has a history list, which later code indexes unchecked.
				if (!iThreadTrackList.TryGetValue(Thread.CurrentThread, out tracks))
				{
					tracks = new DebugTrackList();
					iThreadTrackList.Add(Thread.CurrentThread, tracks);
					iThreadDebugHistoryList.Add(Thread.CurrentThread, new ThreadDebugHistoryList());
				}
				// Restarting a name drops the old track and appends the new one as the thread's
				// latest; the old track's entries stay in the history list.
				tracks.RemoveAll(t => t.Name == trackName);
				tracks.Add(new DebugTrack(trackName, trackCapacity));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static DebugTrack LocateTrackForCurrentThread(string trackName)
		{
			DebugTrackList tracks;
			if (!iThreadTrackList.TryGetValue(Thread.CurrentThread, out tracks))
				return null;
			// StartTrack keeps names unique per thread, so Find has at most one match; null means
			// no such track.
			return tracks.Find(t => t.Name == trackName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void RemoveDebugTrackEntryFromCurrentThread(DebugTrackEntry trackEntry)
		{
			iThreadDebugHistoryList[Thread.CurrentThread].Remove(trackEntry);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Lock()
		{
			Monitor.Enter(iSyncRoot);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Lock(int seconds, string context)
		{
			if (!Monitor.TryEnter(iSyncRoot, TimeSpan.FromSeconds(seconds)))
				throw new LockTimeoutException(context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Unlock()
		{
			Monitor.Exit(iSyncRoot);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static AutoLock AutoLock(int seconds, string context)
		{
			Lock(seconds, context);
			// The lock is already held; the returned AutoLock only releases it when disposed.
			return new AutoLock(Unlock);
		}

		public static DebugHistoryConfig Config
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return fConfig;
			}
		}

		/// <summary>
		/// Adds the entry to the named track of this thread. A name that is no track's is the
		/// entry's title, and the entry goes to the thread's latest track.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTrackEntry(string trackName, DebugTrackEntry trackEntry, DebugHistoryLogLevel requiredLevel)
		{
			// Disabled is 0, Normal 1 and Detailed 2. With Config level Normal, a Detailed entry
			// (2 > 1) is skipped, and one marked Disabled never gets in.
			if (requiredLevel == DebugHistoryLogLevel.Disabled || requiredLevel > Config.LogLevel)
				return;
			using (AutoLock(10, "DebugHistory.AddTrackEntry"))
			{
				DebugTrack track = LocateTrackForCurrentThread(trackName);
				DebugTrackList tracks;
				if (track == null && iThreadTrackList.TryGetValue(Thread.CurrentThread, out tracks) && tracks.Count > 0)
				{
					track = tracks[tracks.Count - 1];
					trackEntry.AddText(trackName);
				}
				// Still null only if the thread has started no track, since StartTrack leaves at
				// least one in any list it makes.
				if (track == null)
					throw new TrackNotStartedException(trackName);
				iThreadDebugHistoryList[Thread.CurrentThread].AddLast(trackEntry);
				// An entry pushed out of its track by the capacity is taken out of the thread's
				// history too.
				DebugTrackEntry removed = track.EnqueueTrackEntry(trackEntry);
				if (removed != null)
					RemoveDebugTrackEntryFromCurrentThread(removed);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTrackEntry(string trackName, string debugTrackText, DebugHistoryLogLevel requiredLevel)
		{
			DebugTrackEntry trackEntry = new DebugTrackEntry();
			AddTrackEntry(trackName, trackEntry, requiredLevel);
			// The text is added after the entry is stored and outside the lock; a filtered-out
			// entry is still built and filled but kept nowhere.
			trackEntry.AddText(debugTrackText);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTrackEntry(string trackName, DebugTrackEntry trackEntry)
		{
			AddTrackEntry(trackName, trackEntry, DebugHistoryLogLevel.Normal);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTrackEntry(string trackName, string debugTrackText)
		{
			AddTrackEntry(trackName, debugTrackText, DebugHistoryLogLevel.Normal);
		}

		/// <summary>
		/// Writes every thread's history, oldest entry first, to the logger.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DumpToLogger()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder("Debug history");
			using (AutoLock(10, "DebugHistory.DumpToLogger"))
			{
				foreach (KeyValuePair<Thread, ThreadDebugHistoryList> pair in iThreadDebugHistoryList)
				{
					sb.Append(Environment.NewLine).Append("Thread '").Append(pair.Key.Name).Append("' (").Append(pair.Key.ManagedThreadId).Append(')');
					foreach (DebugTrackEntry entry in pair.Value)
						sb.Append(Environment.NewLine).Append(entry.ParentTrack.Name).Append(':').Append(Environment.NewLine).Append(entry.ToString(1));
				}
			}
			// Logger is called after the lock is released, so other threads can add entries while
			// the text is logged.
			Logger.AddString(sb.ToString(), LogLevel.Error);
		}

		/// <summary>
		/// Detail of the debug history: an entry is kept when its level is not above the configured one.
		/// </summary>
		public enum DebugHistoryLogLevel
		{
			Disabled,
			Normal,
			Detailed
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DebugHistory()
		{
			iSyncRoot = new object();
			fConfig = new DebugHistoryConfig();
			iThreadDebugHistoryList = new Dictionary<Thread, ThreadDebugHistoryList>();
			iThreadTrackList = new Dictionary<Thread, DebugTrackList>();
		}
	}
/// <summary>
/// Its message is the name of the track that was asked for.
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

namespace PelsaNex.Utils.Debugging.DebugHistory
{
	/// <summary>
	/// Settings of the debug history.
	/// </summary>
	public class DebugHistoryConfig
	{
		/// <summary>
		/// With the default Normal, entries that require Detailed are dropped.
		/// </summary>
		public DebugHistory.DebugHistoryLogLevel LogLevel { get; set; } = DebugHistory.DebugHistoryLogLevel.Normal;
	}

	/// <summary>
	/// The tracks one thread has started, the latest last.
	/// </summary>
	internal class DebugTrackList : List<DebugTrack>
	{
	}
}
