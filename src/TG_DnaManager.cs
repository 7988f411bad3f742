/// <summary>
/// Looks up a DNA type's equipped flag and level in the current game's save data.
/// </summary>
public class TG_DnaManager
{
    public static bool CheckActivation(TG_DnaType dnaType)
    {
        return TG_Static.gameData.dnaSaveDataList[dnaType].isEquiped;
    }

    public static int GetDnaLevel(TG_DnaType dnaType)
    {
        return TG_Static.gameData.dnaSaveDataList[dnaType].dnaLevel;
    }
}
