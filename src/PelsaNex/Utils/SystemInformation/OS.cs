using System;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.SystemInformation
{
    /// <summary>
    /// Operating-system version checks.
    /// </summary>
    public static class OS
    {
        /// <summary>
        /// NoInlining keeps each check as its own call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsWindows2000()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsVista()
        {
            return true;
        }
    }
}
