using System;
using System.Runtime.InteropServices;

namespace PelsaNex.Utils.Win32
{
    /// <summary>
    /// Win32 functions the library calls.
    /// </summary>
    public static class Functions
    {
        public delegate int HookProc(int nCode, int wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        public static extern int GetProcessHeap();

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);
    }

    /// <summary>
    /// Win32 constants.
    /// </summary>
    public static class Defines
    {
        public static class GDI
        {
            /// <summary>
            /// GDI pen styles (PS_*).
            /// </summary>
            public enum PenStyles
            {
                PS_SOLID = 0,
                PS_DASH = 1,
                PS_DOT = 2,
                PS_DASHDOT = 3,
                PS_DASHDOTDOT = 4,
                PS_NULL = 5,
                PS_INSIDEFRAME = 6
            }
        }

        public const int SW_RESTORE = 9;
    }
}

namespace PelsaNex.Os
{
    using PelsaNex.Utils.Win32;

    /// <summary>
    /// Windows of other processes.
    /// </summary>
    public static class Windows
    {
        /// <summary>
        /// Restores the window if it is minimised and brings it to the front.
        /// </summary>
        public static void SetWindowToForeground(IntPtr hWnd)
        {
            if (Functions.IsIconic(hWnd))
                Functions.ShowWindow(hWnd, Defines.SW_RESTORE);
            Functions.SetForegroundWindow(hWnd);
        }
    }
}
