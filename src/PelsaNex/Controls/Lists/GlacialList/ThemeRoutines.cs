/*
 * Static P/Invoke declarations for the Windows visual-styles library uxtheme.dll. They let drawing
 * code check whether a theme is active, open and close theme handles, and draw themed backgrounds,
 * edges, icons and text into a device context.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PelsaNex.Controls.Lists.GlacialList
{
    internal sealed class ThemeRoutines
    {
		#region DLL Methods

		/// <summary>
		/// Returns nonzero when visual styles are on, so callers compare the int rather than
		/// getting a bool.
		/// </summary>
		[DllImport("uxtheme.dll")]
        public static extern int IsThemeActive();

        /// <summary>
        /// The returned handle must be released with CloseThemeData, and IntPtr.Zero means there is
        /// no theme data for that class list.
        /// </summary>
        [DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
        public static extern IntPtr OpenThemeData(IntPtr hWnd, [MarshalAs(UnmanagedType.LPTStr)] string classList);

        [DllImport ("uxtheme.dll")]
        public static extern void CloseThemeData(IntPtr hTheme);

        [DllImport ("uxtheme.dll")]
        public static extern void DrawThemeBackground(IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT rect, ref RECT clipRect);

        [DllImport ("uxtheme.dll")]
        public static extern void DrawThemeEdge(IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT destRect, uint edge, uint flags, ref RECT contentRect);

        [DllImport ("uxtheme.dll")]
        public static extern void DrawThemeIcon(IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT rect, IntPtr hIml, int imageIndex);

        /// <summary>
        /// A charCount of -1 tells uxtheme that the string is null-terminated.
        /// </summary>
        [DllImport ("uxtheme.dll", CharSet=CharSet.Unicode)]
        public static extern void DrawThemeText(IntPtr hTheme, IntPtr hDC, int partId, int stateId, [MarshalAs(UnmanagedType.LPTStr)] string text, int charCount, uint textFlags, uint textFlags2, ref RECT rect);

        [DllImport ("uxtheme.dll")]
        public static extern void DrawThemeParentBackground(IntPtr hWnd, IntPtr hDC, ref RECT rect);

		[DllImport ("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern void SetWindowTheme(IntPtr hWnd, string subAppName, string subIdList);

		#endregion
    }
}
