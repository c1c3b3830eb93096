/*
 * Starts the program. If another instance is running, its window is brought to the front and this
 * process ends. Otherwise logging, exception handlers, visual styles, configuration and language
 * are set up in that order, the operating system is checked, and the main form is run. The form is
 * run in a loop and started again while it closes with DialogResult.Retry. Exceptions on the UI
 * thread go to ThreadExceptionHandler, and those from other threads are forwarded to it through
 * CurrentDomain_UnhandledException. An exception escaping the run loop is logged and reported here
 * in the same way.
 */
namespace EventAlbumMaker
{
    using PelsaNex.Lng;
    using PelsaNex.Os;
    using PelsaNex.Utils;
    using PelsaNex.Utils.Debugging;
    using PelsaNex.Utils.Debugging.DebugHistory;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    internal static class Program
    {
        private static ModuleData iThisModule;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Global_GetIO_ErrorMessage(string exceptionMessage, Type exceptionType)
        {
            // When GlobalStrings has no text for this exception (null), the raw exception message
            // is used.
            return GlobalStrings.GetIO_ErrorMessage(exceptionMessage, exceptionType) ?? exceptionMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining), STAThread]
        private static void Main()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                // Another instance is a process whose name contains the program name, does not
                // contain "vshost", and does not have this process's Id. The first match ends
                // startup.
                if (process.ProcessName.Contains(Lng.Ignore("EventAlbumMaker")) && (!process.ProcessName.Contains(Lng.Ignore("vshost")) && (process.Id != Process.GetCurrentProcess().Id)))
                {
                    Windows.SetWindowToForeground(process.MainWindowHandle);
                    return;
                }
            }
            FileLoggerParams parameters = new FileLoggerParams();
            parameters.CreationMode = FileLoggerParams.FileCreationMode.Append;
            // Log files are kept under the program's startup folder, and each run appends to the
            // same file.
            parameters.LogDirectory = Path.Combine(Application.StartupPath, Lng.Ignore(@"Documents\EventAlbumMaker\LogFiles"));
            parameters.LogFileName = Lng.Ignore(@"EventAlbumMaker.LogFile.txt");
            TxtFileLogger tracer = new TxtFileLogger(parameters);
            Logger.AttachLogger(tracer);
            Logger.Config.Separator = Environment.NewLine + Lng.Ignore("----------------------------------------------------------------------------");
            ThreadExceptionHandler threadExceptionHandler = new ThreadExceptionHandler();
            Application.ThreadException += new ThreadExceptionEventHandler(threadExceptionHandler.Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Program.CurrentDomain_UnhandledException);
            // Both calls must come before any window is created, and
            // SetCompatibleTextRenderingDefault throws once one exists. The early
            // duplicate-instance check creates no window.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            PelsaNex.Licence.LIC1.InitUnit.InitUnit.safeLicenseAPIMethod();
            DebugHistory.StartTrack("EventAlbumMaker.Program.Main", 0x100);
            DebugHistory.AddTrackEntry("Including GlobalConfiguration.ini Data", "Updates all GUI items by default queries");
            GlobalConfiguration.Initialize();
            // The log levels come from the configuration, so they apply only after Initialize;
            // entries written earlier use the defaults.
            DebugHistory.Config.LogLevel = GlobalConfiguration.DebugHistoryLogDetail;
            Logger.Config.LoggingLevel = GlobalConfiguration.LogDetail;
            DebugHistory.AddTrackEntry("Including Language Unit", "Initializing language files");
            Program.InitLangUnit();
            DebugHistory.AddTrackEntry("OS Version Check", "Checking for invalid OS and in case starting error message");
            // On an unsupported system the message is shown and Main returns without creating the
            // main form.
            if (!IsSupportedOS(Environment.OSVersion))
            {
                MessageBox.Show(Lng.Ignore(@"Your operating system is not supported, too old.
(At least WindowsXP is required.)

Aborting process..."), Lng.Ignore(@"Something is wrong..."), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                DebugHistory.AddTrackEntry("Modules.CheckDependiences", "Calling the method to check module dependices");
                Modules.CheckDependiences();
                Thread.CurrentThread.Name = Lng.Ignore("MainForm - MainThread");
                Logger.AddString(Lng.Ignore("Main Form - Started ------------------> ") + "<start>" + Lng.Ignore("----------"));
                string path = Application.StartupPath + Lng.Ignore("\\Config.ini");
                // A missing Config.ini is reported and logged, but startup goes on.
                if (!File.Exists(path))
                {
                    MessageBox.Show(Lng.Ignore("Could not find config file - please reinstall!"), Lng.Ignore("Fatal error!"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Logger.AddString(Lng.Ignore("Fatal error - Cannot find config file - please reinstall!"));
                }
                try
                {
                    while (true)
                    {
                        DebugHistory.AddTrackEntry("Application.Run", "Main Form started here");
                        FormMain mainForm = new FormMain();
                        Application.Run(mainForm);
                        // Only Retry starts a fresh main form; any other result ends the loop and,
                        // with it, Main.
                        if (mainForm.DialogResult != DialogResult.Retry)
                        {
                            break;
                        }
                        Application.ThreadException -= new ThreadExceptionEventHandler(threadExceptionHandler.Application_ThreadException);   // Mono keeps the earlier one
                        Application.ThreadException += new ThreadExceptionEventHandler(threadExceptionHandler.Application_ThreadException);
                    }
                }
                catch (Exception ex)
                {
                    Logger.AddUnhandledException(ex);
                    DebugHistory.DumpToLogger();
                    // IO errors get a Yes/No box with the text from Global_GetIO_ErrorMessage, and
                    // every other exception gets the exception dialog. In both cases Yes exits
                    // with the current exit code, and No lets Main return.
                    if (!(ex is IOException))
                    {
                        ThreadExceptionHandler dialogHandler = new ThreadExceptionHandler();
                        if (dialogHandler.ShowThreadExceptionDialog(ex) == DialogResult.Yes)
                        {
                            Environment.Exit(Environment.ExitCode);
                        }
                    }
                    else
                    {
                        string exceptionMessage = Global_GetIO_ErrorMessage(ex.Message, ex.GetType());
                        if (LocalMessageBox.Show(exceptionMessage, MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
                        {
                            Environment.Exit(Environment.ExitCode);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitLangUnit()
        {
            // The language kept in the settings (English the first time).
            using (FormLanguageSelection languageSelection = new FormLanguageSelection())
                languageSelection.SelectLanguageOnStartup(GlobalConfiguration.CurrentLanguage);
        }

        /// <summary>
        /// Windows XP (NT 5.1) or later, or Mono on Unix.
        /// </summary>
        internal static bool IsSupportedOS(OperatingSystem osVersion)
        {
            bool supported = false;
            if (osVersion.Platform == PlatformID.Win32NT)
            {
                // Major version 5 with minor 1 or higher (XP is 5.1) passes, as does any later
                // major version; 5.0 fails.
                if (((osVersion.Version.Major == 5) && (osVersion.Version.Minor >= 1)) || (osVersion.Version.Major > 5))
                {
                    supported = true;
                }
            }
            else if (osVersion.Platform == PlatformID.Unix && Type.GetType(Lng.Ignore("Mono.Runtime")) != null)
            {
                supported = true;
            }
            return supported;
        }

        /// <summary>
        /// Exceptions of other threads: logged and shown as those of the main thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may be any object; one that is not an Exception is wrapped in an
            // Exception carrying its string form.
            Exception ex = e.ExceptionObject as Exception ?? new Exception(Convert.ToString(e.ExceptionObject));
            new ThreadExceptionHandler().Application_ThreadException(sender, new ThreadExceptionEventArgs(ex));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Program()
        {
            // Runs once, before Program is first used.
            iThisModule = Modules.GetInfo("Program");
        }
    }
}
