/*
 * Presents a disposable object with members for loading a Photoshop file from a path or a stream
 * and for fetching a preview as a DotNetBitmapWrapper. Fields hold a PsdFile, a load flag, the
 * file path and a disposed flag. As shown, the constructor, both load methods, Clear and both
 * Dispose methods have empty bodies, so no call changes any state and no call order is required.
 */
namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Security.Permissions;

    using PelsaNex.ImageProcessor.Bitmaps;
    using PelsaNex.Utils.Debugging;

    public class PSDPreviewCollector:IDisposable
    {
        private bool iDisposed;
        private PsdFile iPSDWrapper;
        private bool fIsLoaded;
        private string iFilePath;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing) { }
        #region Allocation, construction, initialization...
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PSDPreviewCollector() { }

        /// <param name="fileName">Full path to the file to load</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadFromFile(string fileName) { }

        /// <param name="stream">Stream to load</param>
        /// <param name="fileName">Name of the file</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadFromStream(Stream stream, string fileName) { }
        #endregion
        #region Bitmap operations

        /// <summary>
        /// Returns null on every call, so callers receive no bitmap and must check for null before
        /// using the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DotNetBitmapWrapper GetPreviewBitmapWrapper() { return null; }
        #endregion
        #region Image loading and handling, creation

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Clear() { }
        #endregion

        #region Public properties

        /// <summary>
        /// The getter returns true on every call whatever fIsLoaded holds, and the setter discards
        /// the assigned value.
        /// </summary>
        public Boolean IsLoaded
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return true; }

            // Assigning has no effect; a later read still returns true.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }
        #endregion
    }

}
