/*
 * Computes Adler-32 checksums of byte ranges, arrays, streams and files. The other overloads all
 * end in the range method, and the stream overload feeds each 8192-byte read back in with the
 * previous result, which equals one pass over all the bytes.
 */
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
		private const int Base = 65521;

		private const int NMax = 5552;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeChecksum(int initial, byte[] data, int start, int length)
		{
			// A new checksum starts from initial = 1; passing an earlier result continues it.
			uint s1 = (uint)initial & 0xFFFF, s2 = (uint)initial >> 16;
			while (length > 0)
			{
				// Reducing only once per chunk of at most NMax bytes keeps s2 from overflowing 32
				// bits before the modulo.
				int n = length < NMax ? length : NMax;
				length -= n;
				while (n-- > 0)
				{
					s1 += data[start++];
					s2 += s1;
				}
				s1 %= Base;
				s2 %= Base;
			}
			// For bytes {1,2} from initial 1, s1 goes 2 then 4 and s2 goes 2 then 6, giving
			// 0x00060004.
			return (int)((s2 << 16) | s1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeChecksum(int initial, byte[] data)
		{
			return ComputeChecksum(initial, data, 0, data.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeChecksum(Stream stream)
		{
			byte[] buffer = new byte[8192];
			int checksum = 1, read;
			while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
				checksum = ComputeChecksum(checksum, buffer, 0, read);
			return checksum;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeChecksum(string path)
		{
			using (FileStream stream = File.OpenRead(path))
				return ComputeChecksum(stream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Adler32()
		{
		}
	}
}
