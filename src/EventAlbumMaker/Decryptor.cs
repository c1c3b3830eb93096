namespace EventAlbumMaker
{
    using System.IO;
    using System.Security.Principal;

    using PelsaNex.ImageProcessor.Bitmaps;
    using PelsaNex.Utils;
    using CommonDelegates = PelsaNex.Utils.CommonDelegates;

    /// <summary>
    /// Loads encrypted image files.
    /// </summary>
    public static class Decryptor
    {
        /// <summary>
        /// Sync-object for load methods.
        /// </summary>
        private static LockMyObject lockMyObject = new LockMyObject();

        /// <summary>
        /// Loads the bitmap from the decrypted file (InvalidDataException when it is not encrypted or is damaged).
        /// </summary>
        public static ILoadStatus LoadAndDecrypt(string fullFilePath, SaveFormat saveFormat, CommonDelegates.ProgressValueCallback progressCallback, out BelrorelBitmap belrorelBmp)
        {
            lock (lockMyObject)
            {
                belrorelBmp = new BelrorelBitmap();
                return belrorelBmp.LoadFromStream(LoadAndDecrypt(fullFilePath), fullFilePath, progressCallback);
            }
        }

        /// <summary>
        /// Writes a decrypted copy; false when the file is not encrypted or is damaged.
        /// </summary>
        public static bool LoadDecryptAndSave(string fullFilePath, string destFullFilePath)
        {
            try
            {
                File.WriteAllBytes(destFullFilePath, PelsaNex.Utils.Design.Save.Decrypt(File.ReadAllBytes(fullFilePath)));
                return true;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }

        /// <summary>
        /// The plain content as a stream (InvalidDataException when not encrypted or damaged).
        /// </summary>
        public static Stream LoadAndDecrypt(string fullFilePath)
        {
            lock (lockMyObject)
            {
                return new MemoryStream(PelsaNex.Utils.Design.Save.Decrypt(File.ReadAllBytes(fullFilePath)));
            }
        }

        /// <summary>
        /// A private type used only so that the lock object cannot be locked from outside this
        /// class.
        /// </summary>
        private class LockMyObject
        {
        }
    }
}
