namespace EventAlbumMaker
{
    /// <summary>The program's log (PelsaNex.Utils.Debugging.Logger) as the forms call it.</summary>
    public static class AppLogger
    {
        public static class Logger
        {
            public static void WriteToLog(string message)
            {
                PelsaNex.Utils.Debugging.Logger.AddString(message);
            }
        }
    }
}
