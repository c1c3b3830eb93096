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
		/// <summary>
		/// Reports through Asserter.Fail a callee older than the caller requires, and a caller and
		/// callee of different builds (the flags tell whether each is a release build).
		/// </summary>
		public static void Check(string callerRequireVersion, string calleeCurrentVersion, bool callerCurrentBuild, bool calleeCurrentBuild, string callerName, string calleeName, ModuleData modData)
		{
			Asserter.Assert(new System.Version(calleeCurrentVersion) >= new System.Version(callerRequireVersion), modData,
				callerName + " requires " + calleeName + " " + callerRequireVersion + ", found " + calleeCurrentVersion);
			Asserter.Assert(callerCurrentBuild == calleeCurrentBuild, modData,
				callerName + " is a " + (callerCurrentBuild ? "release" : "debug") + " build, " + calleeName + " is not");
		}
	}
}
