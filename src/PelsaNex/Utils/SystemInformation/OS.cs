/*
 * Tells whether the process runs on an NT-family Windows whose reported version is exactly 5.0 or
 * exactly 6.0. It compares Environment.OSVersion's platform, major and minor numbers; build and
 * service pack are not checked.
 */
using System;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.SystemInformation
{
    public static class OS
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsWindows2000()
        {
            return IsWindowsVersion(5, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsVista()
        {
            return IsWindowsVersion(6, 0);
        }

        private static Boolean IsWindowsVersion(int major, int minor)
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major == major && os.Version.Minor == minor;
        }
    }
}
