/*
 * Builds and refreshes a statistics screen. Init creates one bar per statistic with a non-empty
 * raw description and caches the layout components. Open then shows the object, fills those bars
 * in the same order while summing their values into score, and sizes the grid cells from the
 * parent rect. Init must run before Open, because Open indexes the bar list and uses the cached
 * grid layout and RectTransform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TG_StatisticMenu : MonoBehaviour
{
    public Button backButton;
    public GameObject statisticPanel; //statistic menu panel
    public GameObject statisticBarPrefab;
    public GameObject titleStatisticBarPrefab;
    public Scrollbar scrollBarVertical;
    public Scrollbar scrollBarHorizontal;
    public GameObject uniqueZombieMissionBarPrefab;
        
    /// <summary>
    /// Holds bars in the order of statistics that have a non-empty description, and
    /// UpdateStatisticList depends on that order.
    /// </summary>
    public List<TG_StatisticBar> statisticBarList;
    public List<TG_MissionUI> uniqueZombieMissionBarList;
    
    private int score;
    
    [Space(5)]
    [Header("Grid Layout Setting")]
    [SerializeField] private float offsetCol = 15;
    [SerializeField] private float offsetRow = 5;
    private RectTransform statisticPanelRectTransform;
    private GridLayoutGroup statisticContentGridLayout;
    public int colGrid;
    public int rowGrid;
    private void Update()
    {
        // Escape does nothing while the back button is hidden, so it cannot close the screen when
        // the button is unavailable.
        if (Input.GetKeyDown(KeyCode.Escape) && backButton.gameObject.activeInHierarchy) backButton.onClick.Invoke();
    }
    
    public void Init()
    {
        InitStatisticList();
        // Cell size is measured from the panel's parent rect rather than from the content panel
        // itself.
        statisticPanelRectTransform = statisticPanel.transform.parent.GetComponent<RectTransform>();
        statisticContentGridLayout = statisticPanel.GetComponent<GridLayoutGroup>();
    }

    private void InitStatisticList()
    {
        var length = TG_Static.gameStatisticLibrary.gameStatisticList.Length;
        statisticBarList = new List<TG_StatisticBar>();
        for (int i = 0; i < length; i++)
        {
            var gameStatistic = TG_Static.gameStatisticLibrary.gameStatisticList[i];
            var desc = TG_Static.gameStatisticLibrary.GetRawDesc(gameStatistic.GameStatisticType);
            // Statistics skipped here get no bar, and UpdateStatisticList repeats the same test so
            // that its index j stays aligned.
            if(desc == string.Empty) continue;
                
            var obj = Instantiate(statisticBarPrefab, statisticPanel.transform);
            var statisticBar = obj.GetComponent<TG_StatisticBar>();
            statisticBarList.Add(statisticBar);
        }
    }

    private void InitUniqueZombieMissionList()
    {
        var length = TG_Static.gameData.uniqueZombieMissionSaveDataList.Count;        
        uniqueZombieMissionBarList  = new List<TG_MissionUI>();
        for (int i = 0; i < length; i++)
        {
            var missionSaveData = TG_Static.gameData.uniqueZombieMissionSaveDataList[i];
            var missionData = TG_Static.missionLibrary.GetUniqueZombieMission(missionSaveData.indexMission);
            
            var obj = Instantiate(uniqueZombieMissionBarPrefab, statisticPanel.transform);
            var uniqueZombieMissionBar = obj.GetComponent<TG_MissionUI>();
            uniqueZombieMissionBarList.Add(uniqueZombieMissionBar);

            uniqueZombieMissionBar.SetDesc(missionData.GetDesc());
            uniqueZombieMissionBar.SetReward(missionData.targetZombie);
        }

        
    }
        
    public void Open()
    {
        gameObject.SetActive(true);
        UpdateStatisticList();
        // Resets the horizontal scroll to its start on every open.
        scrollBarHorizontal.value = 0;
        
        statisticContentGridLayout.spacing = new Vector2(offsetCol,offsetRow);
        // For example, rowGrid 10 gives a constraint count of 8.
        statisticContentGridLayout.constraintCount = rowGrid - 2;
        // For example, a parent width of 1000 with colGrid 4 and offsetCol 15 gives a cell width
        // of 235, and a height of 600 with rowGrid 10 gives a cell height of 60.
        statisticContentGridLayout.cellSize = new Vector2((statisticPanelRectTransform.rect.width / colGrid) - offsetCol,statisticPanelRectTransform.rect.height / rowGrid);
        // Forces a layout rebuild so the new cell sizes apply at once.
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Returns the total from the last Open, or 0 if Open has not run yet.
    /// </summary>
    public int GetCurrentScore()
    {
        return score;
    }
    
    private void UpdateStatisticList()
    {
        // Reset on each call so that repeated opens do not add to the old total.
        score = 0;
        var length = TG_Static.gameStatisticLibrary.gameStatisticList.Length;
        for (int i = 0, j = 0; i < length; i++)
        {
            var statisticList = TG_Static.gameStatisticLibrary.gameStatisticList[i];
            var desc = TG_Static.gameStatisticLibrary.GetRawDesc(statisticList.GameStatisticType);
            if(desc == string.Empty) continue;
            var bar = statisticBarList[j];
            // The dictionary indexer throws KeyNotFoundException if no saved entry exists for the
            // key.
            var text = TG_Static.gameData.gameStatisticSaveDataDictionary[statisticList.GameStatisticKey].value.ToString();
            
            
            bar.SetText(desc,text);
            
            // Each displayed value is added to the total after an int cast, so values 3 and 4 give
            // a score of 7.
            score += (int)TG_Static.gameData.gameStatisticSaveDataDictionary[statisticList.GameStatisticKey].value;
            j++;
            
        }
    }

    private void UpdateUniqueZombieMissionList()
    {
        
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void CreateTitle(string textTitle)
    {
        // The title becomes the panel's last child and is not added to statisticBarList, so
        // updates ignore it.
        var obj = Instantiate(titleStatisticBarPrefab,statisticPanel.transform);
        obj.GetComponentInChildren<Text>().text = textTitle;
    }

}
