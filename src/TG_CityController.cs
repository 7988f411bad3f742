using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_CityController : MonoBehaviour
{
    [HideInInspector]
    public TG_ContinentController continent;
    public TG_CityData cityData;
    public TG_CityController[] neighbours;
    public TG_MapData[] maps;

    [SerializeField]
    public TG_CityDot[] cityDots;

    [HideInInspector]
    public Image mapImage;
    private int mapWidth;
    private int mapHeight;

    private int startCoordinateX;
    private int startCoordinateY;
    private Color[] mapColors = null;
    private Texture2D mapTexture;

    // Controller for randomizing red block position
    private System.Random random = null;
    private int randomSeed;


    [HideInInspector]
    public bool hasLabInCity = false;

    #region Methods

    // Call from child
    //this basically fallback when we test the map directly in one scene.
    //in normal condition, we don't need to call this function as we already
    //assign the parent and map image from the parent (when the parent assign
    //its GAMEOBJECT to the world map)
    public void Init()
    {
        if (!mapImage)
        {
            mapImage = GetComponent<Image>();
        }

        if (!continent)
        {
            continent = transform.parent.GetComponent<TG_ContinentController>();
        }
    }

    public void ChangeMapColorToLab()
    {
        hasLabInCity = true;

        List<Vector2> avaiablePixelCoordinates = TG_Static.temp.cityAvaiablePixelCoordinates[cityData.cityName];
        Color labColor = TG_GenericSingleton<TG_WorldMap>.Instance.mapLabColor;
        Vector2 avaiablePixelCoordinate = Vector2.zero;

        for (int i = 0; i < avaiablePixelCoordinates.Count; i++)
        {
            avaiablePixelCoordinate = avaiablePixelCoordinates[i];
            mapColors[(int)(avaiablePixelCoordinate.y * mapWidth + avaiablePixelCoordinate.x)] = labColor;
        }

        UpdateMapTexture();
    }

    public void ChangeColorIfLabDestroyed()
    {
        hasLabInCity = false;

        MakeMapInfected();
    }

    public void ChangeLockedCityColor(bool fadeAnim = false, float colorFadeSpeed = 0f)
    {
        Color lockedColor = Color.white;

        if (hasLabInCity == true)
        {
            lockedColor = TG_GenericSingleton<TG_WorldMap>.Instance.cityLockedLabColor;
        }
        else
        {
            lockedColor = TG_GenericSingleton<TG_WorldMap>.Instance.cityLockedColor;
        }

        if (GetComponent<Image>().color != lockedColor)
        {
            if (fadeAnim == true)
            {
                GetComponent<Image>().DOColor(lockedColor, colorFadeSpeed);
            }
            else
            {
                GetComponent<Image>().color = lockedColor;
            }
        }
    }

    public void InitRandomSeed(int seed)
    {
        this.randomSeed = seed;
        this.random = new System.Random(seed);
    }

    public void InitSprite(Sprite sprite)
    {
        this.mapImage.sprite = sprite;
        this.mapTexture = this.mapImage.sprite.texture;

        this.mapWidth = (int)mapImage.sprite.rect.width;
        this.mapHeight = (int)mapImage.sprite.rect.height;

        Vector2 spriteRectPosition = mapImage.sprite.rect.position;
        this.startCoordinateX = (int)spriteRectPosition.x;
        this.startCoordinateY = (int)spriteRectPosition.y;

        this.mapColors = this.mapTexture.GetPixels(this.startCoordinateX, this.startCoordinateY, this.mapWidth, this.mapHeight);
    }

    public void InitMakeMapInfected()
    {
        // Init number of total pixels that can be drawn as red (While setting up!)
        TG_Static.temp.cityNumPixels[cityData.cityName] = InitPixelCoordinates();
        // Init last infection progress
        TG_Static.temp.cityLastInfectionProgress[cityData.cityName] = 0;

        // CALL MAKE MAP INFECTED!
        // We need to make sure we are only changing the red dots from the last save
        // NOTE AS THIS IS ONLY FOR INIT, WE CAN SKIP LOOKING FOR THE LAST INDEX
        // JUST USE THE CURRENT INFECTION PROGRESS
        MakeMapInfected();
    }


    private int InitPixelCoordinates()
    {
        // Check the avaiable coordinates
        List<Vector2> pixelCoordinates = new List<Vector2>();
        for (int i = 0; i < mapWidth; i++)
        {
            for (int j = 0; j < mapHeight; j++)
            {
                Color currentPixel = mapColors[j * mapWidth + i];
                if (currentPixel.a != 0 && currentPixel.g > currentPixel.b && currentPixel.g > currentPixel.r)
                {
                    pixelCoordinates.Add(new Vector2(i, j));
                }

            }

        }
        TG_Static.temp.cityAvaiablePixelCoordinates[cityData.cityName] = pixelCoordinates;

        // Return count
        return pixelCoordinates.Count;
    }

    /// <summary>
    /// Given infection progress and the num of pixels, returns the pixel count the infection progress is equal to.
    /// </summary>
    /// <param name="infectionProgress"></param>
    /// <param name="numPixels"></param>
    /// <returns></returns>
    private int ConvertInfectionProgressToPixelCount(int infectionProgress, int numPixels)
    {
        int totalInfectionToUnlock = 0;
        TG_CitySaveData citySaveData = TG_Static.gameData.citySaveDataDictionary[cityData.cityName];

        totalInfectionToUnlock = citySaveData.GetTotalInfection();

        // Convert it to the amount of pixels
        return Mathf.FloorToInt(((float)infectionProgress / totalInfectionToUnlock) * numPixels);
    }

    public void MakeMapInfected()
    {
        TG_CitySaveData citySaveData = TG_Static.gameData.citySaveDataDictionary[cityData.cityName];

        // If city is not unlocked, do not change map
        if (citySaveData.unlocked == true)
        {
            int currentInfectionProg = citySaveData.GetCurrentTotalInfectionProgress();
            int lastInfectionProg = TG_Static.temp.cityLastInfectionProgress[cityData.cityName];

            // Do not update if infection is exactly the same as the last time
            if (currentInfectionProg != lastInfectionProg)
            {
                // Destroyed status
                if (citySaveData.GetDestroyedStatus() == true)
                {
                    // Pass the current infection only to see the infection level
                    ChangeMapColor(currentInfectionProg);
                }
                // Not destroyed
                else
                {
                    if (hasLabInCity == false)
                    {
                        // Change map color to green if no lab
                        ChangeMapColor(currentInfectionProg);
                    }

                    // Red colors!
                    CreateRedBlock(currentInfectionProg, lastInfectionProg);
                }
            }

            // Update last infection progress
            TG_Static.temp.cityLastInfectionProgress[cityData.cityName] = currentInfectionProg;
        }
    }

    /// <summary>
    /// Colors every available pixel of the city map according to the infection stage.
    /// </summary>
    /// <param name="infectionProgress"></param>
    private void ChangeMapColor(int infectionProgress)
    {
        List<Vector2> avaiablePixelCoordinates = TG_Static.temp.cityAvaiablePixelCoordinates[cityData.cityName];

        TG_CitySaveData tCitySaveData = TG_Static.gameData.citySaveDataDictionary[cityData.cityName];
        int lowStageUpperLimit = tCitySaveData.LOW_INFECTION_PROGRESS;
        int midStageUpperLimit = lowStageUpperLimit + tCitySaveData.MED_INFECTION_PROGRESS;
        int highStageUpperLimit = midStageUpperLimit + tCitySaveData.HIGH_INFECTION_PROGRESS;

        Color lowInfectionColor = TG_GenericSingleton<TG_WorldMap>.Instance.mapLowInfectionColor;
        Color midInfectionColor = TG_GenericSingleton<TG_WorldMap>.Instance.mapMidInfectionColor;
        Color highInfectionColor = TG_GenericSingleton<TG_WorldMap>.Instance.mapHighInfectionColor;
        Color maxInfectionColor = TG_GenericSingleton<TG_WorldMap>.Instance.mapInfectionColor;
        Color infectionColor = Color.white;

        if (infectionProgress < lowStageUpperLimit)
        {
            infectionColor = lowInfectionColor;
        }
        else if (infectionProgress >= lowStageUpperLimit && infectionProgress < midStageUpperLimit)
        {
            infectionColor = midInfectionColor;
        }
        else if (infectionProgress >= midStageUpperLimit && infectionProgress <= highStageUpperLimit)
        {
            infectionColor = highInfectionColor;
        }
        else
        {
            infectionColor = maxInfectionColor;
        }

        Vector2 avaiablePixelCoordinate = Vector2.zero;

        for (int i = 0; i < avaiablePixelCoordinates.Count; i++)
        {
            avaiablePixelCoordinate = avaiablePixelCoordinates[i];
            mapColors[(int)(avaiablePixelCoordinate.y * mapWidth + avaiablePixelCoordinate.x)] = infectionColor;
        }

        UpdateMapTexture();
    }

    /// <summary>
    /// Does the actual updating of colors
    /// </summary>
    private void UpdateMapTexture()
    {
        mapTexture.SetPixels(startCoordinateX, startCoordinateY, mapWidth, mapHeight, mapColors);
        mapTexture.Apply();
    }

    /// <summary>
    /// Saved numbers of current progress and draws red in the last progress.
    /// </summary>
    /// <param name="infectionProgress"></param>
    private void CreateRedBlock(int infectionProgress, int lastInfectionProgress)
    {
        // Check the avaiable coordinates
        List<Vector2> pixelCoordinates = TG_Static.temp.cityAvaiablePixelCoordinates[cityData.cityName];

        // Roll the random to the last saved progress
        this.random = new System.Random(randomSeed);
        for (int i = 0; i < lastInfectionProgress; ++i)
        {
            random.Next();
        }

        int totalNumPixelsToDraw = TG_Static.temp.cityNumPixels[cityData.cityName];
        for (int i = lastInfectionProgress; i < infectionProgress; ++i)
        {
            // Redo the check if game can not create  a red block here
            bool canCreateRedBlock = true;

            // Calculate how many to draw
            int numPixels = ConvertInfectionProgressToPixelCount(i + 1, totalNumPixelsToDraw) 
                - ConvertInfectionProgressToPixelCount(i, totalNumPixelsToDraw);

            // Get an avaiable random pixel
            Vector2 randomPixelCoordinate = pixelCoordinates[random.Next(0, pixelCoordinates.Count)];

            // This determines how many it should draw
            int patchRadius = Mathf.RoundToInt(Mathf.Sqrt(numPixels));
            if (patchRadius % 2 != 0)
            {
                patchRadius++;
            }

            // Draw circular patch
            do
            {
                int squaredRadius = patchRadius * patchRadius;
                for (int x = -patchRadius; x <= patchRadius; ++x)
                {
                    for (int y = -patchRadius; y < patchRadius; ++y)
                    {
                        // Check if it is within the radius
                        if (x * x + y * y <= squaredRadius)
                        {
                            Vector2 pixelCoordinate;

                            pixelCoordinate.x = randomPixelCoordinate.x + x;
                            pixelCoordinate.y = randomPixelCoordinate.y + y;

                            int pixelIndex = pixelCoordinates.IndexOf(pixelCoordinate);
                            if (pixelIndex >= 0)
                            {
                                // Change the color here
                                mapColors[(int)(pixelCoordinate.y * mapWidth + pixelCoordinate.x)] = TG_GenericSingleton<TG_WorldMap>.Instance.mapInfectionColor;

                                // Chcek if it is done drawing and remove that entry
                                numPixels--;
                                pixelCoordinates.RemoveAt(pixelIndex);
                                if (numPixels <= 0 || pixelCoordinates.Count <= 0)
                                {
                                    canCreateRedBlock = false;
                                    break;
                                }
                            }

                        }
                    }

                    if (canCreateRedBlock == false)
                    {
                        break;
                    }
                }

                patchRadius++;
            }
            while (canCreateRedBlock);
        }
        UpdateMapTexture();
    }
    #endregion Method  
}
