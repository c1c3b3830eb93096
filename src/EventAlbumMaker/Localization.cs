/*
 * Maps language names to .lng files found when the type is first used, and loads the chosen file
 * into Lng. The dictionary is filled only by the static constructor, so files added later appear
 * only in a new process. SelectLanguage records the chosen name and path only after a successful
 * lookup.
 */
using PelsaNex.Lng;
using PelsaNex.Utils.Debugging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace EventAlbumMaker
{
    internal static class Localization
    {
        static Localization()
        {
            UpdateDictionary();
        }

        static public int LanguagesCount { get { return iLanguages.Count; } }

        /// <summary>
        /// Sorted with the default string comparer, independent of the dictionary's own order.
        /// </summary>
        static public string[] GetLanguageNames()
        { return iLanguages.Keys.OrderBy(name => name).ToArray(); }

        /// <summary>
        /// Each Languages\<name>.lng file beside the program is a language of that name.
        /// </summary>
        static private void UpdateDictionary()
        {
            iLanguages.Clear();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Lng.Ignore("Languages"));
            // Keys are the file names without extension and compare case-sensitively, so a chosen
            // name must match the file name's case.
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder, Lng.Ignore("*.lng")))
                    iLanguages[Path.GetFileNameWithoutExtension(file)] = file;
        }

        /// <summary>
        /// Loads the language into Lng; an unknown name (as before any choice) selects English.
        /// </summary>
        static public void SelectLanguage(string langName)
        {
            // An empty name from a fresh configuration also lands here. If English.lng is absent
            // too, the lookup below fails and the previous selection, initially "", stays.
            if (langName == null || !iLanguages.ContainsKey(langName))
                langName = Lng.Ignore("English");
            string path;
            if (!iLanguages.TryGetValue(langName, out path))
                return;
            Lng.Initialize(path);
            fSelectedLanguageName = langName;
            fSelectedLanguageFilePath = path;
        }

        static public string SelectedLanguageName { get { return fSelectedLanguageName; } }

        static public string SelectedLanguageFilePath { get { return fSelectedLanguageFilePath; } }

        private static void IgnoreBlockStart() { }
        private static void IgnoreBlockEnd() { }

		private static Dictionary<string, string> iLanguages = new Dictionary<string, string>();
		private static string fSelectedLanguageName = "";
		private static string fSelectedLanguageFilePath = "";

    } //Localization
} //namespace
