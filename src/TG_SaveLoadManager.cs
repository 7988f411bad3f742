/*
 * Keeps player settings in PlayerPrefs and stores main data and per-save game data as JSON files
 * under Application.persistentDataPath. Every save method also copies its value into the matching
 * TG_Static field, so the game reads the live value from there rather than from PlayerPrefs.
 * LoadSetting fills those fields at startup, and LoadMainData must run before SaveMainData or
 * SaveCurrentGameData, because both write whatever TG_Static.mainData holds. When asked, data
 * stamped with a version older than lastStableVersion is discarded: main data is replaced and a
 * game save is deleted.
 */
using System.IO;
using UnityEngine;

public static class TG_SaveLoadManager
{
    private const string KEY_LANGUAGE = "LANGUAGE";
    private const string KEY_RESOLUTION = "RESOLUTION";
    private const string KEY_FULLSCREEN = "FULLSCREEN";
    private const string KEY_BLOOD = "BLOOD";
    private const string KEY_BGM_VOLUME = "BGMVOLUME";
    private const string KEY_SFX_VOLUME = "SFXVOLUME";
    private const string KEY_QUALITY = "QUALITY";
    private const string KEY_BLOOD_COLOR = "BLOODCOLOR";
    private const string KEY_FIRST_PLAY = "FIRSTPLAY";

    private const string MAIN_DATA_NAME = "MainData";

    /// <summary>
    /// The value is always written to PlayerPrefs, but only resolution, fullscreen, blood and the
    /// two volume keys are mirrored into TG_Static. Any other key is stored silently. Blood is
    /// treated as on only when the value is exactly 1.
    /// </summary>
    public static void SaveSetting(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        switch (key)
        {
            case KEY_RESOLUTION:
                TG_Static.resolutionIndex = (int)value;
                break;
            case KEY_FULLSCREEN:
                TG_Static.fullscreen = value;
                break;
            case KEY_BLOOD:
                TG_Static.bloodEffect = value == 1f;
                break;
            case KEY_BGM_VOLUME:
                TG_Static.bgmVolume = value;
                break;
            case KEY_SFX_VOLUME:
                TG_Static.sfxVolume = value;
                break;
        }
    }

    public static void SaveLanguage(string language)
    {
        PlayerPrefs.SetString(KEY_LANGUAGE, language);
        TG_Static.language = language;
        if (TG_Static.localizer != null)
        {
            TG_Static.localizer.ChangeLanguage(language);
        }
    }

    public static void SaveQuality(string qualityName)
    {
        PlayerPrefs.SetString(KEY_QUALITY, qualityName);
        TG_Static.quality = qualityName;
    }

    public static void SaveBloodColor(int bloodColorIndex)
    {
        // The index is stored as a float. LoadSetting casts it back to int.
        PlayerPrefs.SetFloat(KEY_BLOOD_COLOR, bloodColorIndex);
        TG_Static.bloodColorIndex = bloodColorIndex;
    }

    public static void SetFirstPlay(bool isFirstPlay)
    {
        // The flag is stored as 1 or 0 because settings here are kept as floats. LoadSetting
        // treats only exactly 1 as true.
        PlayerPrefs.SetFloat(KEY_FIRST_PLAY, isFirstPlay ? 1f : 0f);
        TG_Static.isFirstPlay = isFirstPlay;
    }

    public static void LoadSetting()
    {
        TG_Static.language = PlayerPrefs.GetString(KEY_LANGUAGE, "English");
        TG_Static.quality = PlayerPrefs.GetString(KEY_QUALITY, string.Empty);
        TG_Static.bgmVolume = GetFloat(KEY_BGM_VOLUME, 1f);
        TG_Static.sfxVolume = GetFloat(KEY_SFX_VOLUME, 1f);
        // Defaults to -1 when no resolution has been saved yet.
        TG_Static.resolutionIndex = (int)GetFloat(KEY_RESOLUTION, -1f);
        TG_Static.fullscreen = GetFloat(KEY_FULLSCREEN, 1f);
        TG_Static.bloodEffect = GetFloat(KEY_BLOOD, 1f) == 1f;
        TG_Static.bloodColorIndex = (int)GetFloat(KEY_BLOOD_COLOR, 0f);
        TG_Static.isFirstPlay = GetFloat(KEY_FIRST_PLAY, 1f) == 1f;
    }

    public static void LoadMainData(bool deleteOldMainData, string lastStableVersion)
    {
        TG_MainData mainData = ReadFile<TG_MainData>(MAIN_DATA_NAME);
        // A fresh TG_MainData is used when there is no file, or when deletion is requested and the
        // stored version is older than lastStableVersion.
        if (mainData == null || (deleteOldMainData && IsOlderVersion(mainData.mainDataVersionNumber, lastStableVersion)))
        {
            mainData = new TG_MainData();
        }
        // The version is stamped with the running build in every case, so the next check compares
        // against this build.
        mainData.mainDataVersionNumber = Application.version;
        TG_Static.mainData = mainData;
    }

    public static void SaveMainData()
    {
        WriteFile(MAIN_DATA_NAME, TG_Static.mainData);
    }

    public static TG_GameData LoadGameData(string saveName, bool deleteOldSaveData, string lastStableVersion)
    {
        TG_GameData gameData = ReadFile<TG_GameData>(saveName);
        // Unlike main data, an outdated save is deleted from disk and reported as null. A missing
        // file also returns null.
        if (gameData != null && deleteOldSaveData && IsOlderVersion(gameData.saveDataVersionNumber, lastStableVersion))
        {
            DeleteGameData(saveName);
            return null;
        }
        return gameData;
    }

    public static void SaveCurrentGameData()
    {
        // Snapshots the state of each live event into the save before writing it. Main data is
        // then written as well, so both files stay in step.
        TG_Static.gameData.eventSaveDataList = TG_Static.temp.listEvent.ConvertAll(e => e.GetEventSaveData());
        WriteFile(TG_Static.gameData.saveName, TG_Static.gameData);
        SaveMainData();
    }

    public static void DeleteGameData(string saveName)
    {
        string path = GetPath(saveName);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    private static float GetFloat(string key, float defaultValue)
    {
        // HasKey is checked so the caller's default applies to keys that were never saved, instead
        // of PlayerPrefs' own fallback of 0.
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue;
    }

    private static string GetPath(string saveName)
    {
        // For example, the save name "Slot1" maps to persistentDataPath/Slot1.json.
        return Path.Combine(Application.persistentDataPath, saveName + ".json");
    }

    private static T ReadFile<T>(string saveName) where T : class
    {
        string path = GetPath(saveName);
        if (!File.Exists(path))
        {
            return null;
        }
        return JsonUtility.FromJson<T>(File.ReadAllText(path));
    }

    private static void WriteFile(string saveName, object data)
    {
        // Creates the folder first, because WriteAllText fails if the directory is missing.
        // CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetPath(saveName), JsonUtility.ToJson(data));
    }

    /// <summary>
    /// An empty lastStableVersion means nothing counts as old, and an empty stored version always
    /// counts as old. When both strings parse, they are compared as System.Version: "1.2" is older
    /// than "1.10". Otherwise an ordinal string comparison is used, under which "1.2" is not older
    /// than "1.10".
    /// </summary>
    private static bool IsOlderVersion(string version, string lastStableVersion)
    {
        if (string.IsNullOrEmpty(lastStableVersion))
        {
            return false;
        }
        if (string.IsNullOrEmpty(version))
        {
            return true;
        }
        System.Version current;
        System.Version stable;
        if (System.Version.TryParse(version, out current) && System.Version.TryParse(lastStableVersion, out stable))
        {
            return current < stable;
        }
        return string.CompareOrdinal(version, lastStableVersion) < 0;
    }
}
