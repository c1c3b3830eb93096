/*
 * Reads and writes string values of one INI file through the Win32 private-profile calls; each
 * call goes to the file, and nothing is cached.
 */
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PelsaNex.Utils.INI
{
	public class IniFile
	{
		private string fPath;

		[DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

		[DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
		private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

		public string Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.fPath;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IniFile(string INIPath)
		{
			this.fPath = INIPath;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IniWriteValue(string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, this.fPath);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string IniReadValue(string Section, string Key)
		{
			return IniReadValue(Section, Key, "");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string IniReadValue(string sSection, string sKey, string sDef)
		{
			// The buffer holds 255 characters including the terminator, so a value over 254
			// characters comes back cut. A missing section or key yields sDef, and IniReadValue
			// without sDef yields an empty string.
			StringBuilder value = new StringBuilder(255);
			GetPrivateProfileString(sSection, sKey, sDef, value, value.Capacity, this.fPath);
			return value.ToString();
		}
	}
}
