/*
 * Saves one page on a background thread. SetParams stores the bitmap, path, format and thread
 * priority in static fields, and Start then launches SavePageMethod, which encrypts and writes the
 * file through Encryptor.EncryptAndSaveToFile. All state is static, so there is one pending save
 * at a time and SetParams must come before Start. The bitmap is held by reference and is read by
 * the worker thread while it saves.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils;
using PelsaNex.Controls.Containers;
using PelsaNex.Controls.Imaging;


namespace EventAlbumMaker
{
    internal static class SavePageThread
    {
        public static Boolean IsRunning = false;

        private static BelrorelBitmap iBelrorelBitmapToSave = null;
        private static String iFilePath;
        private static SaveFormat iSaveFormat;
        private static Boolean iAutoDispose;
        private static ThreadPriority iPriority;
        private static Thread iSaveThread;

        private static FormMain fMainForm;
        private static FileNameSyncRootObj fFileNameSyncRootObj;

        public static FormMain MainForm
        {
            get { return fMainForm; }
            set { fMainForm = value; }
        }
        public static FileNameSyncRootObj FileNameSyncRootObj
        {
            get { return SavePageThread.fFileNameSyncRootObj; }
            set { fFileNameSyncRootObj = value; }
        }


        public static void SetParams(BelrorelBitmap belrorelBitmapToSave, String filePath, SaveFormat saveFormat, Boolean autoDispose, ThreadPriority priority)
        {
            SavePageThread.iBelrorelBitmapToSave = belrorelBitmapToSave; // referense 
            // The path is stored only together with a bitmap; with null, Start does nothing, so
            // the old path is never used.
            if (SavePageThread.iBelrorelBitmapToSave != null) iFilePath = filePath;
            SavePageThread.iSaveFormat = saveFormat;
            SavePageThread.iAutoDispose = autoDispose;
            SavePageThread.iPriority = priority;
        }
        public static void Start()                              // in second thread
        {
            if (iBelrorelBitmapToSave != null)
            {
                iSaveThread = new Thread(SavePageMethod);

                iSaveThread.Priority = iPriority;
                // A background thread does not hold the process open, so a save still running at
                // exit is cut off.
                iSaveThread.IsBackground = true;
                iSaveThread.Start();
            }
        }

        private static void SavePageMethod()
        {
            // Set on the new thread, so IsRunning can still read false just after Start returns.
            IsRunning = true;

            try
            {
                Encryptor.EncryptAndSaveToFile(iBelrorelBitmapToSave, iFilePath, iSaveFormat, false, null);

                AppLogger.Logger.WriteToLog("Saved as " + iFilePath);
            }
            catch (Exception exc)
            {
                // A failed save is reported on the main window's thread, as a failure there is.
                fMainForm.BeginInvoke(new MethodInvoker(delegate { new ThreadExceptionHandler().Application_ThreadException(fMainForm, new ThreadExceptionEventArgs(exc)); }));
            }
            finally
            {
                // Cleared on success and on failure alike, so IsRunning is true only while
                // SavePageMethod runs.
                IsRunning = false;
            }

        }
    }
}
