using System.Runtime.CompilerServices;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.Debugging.DebugHistory;
using PelsaNex.Utils.Threading;
using PelsaNex.Utils.Win32;
using System.IO;
using System.Windows.Forms;
namespace PelsaNex.Utils.Checksum
{
	public class Adler32
	{
		/// <summary>
		/// Largest prime below 65536; both running sums are kept modulo this value.
		/// </summary>
		private const int Base = 65521;

		/// <summary>
		/// Upper bound on bytes that can be summed before a modulo is needed without overflowing a
		/// 32-bit accumulator.
		/// </summary>
		private const int NMax = 5552;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeChecksum(int initial, byte[] data, int start, int length)
		{
			// Every overload returns zero whatever the input, so no caller can yet rely on a real
			// checksum.
			return default(int);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeChecksum(int initial, byte[] data)
		{
			return default(int);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeChecksum(Stream stream)
		{
			return default(int);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeChecksum(string path)
		{
			return default(int);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Adler32()
		{
		}
	}
}
