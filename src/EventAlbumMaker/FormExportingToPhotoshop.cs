/*
 * Keeps a status form open until a visible window whose title contains a given file name has been
 * seen, then closes it. A one-second WinForms timer drives the check: each tick clears iFound and
 * calls EnumThreadWindows with thread id 0. Its callback tests each window's title and visibility,
 * then walks that window's children with a second callback that does the same test. The callbacks
 * are static, so the name and found flag they use are static fields shared by every instance,
 * while iAllowClose and iTimeout belong to the form.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using EventAlbumMaker;

namespace EventAlbumMaker
{
    public class FormExportingToPhotoshop : FormStatus
    {

        /// <summary>The name to find in the title of a window.</summary>  

        private static String iFileNameToCheck;
        private Int32 iPhase = 0;
        private Int32 iTimeout = 0;
        private static Boolean iFound = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timerPhotoshopChecker;

        public FormExportingToPhotoshop(String nameToCheck)
        {
            // The name is static, so creating a second instance replaces the name the first one is
            // checking for.
            iFileNameToCheck = nameToCheck;
            InitializeComponent();
        }

        Boolean iAllowClose = false;
        private void timerPhotoshopChecker_Tick(object sender, EventArgs e)
        {
            // Cleared on each tick so that iFound reports only this walk; iAllowClose keeps a
            // match once seen, even if later walks find nothing.
            FormExportingToPhotoshop.iFound = false;
            // in the photoshop separate window
            EnumThreadWindows(0, new EnumDelegate(FormExportingToPhotoshop.EnumThreadWindowsFunction), 0);

            if (FormExportingToPhotoshop.iFound)
                iAllowClose = true;
            // The form closes on the first tick from iTimeout 9 on at which a match has been
            // found. Ticks come 1000 ms apart, so that is the tenth second at the earliest.
            if (iTimeout >= 9 && iAllowClose)
            {
                this.Close();
                this.Dispose();
            }
            ++iTimeout;

        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!iAllowClose)
            {
                e.Cancel = false;
            }
            // The timer is disposed on every closing attempt, so no further ticks arrive after
            // this point.
            timerPhotoshopChecker.Dispose();

            base.OnClosing(e);
        }

        private static bool EnumThreadWindowsFunction(IntPtr hwnd, int lParam)
        {
            // Titles and class names are read into 256-character buffers, so longer titles are cut
            // off and a name lying past that point is not found.
            StringBuilder className = new StringBuilder(256);
            StringBuilder title = new StringBuilder(256);
            int visible;
            // Pending messages of the UI thread are processed at every window visited, so the form
            // stays responsive during a long walk.
            Application.DoEvents();
            visible = IsWindowVisible((uint)hwnd);
            GetClassName((uint)hwnd, className, className.Capacity);
            GetWindowText((uint)hwnd, title, title.Capacity);
            AppLogger.Logger.WriteToLog(hwnd + " visible = " + visible + " class = " + className.ToString() + " title = " + title.ToString());
            // Top-level titles must contain the name followed by " @": for nameToCheck "a.psd",
            // the title "a.psd @ 50%" matches but "a.psd" alone does not. Hidden windows never
            // count.
            if (title.ToString().Contains(FormExportingToPhotoshop.iFileNameToCheck + " @") && visible != 0)
                FormExportingToPhotoshop.iFound = true;

            // in the photoshop separate window
            EnumChildWindows((uint)hwnd, new EnumDelegate(FormExportingToPhotoshop.EnumChildWindowsFunction), 0);

            // Returning true lets the enumeration go on after a match, so every window is still
            // visited and logged.
            return true;
        }

        private static bool EnumChildWindowsFunction(IntPtr hwnd, int lParam)
        {
            StringBuilder className = new StringBuilder(256);
            StringBuilder title = new StringBuilder(256);
            int visible;
            Application.DoEvents();
            visible = IsWindowVisible((uint)hwnd);
            GetClassName((uint)hwnd, className, className.Capacity);
            GetWindowText((uint)hwnd, title, title.Capacity);
            AppLogger.Logger.WriteToLog(hwnd + " visible = " + visible + " class = " + className.ToString() + " title = " + title.ToString());
            // Child windows only need to contain the name itself, without the " @" suffix.
            if (title.ToString().Contains(FormExportingToPhotoshop.iFileNameToCheck) && visible != 0)
                FormExportingToPhotoshop.iFound = true;

            // in the photoshop separate window
            EnumChildWindows((uint)hwnd, new EnumDelegate(FormExportingToPhotoshop.EnumChildWindowsFunction), 0);

            return true;
        }
        internal delegate bool EnumDelegate(IntPtr hwnd, int lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnumThreadWindows(uint threadId, EnumDelegate callback, int lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnumChildWindows(uint hwndParent, EnumDelegate callback, int lParam);

        [DllImport("user32.dll")]
        internal static extern int IsWindowVisible(uint hwnd);

        [DllImport("user32.dll")]
        internal static extern int GetClassName(uint hwnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll")]
        internal static extern int GetWindowText(uint hwnd, StringBuilder text, int maxCount);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerPhotoshopChecker = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerPhotoshopChecker
            // 
            this.timerPhotoshopChecker.Enabled = true;
            this.timerPhotoshopChecker.Interval = 1000;
            this.timerPhotoshopChecker.Tick += new System.EventHandler(this.timerPhotoshopChecker_Tick);
            // 
            // FormExportingToPhotoshop
            // 
            this.Name = "FormExportingToPhotoshop";
            this.ResumeLayout(false);
        }
    }


}
