public static class TG_SaveLoadManager
{
    public static void SaveSetting(string key, float value)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveLanguage(string language)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveQuality(string qualityName)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveBloodColor(int bloodColorIndex)
    {
        throw new System.NotImplementedException();
    }

    public static void SetFirstPlay(bool isFirstPlay)
    {
        throw new System.NotImplementedException();
    }

    public static void LoadSetting()
    {
        throw new System.NotImplementedException();
    }

    public static void LoadMainData(bool deleteOldMainData, string lastStableVersion)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveMainData()
    {
        throw new System.NotImplementedException();
    }

    public static TG_GameData LoadGameData(string saveName, bool deleteOldSaveData, string lastStableVersion)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveCurrentGameData()
    {
        throw new System.NotImplementedException();
    }

    public static void DeleteGameData(string saveName)
    {
        throw new System.NotImplementedException();
    }
}
