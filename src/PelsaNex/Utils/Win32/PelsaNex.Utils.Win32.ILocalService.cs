using System.Security;
using System.Runtime.CompilerServices;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.Debugging.DebugHistory;
using PelsaNex.Utils.Threading;
using System.Security.Permissions;
using System.Windows.Forms;
namespace PelsaNex.Utils.Win32
{
	/// <summary>
	/// Allocation wrappers over the process heap whose handle is stored in ph; memory they return
	/// is not managed by the garbage collector.
	/// </summary>
	public static class HeapMemory
	{
		/// <summary>
		/// The process heap handle is kept in an int, which is narrower than a pointer in a 64-bit
		/// process.
		/// </summary>
		private static int ph;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void* Alloc(int size)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void Copy(void* src, void* dst, int count)
		{
		}

		/// <summary>
		/// Blocks given to Free should come from Alloc or ReAlloc on this same heap.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void Free(void* block)
		{
		}

		/// <summary>
		/// The returned pointer can differ from the one passed in, so the old pointer should no
		/// longer be used afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void* ReAlloc(void* block, int size)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe int SizeOf(void* block)
		{
			return default(int);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static HeapMemory()
		{
			ph = Functions.GetProcessHeap();
		}
	}
}
namespace PelsaNex.Utils
{
	public static class Processes
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Start(string applicationPath, string applicationParameters, string applicationWorkingDirectory, bool waitForExit)
		{
		}

		/// <summary>
		/// Matches on part of a process name, so a short name can match more than one process.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsProcessRunning(string processPartialName)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ActivateProcessByName(string processPartialName)
		{
		}
	}
}
