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

    /// <summary>
    /// Shows unhandled exceptions; one instance is hooked to Application.ThreadException in
    /// Program.Main and a separate one shows the dialog for exceptions that escape the message
    /// loop.
    /// </summary>
    internal class ThreadExceptionHandler
    {
        private ModuleData iThisModule;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string Global_GetIO_ErrorMessage(string exceptionMessage, Type exceptionType)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Application_ThreadException(object sender, ThreadExceptionEventArgs ea)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogResult ShowThreadExceptionDialog(Exception ex)
        {
            return System.Windows.Forms.DialogResult.Abort;
        }
    }
}
