/*
 * Wraps the Win32 process heap for unmanaged memory, and offers helpers to start programs and find
 * running ones by part of their name. HeapMemory reads the heap handle once in its static
 * constructor and passes it to every call. Failed allocations throw OutOfMemoryException and other
 * failures throw InvalidOperationException. Blocks from Alloc or ReAlloc are not collected and
 * stay allocated until Free.
 */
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
	/// Allocation wrappers over the process heap whose handle is stored in processHeap; memory they return
	/// is not managed by the garbage collector.
	/// </summary>
	public static class HeapMemory
	{
		private static int processHeap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void* Alloc(int size)
		{
			// HEAP_ZERO_MEMORY makes the new block zero-filled.
			void* result = Functions.HeapAlloc(processHeap, Defines.HEAP_ZERO_MEMORY, size);
			if (result == null)
				throw new System.OutOfMemoryException();
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void Copy(void* src, void* dst, int count)
		{
			// The destination size is given as count, so the caller must make sure dst holds count
			// bytes.
			System.Buffer.MemoryCopy(src, dst, count, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void Free(void* block)
		{
			if (!Functions.HeapFree(processHeap, 0, block))
				throw new System.InvalidOperationException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void* ReAlloc(void* block, int size)
		{
			// Bytes added by growing are zeroed; when this throws, the old block is still
			// allocated and still the caller's to free.
			void* result = Functions.HeapReAlloc(processHeap, Defines.HEAP_ZERO_MEMORY, block, size);
			if (result == null)
				throw new System.OutOfMemoryException();
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe int SizeOf(void* block)
		{
			int result = Functions.HeapSize(processHeap, 0, block);
			// HeapSize reports failure as all bits set, which reads as -1 here.
			if (result == -1)
				throw new System.InvalidOperationException();
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static HeapMemory()
		{
			processHeap = Functions.GetProcessHeap();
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
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(applicationPath, applicationParameters);
			info.WorkingDirectory = applicationWorkingDirectory;
			// Disposing releases only this handle to the process; without waitForExit the program
			// keeps running on its own.
			using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
			{
				if (waitForExit)
					process.WaitForExit();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsProcessRunning(string processPartialName)
		{
			return FindProcess(processPartialName, false) != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ActivateProcessByName(string processPartialName)
		{
			System.Diagnostics.Process process = FindProcess(processPartialName, true);
			// With no matching process that has a main window, nothing happens.
			if (process != null)
				PelsaNex.Os.Windows.SetWindowToForeground(process.MainWindowHandle);
		}

		/// <summary>
		/// First process whose name contains the text, optionally only one with a main window.
		/// </summary>
		private static System.Diagnostics.Process FindProcess(string processPartialName, bool withWindow)
		{
			foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
			{
				try
				{
					// Contains is an ordinal, case-sensitive match, so "app" matches "myapp" but
					// not "MyApp"; the first match in GetProcesses order wins.
					if (process.ProcessName.Contains(processPartialName) && (!withWindow || process.MainWindowHandle != System.IntPtr.Zero))
						return process;
				}
				catch (System.InvalidOperationException)
				{
					// The process has exited since the list was taken: it is not the one looked for.
				}
			}
			return null;
		}
	}
}
