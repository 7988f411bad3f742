// Signatures the game's scripts call, as a starting point for the stand-in; every body still has to be written.
using System;
using System.Collections.Generic;
using UnityEngine;
namespace I2.Loc
{
    public delegate void OnLocalizeCallback();
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; }
        public static string CurrentLanguageCode { get; set; }
        public static bool IsRight2Left { get; set; }
        public static List<object> ParamManagers = new List<object>();  // holds the game's ILocalizationParamsManager, which lives in src/
        public static event OnLocalizeCallback OnLocalizeEvent;
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null) => throw null;
        public static List<string> GetTermsList(string Category = null) => throw null;
        public static List<string> GetCategories() => throw null;
        public static List<string> GetAllLanguages(bool SkipDisabled = true) => throw null;
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true) => throw null;
        public static string ApplyRTLfix(string line) => throw null;
        public static void LocalizeAll(bool Force = false) { }
    }
}
