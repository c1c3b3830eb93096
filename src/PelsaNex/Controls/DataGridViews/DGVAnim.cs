using System;
using System.Collections.Generic;

namespace PelsaNex.Controls.DataGridViews
{
    /// <summary>
    /// A strip of an album's pages walked one after another; SourceFile is the page at hand.
    /// ExplodeAlbum tells that the album is being written out page by page.
    /// </summary>
    public class DGVAnim : IDisposable
    {
        private List<string> iFiles;
        private int iIndex = -1;

        public DGVAnim(IEnumerable<string> files)
        {
            iFiles = new List<string>(files);
        }

        public bool ExplodeAlbum { get; set; }

        public string SourceFile { get { return iIndex >= 0 && iIndex < iFiles.Count ? iFiles[iIndex] : string.Empty; } }

        public int Count { get { return iFiles.Count; } }

        public int Position { get { return iIndex; } }

        /// <summary>Moves to the next page; false past the last one.</summary>
        public bool MoveNext()
        {
            return ++iIndex < iFiles.Count;
        }

        public void Dispose()
        {
            iFiles.Clear();
            ExplodeAlbum = false;
        }
    }
}
