using UnityEngine;
using System;

namespace I2.Loc
{
    #region Delegates

    public enum TranslationFlag : byte
    {
        AutoTranslated_Normal = 1,
        AutoTranslated_Touch = 2,
        AutoTranslated_All = 255
    }

    public struct TranslationRequest
    {
        public string Term;
        public string Text;
        public string LanguageCode;
        public string[] TargetLanguagesCode;

        public string[] Results;
    }

    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    };


    public enum eTermType
    {
        Text,       // A simple text in a single language. Doesn't not change with device - used for general terms
        Font,
        Texture,
        AudioClip,
        GameObject,
        Sprite,
        Material,
        Object,
    };

    #endregion
}
