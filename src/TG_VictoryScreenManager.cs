/*
 * Shows the end-of-game results, computes the score and records the outcome once per game. Start
 * runs in a fixed order: first the statistics text, then CalculateScore, which sets finalScore,
 * then ManageAchievementAndSaveData, which stores that score and sets gameResult. After that the
 * save file is deleted and both values go to analytics. A game ID already recorded in the main
 * data earns no further experience or victory statistics. The continue button returns to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TG_VictoryScreenManager : MonoBehaviour
{
    public Button continueButton;

    public Text daysText;
    public Text scoreText;
    public Text moneyText;
    public Text cureText;
    public Text infectText;

    public Text victoryText;
    public Text congratsText;

    /// <summary>
    /// Score weights give flat points per unlocked unique zombie, unlocked special zombie,
    /// purchased DNA and stat level; the multiplier is applied after dividing by days.
    /// </summary>
    public int scoreMultiplier;
    public int uniqueZombieValue;
    public int specialZombieValue;
    public int dnaPurchaseValue;
    public int statUpgradeValue;

    private TG_Static.GameResult gameResult;
    private float finalScore;

    private void Awake()
    {
        TG_Static.CheckInitialized();
        // This is set on every results screen, whether the game was won or lost.
        TG_Static.mainData.isNewGamePlusAvaiable = true;
    }

    private void Start()
    {
        continueButton.onClick.AddListener(_Continue);

        SetStatistics();
        CalculateScore();
        ManageAchievementAndSaveData();
        // The current save is deleted here in every case, after its statistics and score have been
        // recorded.
        TG_SaveLoadManager.DeleteGameData(TG_Static.gameData.saveName);

        TG_AnalyticsManager.GameResultParameter parameter = new TG_AnalyticsManager.GameResultParameter();
        parameter.gameResultType = gameResult;
        parameter.dayElapsed = TG_Static.gameData.day;
        parameter.gameScore = finalScore;
        parameter.infectionResult = Mathf.Abs(TG_Static.gameData.CalculateProgressInfection());
        parameter.cureResult = TG_Static.gameData.GetCure();
        parameter.coinResult = TG_Static.gameData.GetTotalMoney();

        TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterGameResult(parameter);
    }

    private void SetStatistics()
    {
        int totalDays = TG_Static.gameData.day;
        int totalMoney = TG_Static.gameData.GetTotalMoney();
        // Cure is counted out of 1000 and floored to a whole percent: 456 gives 0.456, then 45,
        // shown as 45.0%.
        float percentCure = (float)TG_Static.gameData.GetCure() / TG_Static.MAX_CURE;
        percentCure = Mathf.FloorToInt(percentCure * 100);

        // percent infect
        float percentInfect = Mathf.Abs(TG_Static.gameData.CalculateProgressInfection());

        // A maxed cure means the player lost; otherwise the victory texts are shown, and in both
        // cases the day count is coloured into the [VAL] placeholder.
        if (TG_Static.gameData.IsCureMaxed())
        {
            victoryText.text = TG_Static.localizer.DirectLocalization("generalUI/gameOver");
            congratsText.text = TG_Static.localizer.DirectLocalization("generalUI/youFailed");
            string daysValue = TG_Static.localizer.DirectLocalization("generalUI/youSurvived");
            string final = daysValue.Replace("[VAL]", "<color=#AEEA00FF>" + totalDays.ToString() + "</color>");
            daysText.text = final;
        }
        else
        {
            victoryText.text = TG_Static.localizer.DirectLocalization("generalUI/victory");
            congratsText.text = TG_Static.localizer.DirectLocalization("generalUI/congratulations");
            string daysValue = TG_Static.localizer.DirectLocalization("generalUI/youDominated");
            string final = daysValue.Replace("[VAL]", "<color=#AEEA00FF>" + totalDays.ToString() + "</color>");
            daysText.text = final;
        }

        moneyText.text = totalMoney.ToString();
        cureText.text = string.Format("{0:0.0}", percentCure) + "%";
        // Infection is not floored, so the format rounds it to one decimal: 72.46 shows as 72.5%.
        infectText.text = string.Format("{0:0.0}", percentInfect) + "%";
    }

    private void CalculateScore()
    {
        int totalDays = TG_Static.gameData.day;

        // TG_GameStatisticData.gameStatisticList
        //   × score value
        float gameStatisticScore = 0;
        float uniqueZombieScore = 0;
        float specialZombieScore = 0;
        float dnaScore = 0;
        float statUpgradeScore = 0;

        foreach (TG_GameStatisticData data in TG_Static.gameStatisticLibrary.gameStatisticList)
        {
            // Only statistics present in the save add to the score, each as its stored value times
            // the statistic's scoreValue.
            if (TG_Static.gameData.gameStatisticSaveDataDictionary.ContainsKey(data.GameStatisticKey))
            {
                gameStatisticScore += TG_Static.gameData.gameStatisticSaveDataDictionary[data.GameStatisticKey].value * data.scoreValue;
            }
        }

        foreach (var zombieData in TG_Static.specialZombieDict)
        {
            // A zombie type missing from the save is logged and skipped.
            if (!TG_Static.gameData.zombieSaveDataList.ContainsKey(zombieData.Value.zombieType))
            {
                Debug.Log("KEY not found " + zombieData.Value.zombieType);
                continue;
            }

            TG_ZombieSaveData curData = TG_Static.gameData.zombieSaveDataList[zombieData.Value.zombieType];

            // Each unlocked zombie adds a flat value: uniqueZombieValue for unique ones and
            // specialZombieValue for the rest.
            if (!curData.isLocked)
            {
                if (zombieData.Value.isUnique)
                {
                    uniqueZombieScore += uniqueZombieValue;
                }
                else
                {
                    specialZombieScore += specialZombieValue;
                }
            }
        }

        dnaScore = TG_Static.gameData.purchasedDnaCounter * dnaPurchaseValue;

        List<TG_StatsUpgrade> localStatUpgrade = TG_Static.statsUpgradeList;

        for (int i = 0; i < localStatUpgrade.Count; i++)
        {
            int curStatLevel = TG_Static.gameData.statsUpgradeDataList[localStatUpgrade[i].type];
            statUpgradeScore += curStatLevel * statUpgradeValue;
        }

        // The instant-win flag gives a fixed score and is then cleared, so it affects only this
        // one results screen.
        if(TG_CheatStaticData.isntantWinWithSuperEXP)
        {
            finalScore = 37772247;
            scoreText.text = finalScore.ToString() + " Got it by cheating :p";

            TG_CheatStaticData.isntantWinWithSuperEXP = false;
        }
        else
        {
            finalScore = uniqueZombieScore 
                + gameStatisticScore + specialZombieScore + dnaScore
                + statUpgradeScore;

            // The summed score is averaged per day, rounded up and scaled: 1000 over 30 days gives
            // 33.33, then 34, and a multiplier of 10 makes 340.
            finalScore /= (float)totalDays;
            finalScore = Mathf.Ceil(finalScore) * scoreMultiplier;

            scoreText.text = finalScore.ToString();
        }
    }   

    private void ManageAchievementAndSaveData()
    {
        // A loss is counted every time, while victory statistics are counted only for a game ID
        // not yet recorded.
        if (TG_Static.gameData.IsCureMaxed())
        {
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.LOSE, string.Empty), 1);
            gameResult = TG_Static.GameResult.LOSE;
        }
        else
        {
            if (!TG_Static.mainData.IsGameDataIdUsed(TG_Static.gameData.gameDataID))
            {
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.VICTORY, string.Empty), 1);
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.VICTORY, "Score"), finalScore);
            }

            gameResult = TG_Static.GameResult.WIN;
        }

        // The first time a game ID reaches the results, it grants experience equal to the score
        // and records that score. It also stores the ID in the saved main data, so a repeat visit
        // cannot grant it again.
        if (!TG_Static.mainData.IsGameDataIdUsed(TG_Static.gameData.gameDataID))
        {
            TG_NewGamePlusManager.IncreasePlayerExp((int)finalScore);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.FINAL_SCORE, string.Empty), finalScore);

            TG_Static.mainData.SaveGameDataID(TG_Static.gameData.gameDataID);
            TG_SaveLoadManager.SaveMainData();
        }
        else
        {
            TG_SaveLoadManager.DeleteGameData(TG_Static.gameData.saveName);
        }
    }

    /// <summary>
    /// Counts the score text up from 0 to targetScore over two seconds; Mathf.Lerp clamps t, so the
    /// last frame writes the target truncated to a whole number.
    /// </summary>
    IEnumerator ScoreTextAnimation(float targetScore)
    {
        var score = 0;
        float animationTime = 2f;
        float t = 0;

        while (true)
        {
            t += Time.deltaTime / animationTime;
            float currentScore = (int)Mathf.Lerp(score, targetScore, t);
            scoreText.text = currentScore.ToString();

            if (t >= 1)
                break;

            yield return null;
        }
    }

    /// <summary>
    /// Does the same count-up for the day total, writing a bare number into daysText.
    /// </summary>
    IEnumerator DaysTextAnimation(int targetDays)
    {
        var days = 0;
        float animationTime = 2f;
        float t = 0;

        while (true)
        {
            t += Time.deltaTime / animationTime;
            float currentDays = (int)Mathf.Lerp(days, targetDays, t);
            daysText.text = currentDays.ToString();

            if (t >= 1)
                break;

            yield return null;
        }
    }

    #region Continue Buttons
    void _Continue()
    {
        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_Menu", true, true);
        TG_SaveLoadManager.SaveMainData();
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }
    #endregion
}
