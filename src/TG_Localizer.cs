/*
 * Looks up translated strings through I2 Localization by joining a category prefix with a caller's
 * tag. Most single lookups catch any exception, log it and return an empty string, while the DNA,
 * news and New Game Plus lookups return null instead. List lookups scan every term and keep those
 * whose key starts with a prefix. ChangeLanguage sets the language first and then rewrites the
 * cached names and descriptions held in TG_Static, so those lists show the new language only after
 * it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

//This class is used as custom localizer calling I2Localization Localization Manager so that the game can
//Implements localization or even switching languages

public class TG_Localizer
{
    //Translation Identifications

    //For Stat
    private string statsCategory = "statsDescription/";
    //For Item
    private string itemCategory = "itemDescription/";
    //For DNA Name
    private string dnaNameCategory = "dnaName/";
    //For DNA Description
    private string dnaDescCategory = "dnaDescription/";
    //For Zombie Name
    private string zombieCategory = "zombieDescription/";
    //For Continent
    private string continentCategory = "continentDescription/";
    //For Challenge
    private string challengeCategory = "statisticDescription/";
    //For Tooltips
    private string tooltipCategory = "buttonTooltips/";
    //For Reporter Style
    private string reporterCategory = "reporterDescription/";
    //For Credits Description
    private string creditsCategory = "creditsUI/";
    //For Map Type Description
    private string mapTypeCategory = "mapType/";
    //For News Name
    private string newsNameCategory = "newsName/";
    //For News Result
    private string newsResultCategory = "newsResult/";
    //For News Description
    private string newsDescriptionCategory = "newsDescription/";
    //For Random News
    private string newsRandomCategory = "newsRandom/random/";

    /// <summary>
    /// Prefixes for the New Game Plus feature name and description; both are joined with the same
    /// feature tag.
    /// </summary>
    private string newGamePlusFeatureNameCategory = "newGamePlusName/";
    private string newGamePlusFeatureDescriptionCategory = "newGamePlusDescription/";

    public TG_Localizer() { }

    //Initialize the localization language
    public void InitLocalization(string language = "")
    {
        // Null and empty both fall back to ENGLISH; any other value is passed to I2 as given.
        if (language != string.Empty && language != null)
        {
            LocalizationManager.CurrentLanguage = language;
        }
        else if (language == string.Empty || language == null)
        {
            LocalizationManager.CurrentLanguage = TG_Languages.ENGLISH;
        }
    }

    /// <summary>
    /// Logs every language I2 reports, or one error line when there are none; all of it goes
    /// through LogError.
    /// </summary>
    public void DebugAllLanguages()
    {
        List<string> languagesList = LocalizationManager.GetAllLanguages();
        if (languagesList.Count == 0)
        {
            Debug.LogError("IT IS GONE");
        }
        else
        {
            foreach (string languages in languagesList)
            {
                Debug.LogError(languages);
            }
        }
    }

    //Check if Content is gain
    public bool CheckContentExist()
    {
        // An empty language list means no localization data is loaded, so this returns false.
        List<string> languageList = LocalizationManager.GetAllLanguages();

        //If language list is empty, it means the localization is ignored
        if (languageList.Count < 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    //Parsing Localizaton for Stats
    public string StatLocalization(string statTag)
    {
        string statLocalString = string.Empty;

        // Example: statTag speedName gives the key statsDescription/speedName.
        string fullStatCatTag = statsCategory + statTag;

        //Exception handler when localization could not be parsed
        try
        {
            statLocalString = ScriptLocalization.Get(fullStatCatTag);
            return statLocalString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    //Parsing Localization for Item
    public string ItemLocalization(string itemTag)
    {
        string itemLocalString = string.Empty;

        // Same pattern as StatLocalization with the itemDescription/ prefix; ChangeLanguage passes
        // the tag plus Name for the item name and the bare tag for its description.
        string fullItemCatTag = itemCategory + itemTag;

        //Exception handler when localization could not be parsed
        try
        {
            itemLocalString = ScriptLocalization.Get(fullItemCatTag);
            return itemLocalString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    //Parsing Locaization for DNA
    public DnaData DNALocalization(string dnaTag)
    {
        // Fills four strings from two categories: for tag X the keys are dnaName/X,
        // dnaName/XPreview, dnaDescription/X and dnaDescription/XPopUp.
        DnaData dnaDataParse = new DnaData();

        string fullDNACatTag = string.Empty;

        //Exception handler when localization could not be parsed
        try
        {
            fullDNACatTag = dnaNameCategory + dnaTag;
            dnaDataParse.DnaName = ScriptLocalization.Get(fullDNACatTag);
            dnaDataParse.DnaPreview = ScriptLocalization.Get(fullDNACatTag + "Preview");

            fullDNACatTag = dnaDescCategory + dnaTag;
            dnaDataParse.DnaDesc = ScriptLocalization.Get(fullDNACatTag);
            dnaDataParse.DnaPopUp = ScriptLocalization.Get(fullDNACatTag + "PopUp");

            return dnaDataParse;

        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            // Returns null, not a partly filled object, when any of the four lookups throws.
            return null;
        }
    }

    /// <summary>
    /// Looks up zombieDescription/ plus the tag; ChangeLanguage passes each special zombie's
    /// zombieID converted with ToString.
    /// </summary>
    public string ZombieLocalization(string zombieTag)
    {

        string zombieLocalString = string.Empty;

        string fullZombieCatTag = zombieCategory + zombieTag;

        //Exception handler when localization could not be parsed
        try
        {
            zombieLocalString = ScriptLocalization.Get(fullZombieCatTag);
            return zombieLocalString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    //Parsing Localizaton for Continent
    public string ContinentLocalization(string continentTag)
    {
        string continentLocalString = string.Empty;

        // The key uses the tag exactly as given; MissionAdditionalVarLocalization lower-cases its
        // first letter and adds Name before calling here.
        string fullContinentCatTag = continentCategory + continentTag;

        //Exception handler when localization could not be parsed
        try
        {
            continentLocalString = ScriptLocalization.Get(fullContinentCatTag);
            return continentLocalString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    //Parsing Localizaton for Challenge
    public string ChallengeLocalization(string challengeTag)
    {
        string challengeLocalString = string.Empty;

        // Challenges are stored under the statisticDescription/ category, so the key is
        // statisticDescription/ plus the tag.
        string fullChallengeCatTag = challengeCategory + challengeTag;
        //Exception handler when localization could not be parsed
        try
        {
            challengeLocalString = ScriptLocalization.Get(fullChallengeCatTag);
            return challengeLocalString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    //Parsing Localizaton for Reporter
    public string ReporterLocalization(string reporterTag)
    {
        string reporterLocalString = string.Empty;

        // The key is reporterDescription/ plus the tag; a failure gives an empty string like the
        // other single lookups.
        string fullReporterCatTag = reporterCategory + reporterTag;

        //Exception handler when localization could not be parsed
        try
        {
            reporterLocalString = ScriptLocalization.Get(fullReporterCatTag);
            return reporterLocalString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    #region NewGamePlus

    /// <summary>
    /// Reads the feature name and description from their two categories with one shared tag;
    /// ChangeLanguage passes the feature type converted with ToString. Returns null if either
    /// lookup throws.
    /// </summary>
    public NewGamePlusFeatureInfoData NewGamePlusDataLocalization(string newGamePlusDataTag)
    {
        NewGamePlusFeatureInfoData newGamePlusDataParse = new NewGamePlusFeatureInfoData();

        string fullNewGamePlusCatTag = string.Empty;

        //Exception handler when localization could not be parsed
        try
        {
            fullNewGamePlusCatTag = newGamePlusFeatureNameCategory + newGamePlusDataTag;
            newGamePlusDataParse.newGamePlusFeatureName = ScriptLocalization.Get(fullNewGamePlusCatTag);

            fullNewGamePlusCatTag = newGamePlusFeatureDescriptionCategory + newGamePlusDataTag;
            newGamePlusDataParse.newGamePlusFeatureDescription = ScriptLocalization.Get(fullNewGamePlusCatTag);

            return newGamePlusDataParse;

        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Holder for the two strings that NewGamePlusDataLocalization returns.
    /// </summary>
    public class NewGamePlusFeatureInfoData
    {
        public string newGamePlusFeatureName;
        public string newGamePlusFeatureDescription;
    }

    #endregion

    //Parsing Localizaton for News
    public NewsData NewsLocalization(string newsTag)
    {
        // Reads the name, result and description under three categories with the same tag, for
        // example newsName/X, newsResult/X and newsDescription/X.
        NewsData newsDataParse = new NewsData();

        string fullNewsCatTag = string.Empty;

        //Exception handler when localization could not be parsed
        try
        {
            fullNewsCatTag = newsNameCategory + newsTag;
            // Only the name is upper-cased, using the current culture's rules.
            newsDataParse.newsName = ScriptLocalization.Get(fullNewsCatTag).ToUpper();

            fullNewsCatTag = newsResultCategory + newsTag;
            newsDataParse.newsResult = ScriptLocalization.Get(fullNewsCatTag);

            fullNewsCatTag = newsDescriptionCategory + newsTag;
            newsDataParse.newsDescription = ScriptLocalization.Get(fullNewsCatTag);

            return newsDataParse;

        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return null;
        }
    }

    //Parsingi Localization for Random News List
    public List<string> RandomNewsLocalization()
    {
        List<string> randomNewsLocalization = new List<string>();

        // Scans every term key in the loaded data and keeps the translated ones under
        // newsRandom/random/, in the order the term list gives them.
        List<string> randomNewsListRaw = LocalizationManager.GetTermsList();

        foreach (string item in randomNewsListRaw)
        {
            if (item.StartsWith(newsRandomCategory))
            {
                randomNewsLocalization.Add(ScriptLocalization.Get(item));
            }
        }

        // Returns null rather than an empty list when no term matches, which ChangeLanguage checks
        // before replacing TG_Static.randomNewsList.
        if (randomNewsLocalization.Count > 0)
        {
            return randomNewsLocalization;
        }
        else
        {
            return null;
        }
    }

    //Parsing Localization to Tutorial Text List
    public List<string> TutorialListLocalization(string termTag)
    {
        // termTag is used as a raw key prefix with no category added, so a prefix tutorial/step
        // would match both tutorial/step1 and tutorial/step2.
        List<string> tutorialFeedback = new List<string>();

        List<string> tutorialInformation = LocalizationManager.GetTermsList();

        foreach (string item in tutorialInformation)
        {
            if (item.StartsWith(termTag))
            {
                tutorialFeedback.Add(ScriptLocalization.Get(item));
            }
        }

        // Like RandomNewsLocalization, this returns null when nothing matches.
        if (tutorialFeedback.Count > 0)
        {
            return tutorialFeedback;
        }
        else
        {
            return null;
        }
    }

    //Parse the credits localization
    public List<CreditData> CreditsLocalization()
    {
        List<CreditData> creditsData = new List<CreditData>();

        List<string> credits = LocalizationManager.GetTermsList();

        // Titles and member texts are collected into separate lists by key prefix, each in term
        // list order.
        List<string> creditsTitleRaw = new List<string>();
        List<string> creditsMembersRaw = new List<string>();

        foreach (string item in credits)
        {
            if (item.StartsWith("creditsUI/title"))
            {
                creditsTitleRaw.Add(ScriptLocalization.Get(item));
            }

            if (item.StartsWith("creditsUI/members"))
            {
                creditsMembersRaw.Add(ScriptLocalization.Get(item));
            }
        }

        // Pairs entries by position: the i-th title gets the i-th members string, and one
        // CreditData is made for each title.
        for (int i = 0; i < creditsTitleRaw.Count; i++)
        {
            CreditData newCreditData = new CreditData();

            newCreditData.creditTitle = creditsTitleRaw[i];
            newCreditData.creditPersonNames = creditsMembersRaw[i];

            creditsData.Add(newCreditData);
        }

        return creditsData;
    }

    //Parsing Tooltip Content
    public string TooltipContentLocalization(string tooltipTag)
    {
        string tooltipLocalString = string.Empty;

        // The key is the buttonTooltips prefix plus the tag.
        string fullTooltipCatTag = tooltipCategory + tooltipTag;

        //Exception handler when localization could not be parsed
        try
        {
            tooltipLocalString = ScriptLocalization.Get(fullTooltipCatTag);
            return tooltipLocalString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    //Parsing Localizaton for Map Type
    public string MapTypeLocalization(string mapTypeTag)
    {
        string mapTypeLocalString = string.Empty;

        // Map types are the first category tried in MissionAdditionalVarLocalization.
        string fullMapTypeCatTag = mapTypeCategory + mapTypeTag;

        //Exception handler when localization could not be parsed
        try
        {
            mapTypeLocalString = ScriptLocalization.Get(fullMapTypeCatTag);
            return mapTypeLocalString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    //Direct Localization for certain purpose
    public string DirectLocalization(string tag)
    {
        string directLocalizationString = string.Empty;

        //Exception handler when localization could not be parsed
        try
        {
            directLocalizationString = ScriptLocalization.Get(tag);
            return directLocalizationString;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    /// <summary>
    /// Tries four categories in turn and returns the first non-empty translation. Example: tag
    /// Europe tries mapType/Europe, then itemDescription/europeName, then
    /// continentDescription/europeName, then statisticDescription/Europe. An empty tag, or no match
    /// in any category, gives an empty string.
    /// </summary>
    public string MissionAdditionalVarLocalization(string tag)
    {
        string result = string.Empty;

        if (tag != string.Empty)
        {
            result = MapTypeLocalization(tag);
            if (result != string.Empty)
            {
                return result;
            }

            // Items are keyed by the whole tag in lower case plus Name.
            result = ItemLocalization(tag.ToLower() + "Name");
            if (result != string.Empty)
            {
                return result;
            }

            // Continents lower-case only the first character, so tag NorthPole becomes
            // continentDescription/northPoleName.
            System.Text.StringBuilder tagBuild = new System.Text.StringBuilder(tag);
            tagBuild[0] = char.ToLower(tag[0]);
            string strTag = tagBuild.ToString();
            result = ContinentLocalization(strTag + "Name");
            if (result != string.Empty)
            {
                return result;
            }

            result = ChallengeLocalization(tag);
            if (result != string.Empty)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Sets the language before anything else, because the refreshed entries below would otherwise
    /// stay in the old language.
    /// </summary>
    public void ChangeLanguage(string language)
    {
        InitLocalization(language);

        // Each stat takes three strings from one locTextTag: the tag plus Name for the name, the
        // bare tag for the description and the tag plus Bonus for the preview text.
        for (int i = 0; i < TG_Static.statsUpgradeList.Count; i++)
        {
            TG_Static.statsUpgradeList[i].name = TG_Static.localizer.StatLocalization(TG_Static.statsUpgradeList[i].locTextTag + "Name");

            TG_Static.statsUpgradeList[i].desc = TG_Static.localizer.StatLocalization(TG_Static.statsUpgradeList[i].locTextTag);

            TG_Static.statsUpgradeList[i].statPreviewText = TG_Static.localizer.StatLocalization(TG_Static.statsUpgradeList[i].locTextTag + "Bonus");

        }

        for (int i = 0; i < TG_Static.supportItemList.Count; i++)
        {
            TG_Static.supportItemList[i].itemName = TG_Static.localizer.ItemLocalization(TG_Static.supportItemList[i].locTextTag + "Name");

            TG_Static.supportItemList[i].description = TG_Static.localizer.ItemLocalization(TG_Static.supportItemList[i].locTextTag);

        }

        // Copies the four DNA strings from the DnaData that DNALocalization builds from each
        // entry's locTextTag.
        foreach (var item in TG_Static.dnaUpgradeList.dnaList)
        {
            DnaData tempDna = TG_Static.localizer.DNALocalization(item.locTextTag);

            item.description = tempDna.DnaDesc;
            item.dnaName = tempDna.DnaName;
            item.popUpDescription = tempDna.DnaPopUp;
            item.dnaPreviewText = tempDna.DnaPreview;
        }

        // Only the description of each special zombie is refreshed.
        foreach (var item in TG_Static.specialZombieDict)
        {
            item.Value.description = ZombieLocalization(item.Value.zombieID.ToString());
        }

        for (int i = 0; i < TG_Static.newGamePlusLibrary.newGamePlusFeatureList.Count; i++)
        {
            TG_NewGamePlusData tempNewGameData = TG_Static.newGamePlusLibrary.newGamePlusFeatureList[i];

            NewGamePlusFeatureInfoData newGamePlusLocaliz = new NewGamePlusFeatureInfoData();
            newGamePlusLocaliz = TG_Static.localizer.NewGamePlusDataLocalization(tempNewGameData.type.ToString());

            tempNewGameData.name = newGamePlusLocaliz.newGamePlusFeatureName;
            tempNewGameData.description = newGamePlusLocaliz.newGamePlusFeatureDescription;
        }

        //Localizating List in Static
        List<string> newRandomNewsList = TG_Static.localizer.RandomNewsLocalization();

        // A null or empty result leaves the previous random news list in place.
        if (newRandomNewsList != null)
        {
            if (newRandomNewsList.Count > 0)
            {
                TG_Static.randomNewsList = newRandomNewsList;
            }
        }

        // The statistic and mission libraries are initialised last, after the language and all
        // lists above have been updated.
        TG_Static.gameStatisticLibrary.Init();

        TG_Static.missionLibrary.Init();
    }

    /// <summary>
    /// Holder for the four DNA strings; DnaPreview and DnaPopUp come from the name and description
    /// keys with Preview and PopUp added.
    /// </summary>
    public class DnaData
    {
        public string DnaName;
        public string DnaDesc;
        public string DnaPopUp;
        public string DnaPreview;
    }

    public class NewsData
    {
        public string newsName;
        public string newsResult;
        public string newsDescription;
    }

    /// <summary>
    /// One credits block: a title and the translated members text paired with it by position.
    /// </summary>
    public class CreditData
    {
        public string creditTitle;
        public string creditPersonNames;
    }
}
