using System;
using System.Runtime.CompilerServices;
using System.Threading;
namespace PelsaNex.Utils.Threading
{
	/// <summary>
	/// Use with using: Lock acquires the lock with a timeout and Dispose releases it.
	/// </summary>
	public class AutoLock : IDisposable
	{
		/// <summary>
		/// Called when the lock is left.
		/// </summary>
		public delegate void DoAtExit();

		private object iSyncRoot;
		private DoAtExit iDoAtExit;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (iDoAtExit != null)
				iDoAtExit();
			else if (iSyncRoot != null)
				Monitor.Exit(iSyncRoot);
			iDoAtExit = null;
			iSyncRoot = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static AutoLock Lock(object o, int seconds, string messageIfTimeout)
		{
			if (!Monitor.TryEnter(o, TimeSpan.FromSeconds(seconds)))
				throw new LockTimeoutException(messageIfTimeout);
			return new AutoLock(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private AutoLock(object o)
		{
			iSyncRoot = o;
		}

		/// <summary>
		/// Takes the lock of lockable, which Dispose gives back.
		/// </summary>
		public AutoLock(ILockable lockable, int seconds, string context)
		{
			lockable.Lock(seconds, context);
			iDoAtExit = lockable.Unlock;
		}

		/// <summary>
		/// For a lock the caller has already taken: Dispose calls doAtExit.
		/// </summary>
		public AutoLock(DoAtExit doAtExit)
		{
			iDoAtExit = doAtExit;
		}
	}
}
