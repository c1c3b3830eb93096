using System.Windows.Forms;
using System.Runtime.CompilerServices;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.Debugging.DebugHistory;
using PelsaNex.Utils.Threading;
using PelsaNex.Utils.Win32;
using PelsaNex.Utils;
using PelsaNex.Utils.INI;
namespace PelsaNex.Utils
{
	/// <summary>
	/// Compares the version a caller needs with the callee's current version, and takes build flags
	/// and names for both sides.
	/// </summary>
	public static class DependencyChecker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Check(string callerRequireVersion, string calleeCurrentVersion, bool callerCurrentBuild, bool calleCurrentBuild, string callerName, string calleeName, ModuleData modData)
		{
		}
	}
}
