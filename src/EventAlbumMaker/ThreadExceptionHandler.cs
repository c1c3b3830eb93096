/*
 * Reports unhandled exceptions. Each one is logged together with the debug history and the log is
 * flushed. The user then sees a message chosen by the exception's type and may end the program.
 * Program attaches Application_ThreadException for UI-thread exceptions and forwards exceptions
 * from other threads to it. For exceptions escaping the main loop, Program calls
 * ShowThreadExceptionDialog directly.
 */
namespace EventAlbumMaker
{
    using PelsaNex.Lng;
    using PelsaNex.Utils;
    using PelsaNex.Utils.Debugging;
    using PelsaNex.Utils.Debugging.DebugHistory;
    using System;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    internal class ThreadExceptionHandler
    {
        private ModuleData iThisModule;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string Global_GetIO_ErrorMessage(string exceptionMessage, Type exceptionType)
        {
            return GlobalStrings.GetIO_ErrorMessage(exceptionMessage, exceptionType) ?? exceptionMessage;
        }

        /// <summary>
        /// Logs the exception and the debug history, then tells the user: an out-of-memory error
        /// opens the help link window, an IO error its own message box, any other the exception
        /// dialog. Answering Yes exits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Application_ThreadException(object sender, ThreadExceptionEventArgs ea)
        {
            Exception ex = ea.Exception;
            Logger.AddUnhandledException(ex);
            DebugHistory.DumpToLogger();
            // The flush comes before any dialog, so the entry is written even if the user then
            // exits the process.
            Logger.Flush();
            // An out-of-memory error offers no exit choice: once the help window closes, the
            // handler returns.
            if (ex is OutOfMemoryException)
            {
                using (FormWiki3GBHelpTextLink form = new FormWiki3GBHelpTextLink(ex.Message))
                    form.ShowDialog();
            }
            else if (ex is System.IO.IOException)
            {
                if (LocalMessageBox.Show(Global_GetIO_ErrorMessage(ex.Message, ex.GetType()), MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
                    Environment.Exit(Environment.ExitCode);
            }
            else if (ShowThreadExceptionDialog(ex) == DialogResult.Yes)
            {
                Environment.Exit(Environment.ExitCode);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogResult ShowThreadExceptionDialog(Exception ex)
        {
            // The question asks whether to exit, so Yes means exit. No is returned to the caller,
            // which then carries on.
            return MessageBox.Show("An unexpected error occurred and was written to the log file:" + Environment.NewLine + Environment.NewLine +
                                   ex.GetType().FullName + ": " + ex.Message + Environment.NewLine + Environment.NewLine +
                                   "Exit the program?", "EventAlbumMaker", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
        }
    }
}
