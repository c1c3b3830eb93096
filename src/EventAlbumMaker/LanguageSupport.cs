using PelsaNex.Lng;

namespace EventAlbumMaker
{
    /// <summary>
    /// Texts that carry all their languages in one string: "^#^key^#^text^#^key^#^text...". The key
    /// of the current language is the language file's Global.LanguageKey.
    /// </summary>
    internal class LanguageSupport
    {
        private const string Separator = "^#^";
        private static readonly LanguageSupport fInstance = new LanguageSupport();

        public static LanguageSupport Instance { get { return fInstance; } }

        /// <summary>
        /// The text of the current language's key; a string without that key is given back as it is.
        /// </summary>
        public string GetTextByKey(string text)
        {
            string key = Lng.GetGlobalString(Lng.Ignore("LanguageKey"), Lng.Ignore("layer"));
            string[] parts = text.Split(new[] { Separator }, System.StringSplitOptions.None);
            for (int i = 1; i + 1 < parts.Length; i += 2)
                if (parts[i] == key)
                    return parts[i + 1];
            return text;
        }
    }
}
