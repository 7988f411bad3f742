/*
 * Picks a quality preset at startup by spawning a main-menu gameplay scene, measuring a smoothed
 * frame rate, and stepping down from the highest quality level until the frame rate exceeds 59.
 * Update keeps the frame-rate reading current while the coroutine switches levels and fills the
 * loading bar. When a level passes or the lowest one is reached, the chosen preset is stored in
 * TG_Static and the menu scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TG_AutoFPSSet : MonoBehaviour
{
    public GameObject      gameManagerMainMenuPrefab;
    private GameObject      gameManagerMainMenuObject;
    public TG_GameplayCamera   gameplayCamera;
    public Light            globalLight;
    public List<TG_MapData> mapDataList;
    public Text             fpsText;
    public int              humanToTestSpawn = 40;
    public int              initialZombieToTestSpawn = 10;

    private float deltaTime = 0.0f;
    private float msec;
    private float fps;

    #region ENGINE METHODS

    private void Awake()
    {
        TG_Static.CheckInitialized();
    }

    void Start()
    {
        TG_GenericSingleton<TG_ChangeScreen>.Instance.ShowLoadingBar();

        CreateMainMenuGameplay();
        StartCoroutine(CheckFPSWithAllQualityPreset());
    }

    /// <summary>
    /// Each frame moves the averaged frame time 10% toward the latest one, for example from 0.02 s
    /// to 0.021 s after a 0.03 s frame, so after the 0.5 s wait per level the reading mostly
    /// reflects the new level.
    /// </summary>
    void Update()
    {
        // Calculate exponential moving average of the frame time
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        
        // Express as milliseconds
        msec = deltaTime * 1000.0f;

        // Calculate FPS from the time to render
        fps = 1.0f / deltaTime;

        // Display FPS on screen
        fpsText.text = "FPS : " + fps + "\n" + "msec : " + msec;
    }

    #endregion ENGINE_METHODS

    #region PRIVATE METHODS

    void CreateMainMenuGameplay()
    {
        gameManagerMainMenuObject = Instantiate(gameManagerMainMenuPrefab, Vector3.zero, Quaternion.identity);
        var gameManagerMainMenu = gameManagerMainMenuObject.GetComponent<TG_GameManagerMainMenu>();

        gameManagerMainMenu.gamePlayCamera = gameplayCamera;
        gameManagerMainMenu.globalLight = globalLight;
        // Min and max humans are both set to humanToTestSpawn, so every test run spawns the same
        // crowd.
        gameManagerMainMenu.minHooman = humanToTestSpawn;
        gameManagerMainMenu.maxHooman = humanToTestSpawn;
        gameManagerMainMenu.initialZombieAmount = initialZombieToTestSpawn;

        int index = Random.Range(0, mapDataList.Count);
        gameManagerMainMenu.mapManager.mapData = mapDataList[index];

        gameManagerMainMenu.InitMainMenu();
    }

    #endregion PRIVATE METHODS

    public void ChangeQuality(int qualityIndex)
    {
        // Also records in PlayerPrefs that automatic quality selection has run.
        PlayerPrefs.SetInt("hasSetAutoFPS", 1);
        QualitySettings.SetQualityLevel(qualityIndex, true);
    }

    public IEnumerator CheckFPSWithAllQualityPreset()
    {
        int i = 0;
        int qualityLevel = 0;

        for (i = TG_SettingMenu.avaiableQualityList.Count - 1; i >= 0; i--)
        {
            qualityLevel = i;

            ChangeQuality(qualityLevel);
            yield return new WaitForSeconds(0.5f);

            if (fps > 59)
            {
                TG_GenericSingleton<TG_ChangeScreen>.Instance.FillLoadingBar(1);
                break;
            }

            // The loading bar grows as levels fail: with 4 presets, failing level 3 fills 0.25 and
            // failing level 0 fills 1.
            var curBarValue = ((float)TG_SettingMenu.avaiableQualityList.Count - (float)qualityLevel) / (float)TG_SettingMenu.avaiableQualityList.Count;
            TG_GenericSingleton<TG_ChangeScreen>.Instance.FillLoadingBar(curBarValue);

            yield return null;
        }

        // If no level passed, qualityLevel ends at 0, the lowest preset; the list must not be
        // empty.
        TG_Static.quality = TG_SettingMenu.avaiableQualityList[qualityLevel];
        TG_Static.lastSceneName = "TG_AutoFPS";

        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_Menu", false, true);

        yield return null;
    }
}
