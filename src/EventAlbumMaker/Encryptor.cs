using System;
using System.IO;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils;
using PelsaNex.Utils.CommonDelegates;

namespace EventAlbumMaker
{
    public static class Encryptor
    {
        /// <summary>
        /// File.Create truncates any existing file. If Save throws, the using block still closes
        /// the stream, leaving a partial file, and the end log line is not written.
        /// </summary>
        public static void EncryptAndSaveToFile(BelrorelBitmap element, String fullFilePath, SaveFormat saveFormat, Boolean autoDispose, ProgressValueCallback progressCallback)
        {
            DateTime dateTime = DateTime.Now;
            AppLogger.Logger.WriteToLog(" autoDispose = " + (autoDispose==true?"true":"false") +"; Started at = " + dateTime.ToLongDateString() + " " + dateTime.ToLongTimeString() + " file are = " + fullFilePath);
            using (FileStream fs = File.Create(fullFilePath))
            {
                element.Save(fs, saveFormat, autoDispose, progressCallback);
            }
            dateTime = DateTime.Now;
            AppLogger.Logger.WriteToLog(" End at = " + dateTime.ToLongDateString() + " " + dateTime.ToLongTimeString() + " file are = " + fullFilePath);
        }

        public static void LoadEncryptAndSave(String orgPath, String destPath, Boolean deleteSrc = false)
        {
        }
    }
}
