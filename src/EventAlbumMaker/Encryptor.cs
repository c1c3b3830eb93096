/*
 * Writes files in encrypted form by running whole byte arrays through
 * PelsaNex.Utils.Design.Save.Encrypt. One path renders a bitmap into memory first, and the other
 * encrypts the bytes of an existing file into a new path.
 */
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
        /// Saves the bitmap encrypted (scheme of Save.Encrypt). The file is written only after the
        /// bitmap was saved whole, so a failed save leaves no partial file.
        /// </summary>
        public static void EncryptAndSaveToFile(BelrorelBitmap element, String fullFilePath, SaveFormat saveFormat, Boolean autoDispose, ProgressValueCallback progressCallback)
        {
            DateTime dateTime = DateTime.Now;
            AppLogger.Logger.WriteToLog(" autoDispose = " + (autoDispose==true?"true":"false") +"; Started at = " + dateTime.ToLongDateString() + " " + dateTime.ToLongTimeString() + " file are = " + fullFilePath);
            using (MemoryStream ms = new MemoryStream())
            {
                element.SaveToStream(ms, fullFilePath, saveFormat, autoDispose, progressCallback);
                File.WriteAllBytes(fullFilePath, PelsaNex.Utils.Design.Save.Encrypt(ms.ToArray()));
            }
            // The end time is logged only when both the save and the write succeeded, since an
            // exception skips this line.
            dateTime = DateTime.Now;
            AppLogger.Logger.WriteToLog(" End at = " + dateTime.ToLongDateString() + " " + dateTime.ToLongTimeString() + " file are = " + fullFilePath);
        }

        public static void LoadEncryptAndSave(String orgPath, String destPath, Boolean deleteSrc = false)
        {
            // The source is deleted only after the encrypted copy was written, so a failed read or
            // write leaves it in place.
            File.WriteAllBytes(destPath, PelsaNex.Utils.Design.Save.Encrypt(File.ReadAllBytes(orgPath)));
            if (deleteSrc)
                File.Delete(orgPath);
        }
    }
}
