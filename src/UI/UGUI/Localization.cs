using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Texts of the current language by key. A key with no loaded text answers with the key itself,
    /// so an unloaded table still shows something readable. language is the language's name in
    /// capitals (e.g. "RUSSIAN"); until a table is loaded it is the system language.
    /// </summary>
    public static class Localization
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        private static string currentLanguage;

        public static string language
        {
            get
            {
                if (currentLanguage == null)
                {
                    currentLanguage = Application.systemLanguage.ToString().ToUpperInvariant();
                }
                return currentLanguage;
            }
        }

        /// <summary>
        /// Replaces the table with the texts of one language.
        /// </summary>
        public static void Load(string languageName, IDictionary<string, string> languageTexts)
        {
            currentLanguage = languageName.ToUpperInvariant();
            texts.Clear();
            foreach (var pair in languageTexts)
            {
                texts[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// With multiline set, the "\n" escapes that the tables keep in one-line cells become line
        /// breaks.
        /// </summary>
        public static string Get(string key, bool multiline = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            if (!texts.TryGetValue(key, out var text))
            {
                return key;
            }
            return multiline ? text.Replace("\\n", "\n") : text;
        }
    }
}
