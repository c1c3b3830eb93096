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

        [DllImport("kernel32.dll")]
        public static extern unsafe void* HeapAlloc(int hHeap, int flags, int size);

        [DllImport("kernel32.dll")]
        public static extern unsafe bool HeapFree(int hHeap, int flags, void* block);

        [DllImport("kernel32.dll")]
        public static extern unsafe void* HeapReAlloc(int hHeap, int flags, void* block, int size);

        [DllImport("kernel32.dll")]
        public static extern unsafe int HeapSize(int hHeap, int flags, void* block);

        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll")]
        public static extern int ToAscii(int uVirtKey, int uScanCode, byte[] lpKeyState, ushort[] lpChar, int uFlags);

        [DllImport("gdi32.dll")]
        public static extern int SetROP2(IntPtr hdc, int fnDrawMode);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreatePen(Defines.GDI.PenStyles fnPenStyle, int nWidth, int crColor);

        [DllImport("gdi32.dll")]
        public static extern IntPtr GetStockObject(int fnObject);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern bool MoveToEx(IntPtr hdc, int x, int y, IntPtr lpPoint);

        [DllImport("gdi32.dll")]
        public static extern bool LineTo(IntPtr hdc, int nXEnd, int nYEnd);

        [DllImport("gdi32.dll")]
        public static extern bool Rectangle(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);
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

            public const int R2_XORPEN = 7;
            public const int NULL_BRUSH = 5;
        }

        public const int SW_RESTORE = 9;
        public const int HEAP_ZERO_MEMORY = 0x00000008;
        public const int WH_KEYBOARD = 2, WH_MOUSE = 7, WH_KEYBOARD_LL = 13, WH_MOUSE_LL = 14;
        public const int WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104;
        public const int WM_LBUTTONDOWN = 0x0201, WM_MBUTTONDBLCLK = 0x0209, WM_MOUSEWHEEL = 0x020A;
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
