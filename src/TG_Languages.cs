/*
 * Holds each language name as a string constant so callers use the same spelling when picking a
 * language. TG_Localizer falls back to ENGLISH when it is given no language.
 */
using UnityEngine;
 
public class TG_Languages
{
    public const string ENGLISH = "English";
    public const string BAHASA = "Bahasa";
    public const string CHINESE = "Chinese";
    public const string JAPANESE = "Japanese";
    public const string GERMAN = "German";
    public const string ITALIAN = "Italian";
    public const string FRENCH = "French";
    public const string SPANISH = "Spanish";
    public const string RUSSIAN = "Russian";
    public const string PORTUGUESE = "Portuguese";
    public const string SWAHILI="Swahili";
    public const string TAGALOG="Tagalog";
    public const string THAI="Thai";
    public const string KOREAN="Korean";
    
    public TG_Languages()
    {
        
    }
}
