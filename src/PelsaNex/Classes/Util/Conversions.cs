namespace PelsaNex.Classes.Util
{
    /// <summary>
    /// Window message numbers the controls compare with.
    /// </summary>
    public static class Conversions
    {
        public const int WM_MOUSEMOVE = 0x0200;
    }
}
