using PelsaNex.Utils.Debugging;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EventAlbumMaker
{
    internal static class Localization
    {
        /// <summary>
        /// Builds the language table once, the first time Localization is touched.
        /// </summary>
        static Localization()
        {
            UpdateDictionary();
        }

        static public int LanguagesCount { get; }

        static public string[] GetLanguageNames()
        { return null; }

        static private void UpdateDictionary()
        {
        }

        static public void SelectLanguage(string langName)
        {
        }

        static public string SelectedLanguageName { get; }

        static public string SelectedLanguageFilePath { get; }

        private static void IgnoreBlockStart() { }
        private static void IgnoreBlockEnd() { }

		/// <summary>
		/// Field initializers run before the static constructor body, so this dictionary already
		/// exists when UpdateDictionary is called.
		/// </summary>
		private static Dictionary<string, string> iLanguages = new Dictionary<string, string>();
		private static string fSelectedLanguageName = "";
		private static string fSelectedLanguageFilePath = "";

    } //Localization
} //namespace
