/*
 * Static shortcuts that forward term lookups to LocalizationManager.GetTermTranslation, passing
 * one to four arguments through unchanged.
 */
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{
    /// <summary>  
    /// For C#, there are available these handy functions: 
    /// string Get(string Term);   
    /// string Get(string Term, bool FixRTL);   
    /// string Get(string Term, bool FixRTL, int MaxCharactersInLine);   
    /// string Get(string Term, bool FixRTL, int MaxCharactersInLine, bool ignoreNumbers);   
    /// 
    /// //"Example Usage:"  "string MyTranslatedText= ScriptLocalization.Get("My Term");"   
    /// 
    /// //"Which is just an equivalent of:"  "string MyTranslatedText= LocalizationManager.GetTermTranslation("My Term", LocalizationManager.IsRight2Left, 0);"   
    /// </summary>   
    public static class ScriptLocalization
    {
        /// <summary>
        /// Passes LocalizationManager.IsRight2Left as the fix flag, so right-to-left fixing follows
        /// that setting and the caller does not have to choose.
        /// </summary>
        public static string Get(string Term)
        {
            return LocalizationManager.GetTermTranslation(Term, LocalizationManager.IsRight2Left);
        }
        /// <summary>
        /// The caller decides on the RTL fix, and the remaining arguments are left to
        /// GetTermTranslation.
        /// </summary>
        public static string Get(string Term, bool FixForRTL)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL);
        }
        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL);
        }
        /// <summary>
        /// ignoreNumbers is forwarded along with the line length limit, which applies when RTL text
        /// is fixed.
        /// </summary>
        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers);
        }
    }
}
