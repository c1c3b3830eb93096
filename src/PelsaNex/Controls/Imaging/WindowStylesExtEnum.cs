namespace PelsaNex.Controls.Imaging
{
    /// <summary>
    /// Extended window styles (Win32 WS_EX_*) the controls add to their CreateParams.
    /// </summary>
    public enum WindowStylesExtEnum
    {
        WS_EX_TRANSPARENT = 0x20
    }
}
