// Stand-in for I2 Localization: terms read from Resources/I2Languages.csv in the program's folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    // The CSV's first line is "Key" then the language names; each further line is a term and its
    // text in each language. The chosen language is kept in PlayerPrefs "I2 Language", as I2 does.
    public static class LocalizationManager
    {
        static List<string> _languages;
        static Dictionary<string, List<string>> _terms;
        static string _currentLanguage;
        static bool _changeCultureInfo;

        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager() => Engine.ResetStatics += () => _languages = null;

        public static string CurrentLanguage
        {
            get { InitializeIfNeeded(); return _currentLanguage; }
            set
            {
                InitializeIfNeeded();
                string language = FindLanguage(value, true);
                if (language == null || language == _currentLanguage) return;
                _currentLanguage = language;
                PlayerPrefs.SetString("I2 Language", language);
                if (_changeCultureInfo) SetCurrentCultureInfo();
                if (OnLocalizeEvent != null) OnLocalizeEvent();
            }
        }

        /// <summary>
        /// Initialize and SkipDisabled are ignored here: the terms always load and no language is
        /// ever disabled. In I2, Initialize set to false skips the load, and SkipDisabled passes
        /// over disabled languages.
        /// </summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            return FindLanguage(Language, AllowDiscartingRegion) != null;
        }

        // A missing term gives null; an empty cell falls back to the first language that has it.
        public static string GetTranslation(string Term)
        {
            InitializeIfNeeded();
            List<string> texts;
            if (Term == null || !_terms.TryGetValue(Term, out texts)) return null;
            int index = _languages.IndexOf(_currentLanguage);
            if (index >= 0 && index < texts.Count && texts[index] != string.Empty) return texts[index];
            return texts.Find(t => t != string.Empty);
        }

        public static void EnableChangingCultureInfo(bool bEnable)
        {
            InitializeIfNeeded();
            if (!_changeCultureInfo && bEnable) SetCurrentCultureInfo();
            _changeCultureInfo = bEnable;
        }

        static void SetCurrentCultureInfo()
        {
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                if (culture.EnglishName != _currentLanguage) continue;
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = culture;
                return;
            }
        }

        static string FindLanguage(string name, bool discardRegion)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (string language in _languages)
                if (language == name) return language;
            if (!discardRegion) return null;
            foreach (string language in _languages)
                if (WithoutRegion(language) == WithoutRegion(name)) return language;
            return null;
        }

        static string WithoutRegion(string language)
        {
            int index = language.IndexOfAny("(/\\[,{".ToCharArray());
            return index < 0 ? language : language.Substring(0, index).Trim();
        }

        static void InitializeIfNeeded()
        {
            if (_languages != null) return;
            _languages = new List<string>();
            _terms = new Dictionary<string, List<string>>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv");
            List<List<string>> rows = File.Exists(path) ? ReadCsv(File.ReadAllText(path)) : new List<List<string>>();
            for (int i = 0; i < rows.Count; i++)
            {
                List<string> row = rows[i];
                if (i == 0) _languages.AddRange(row.GetRange(1, row.Count - 1));
                else if (row[0] != string.Empty) _terms[row[0]] = row.GetRange(1, row.Count - 1);
            }
            string saved = PlayerPrefs.GetString("I2 Language", string.Empty);
            _currentLanguage = FindLanguage(saved, true) ?? (_languages.Count > 0 ? _languages[0] : string.Empty);
        }

        static List<List<string>> ReadCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
