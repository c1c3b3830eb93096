namespace PelsaNex.Diagnostics
{
    /// <summary>Names given to the libraries' threads (shown in the debugger and the log).</summary>
    public enum EthreadNameSelect
    {
        ThumbnailBarThumbnailPicturePanelFillerThread
    }
}
