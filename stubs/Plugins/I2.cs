// Stand-in for I2 Localization's LocalizationManager: languages and terms read from Assets/Localization/*.json (terms.json first).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        private static readonly List<string> languageNames = new List<string>();
        private static readonly List<string> languageCodes = new List<string>();
        private static readonly List<string> termNames = new List<string>();
        private static readonly Dictionary<string, string[]> termValues = new Dictionary<string, string[]>();
        private static bool loaded;
        private static int current = -1;

        public static bool IsRight2Left { get; set; }
        public static List<object> ParamManagers = new List<object>();
        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager()
        {
            EngineHost.Resetting += Reset;
        }

        public static string CurrentLanguage
        {
            get
            {
                Load();
                return current < 0 ? string.Empty : languageNames[current];
            }
            set
            {
                Load();
                SetCurrent(FindLanguage(value, true));
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                Load();
                return current < 0 ? string.Empty : languageCodes[current];
            }
            set
            {
                Load();
                SetCurrent(languageCodes.FindIndex(c => string.Equals(c, value, StringComparison.OrdinalIgnoreCase)));
            }
        }

        /// <summary>
        /// Only Term and overrideLanguage are used. FixForRTL, maxLineLengthForRTL,
        /// ignoreRTLnumbers, applyParameters and localParametersRoot are ignored, so no
        /// right-to-left fix or parameter substitution is ever done, unlike I2, which applies them
        /// when asked.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            Load();
            if (Term == null || !termValues.TryGetValue(Term, out string[] values))
            {
                return null;
            }
            int language = overrideLanguage == null ? current : FindLanguage(overrideLanguage, true);
            if (language < 0)
            {
                language = current;
            }
            string text = language >= 0 && language < values.Length ? values[language] : null;
            if (string.IsNullOrEmpty(text) && values.Length > 0)
            {
                text = values[0];
            }
            return text;
        }

        public static List<string> GetTermsList(string Category = null)
        {
            Load();
            if (string.IsNullOrEmpty(Category))
            {
                return new List<string>(termNames);
            }
            return termNames.FindAll(t => CategoryOf(t) == Category);
        }

        public static List<string> GetCategories()
        {
            Load();
            List<string> categories = new List<string>();
            HashSet<string> seen = new HashSet<string>();
            foreach (string term in termNames)
            {
                string category = CategoryOf(term);
                if (seen.Add(category))
                {
                    categories.Add(category);
                }
            }
            return categories;
        }

        /// <summary>
        /// SkipDisabled is ignored and every loaded language is returned, because this stub has no
        /// disabled languages; I2 leaves disabled ones out by default.
        /// </summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            Load();
            return new List<string>(languageNames);
        }

        /// <summary>
        /// Initialize and SkipDisabled are ignored; only the name match, with or without its
        /// bracketed region, decides the result.
        /// </summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            Load();
            return FindLanguage(Language, AllowDiscartingRegion) >= 0;
        }

        /// <summary>
        /// Returns the line unchanged, unlike I2, which reshapes and reorders right-to-left text
        /// here.
        /// </summary>
        public static string ApplyRTLfix(string line)
        {
            return line;
        }

        public static void LocalizeAll(bool Force = false)
        {
            OnLocalizeEvent?.Invoke();
        }

        private static void SetCurrent(int index)
        {
            if (index < 0 || index == current)
            {
                return;
            }
            current = index;
            LocalizeAll(true);
        }

        private static int FindLanguage(string name, bool allowDiscardingRegion)
        {
            if (string.IsNullOrEmpty(name))
            {
                return -1;
            }
            int index = languageNames.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && allowDiscardingRegion)
            {
                string plain = WithoutRegion(name);
                index = languageNames.FindIndex(n => string.Equals(WithoutRegion(n), plain, StringComparison.OrdinalIgnoreCase));
            }
            return index;
        }

        private static string WithoutRegion(string name)
        {
            int bracket = name.IndexOf('(');
            return (bracket < 0 ? name : name.Substring(0, bracket)).Trim();
        }

        private static string CategoryOf(string term)
        {
            int slash = term.LastIndexOf('/');
            return slash < 0 ? string.Empty : term.Substring(0, slash);
        }

        private static void Load()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            string folder = Application.dataPath == null ? null : Path.Combine(Application.dataPath, "Localization");
            if (folder == null || !Directory.Exists(folder))
            {
                return;
            }
            string[] files = Directory.GetFiles(folder, "*.json");
            Array.Sort(files, (a, b) => Path.GetFileName(a) == "terms.json" ? -1 : Path.GetFileName(b) == "terms.json" ? 1 : string.CompareOrdinal(a, b));
            foreach (string file in files)
            {
                LoadFile(file);
            }
            current = languageNames.Count > 0 ? 0 : -1;
        }

        private static void LoadFile(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement root = doc.RootElement;
                foreach (JsonElement language in root.GetProperty("languages").EnumerateArray())
                {
                    string name = language.GetProperty("name").GetString();
                    if (!languageNames.Contains(name))
                    {
                        languageNames.Add(name);
                        languageCodes.Add(language.TryGetProperty("code", out JsonElement code) ? code.GetString() : string.Empty);
                    }
                }
                foreach (JsonElement entry in root.GetProperty("terms").EnumerateArray())
                {
                    string term = entry.GetProperty("term").GetString();
                    List<string> values = new List<string>();
                    foreach (JsonElement value in entry.GetProperty("values").EnumerateArray())
                    {
                        values.Add(value.GetString());
                    }
                    if (!termValues.ContainsKey(term))
                    {
                        termNames.Add(term);
                    }
                    termValues[term] = values.ToArray();
                }
            }
        }

        private static void Reset()
        {
            languageNames.Clear();
            languageCodes.Clear();
            termNames.Clear();
            termValues.Clear();
            loaded = false;
            current = -1;
            IsRight2Left = false;
            ParamManagers.Clear();
            OnLocalizeEvent = null;
        }
    }
}
