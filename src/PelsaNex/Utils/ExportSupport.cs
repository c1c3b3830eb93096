using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace PelsaNex.Utils
{
    /// <summary>
    /// Values shared by the worker threads of the program.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>How many workers may run at once; lowered to 1 when the shared lock cannot be taken.</summary>
        public static int NrOfCPUs = Environment.ProcessorCount;

        /// <summary>Lock that serialises the heavy image work of the workers.</summary>
        public static readonly object SyncRoot = new object();
    }

    /// <summary>
    /// Captions used by several forms.
    /// </summary>
    public static class CommonStringLiterals
    {
        public const string ConstAbort = "Abort";
    }

    /// <summary>
    /// Waits for files that another thread or program is still writing.
    /// </summary>
    public static class SafeFileAccess
    {
        /// <summary>
        /// Returns once the file can be opened for reading, or at once when it does not exist;
        /// gives up after 30 seconds.
        /// </summary>
        public static void WaitForFile(string path)
        {
            for (int i = 0; i < 300 && File.Exists(path); i++)
            {
                try
                {
                    using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        return;
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }

    /// <summary>
    /// Memory helpers for the loading code.
    /// </summary>
    public static class LoadingOperators
    {
        /// <summary>Frees the memory of released bitmaps now rather than at the next collection.</summary>
        public static void ForceGarbageCollect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}

namespace PelsaNex.Utils.FormExtenders
{
    /// <summary>
    /// Closing of a dialog through its control box: the owner window gets the focus back.
    /// </summary>
    public class ManageFormClosing
    {
        public void OnControlBoxMenuExitClick(object sender, FormClosingEventArgs e)
        {
            Form form = sender as Form;
            if (!e.Cancel && e.CloseReason == CloseReason.UserClosing && form != null && form.Owner != null)
                form.Owner.Activate();
        }
    }
}
