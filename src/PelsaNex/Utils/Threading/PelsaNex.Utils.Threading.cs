using System;
using System.Runtime.CompilerServices;
namespace PelsaNex.Utils.Threading
{
	/// <summary>
	/// Use with using: Lock acquires the lock with a timeout and Dispose releases it.
	/// </summary>
	public struct AutoLock : IDisposable
	{
		private object iSyncRoot;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static AutoLock Lock(object o, int seconds, string messageIfTimeout)
		{
			return default(AutoLock);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private AutoLock(object o) : this()
		{
		}
	}
}
