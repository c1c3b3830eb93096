namespace EventAlbumMaker
{
    using System.IO;
    using System.Security.Principal;

    using PelsaNex.ImageProcessor.Bitmaps;
    using PelsaNex.Utils;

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
        /// Takes the shared lock and always returns null, with belrorelBmp set to null.
        /// </summary>
        public static ILoadStatus LoadAndDecrypt(string fullFilePath, SaveFormat saveFormat, CommonDelegates.ProgressValueCallback progressCallback, out BelrorelBitmap belrorelBmp)
        {
            lock (lockMyObject)
            {
                belrorelBmp = null;
                return null;
            }
        }

        /// <summary>
        /// Always reports success without reading or writing any file.
        /// </summary>
        public static bool LoadDecryptAndSave(string fullFilePath, string destFullFilePath)
        {
            return true;
        }

        /// <summary>
        /// Returns a null stream under the same lock.
        /// </summary>
        public static Stream LoadAndDecrypt(string fullFilePath)
        {
            lock (lockMyObject)
            {
                return null;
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
