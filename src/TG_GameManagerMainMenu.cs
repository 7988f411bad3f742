/*
 * Builds and runs a main-menu scene that plays the game as a live backdrop: it picks a map, starts
 * the managers, sizes the camera and fills the map with humans and zombies. Init is the entry
 * point, reached through InitMainMenu. It starts the DoInitLevelMenu coroutine, which generates
 * the map and waits for passable tiles before it spawns humans and starts the queued events. Init
 * then hands LateUpdate the UpdateGame delegate, which ticks every manager each frame until
 * Deactivate clears it. The spawn helpers share one pattern: pick a random type, pick one of that
 * type's waypoints, scale it to world space and jitter it within half a tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_GameManagerMainMenu : TG_GameManager
{
    /// <summary>
    /// Maps to choose from when the map manager has no map data yet; one is drawn uniformly at
    /// random.
    /// </summary>
    public TG_MapData[] mapDataArray;

    /// <summary>
    /// Types are drawn by uniform index, so listing a type twice doubles its chance. The list must
    /// not be empty, or indexing it throws.
    /// </summary>
    [SerializeField]
    private List<TG_CharacterHumanType> spawnableHumanType;
    [SerializeField]
    private List<TG_CharacterZombieType> spawnableZombieType;
    /// <summary>
    /// Number of zombies spawned at once at the end of Init; zero or less spawns none.
    /// </summary>
    [SerializeField] public int initialZombieAmount = 10;

    /// <summary>
    /// Replaces the base Awake entirely and only registers this instance as the static current
    /// updater.
    /// </summary>
    public override void Awake()
    {
        TG_Static.currentUpdater = this;
    }

    public void InitMainMenu()
    {
        Init();
    }

    /// <summary>
    /// Both managers are looked up only when neither is assigned. The map must be chosen before
    /// mapManager.Init and before its tags are passed to charaManager.
    /// </summary>
    protected override void Init()
    {
        if (mapManager == null && charaManager == null)
        {
            mapManager = FindObjectOfType<TG_MapManager>();
            charaManager = FindObjectOfType<TG_CharacterManager>();
        }
        
        TG_CityLanguageEnum language = TG_CityLanguageEnum.en;

        if (mapManager.mapData == null)
        {
            // Random.Range with int bounds excludes the upper bound, so a length of 3 yields an
            // index of 0, 1 or 2.
            if (mapDataArray != null && mapDataArray.Length > 0)
            {
                int randomIndex = UnityEngine.Random.Range(0, mapDataArray.Length);
                mapManager.mapData = mapDataArray[randomIndex];
            }
            else
            {
                mapManager.mapData = Resources.Load("Map/MapLargeCity3") as TG_MapData;
            }
        }

        // mapManager.Init runs first because charaManager.Init below reads mapData.mapTypeTags.
        mapManager.Init();
        chatManager.Init(language.ToString());
        buffManager.Init();
        gamePlayCamera.Init();
        charaManager.Init(mapManager.mapData.mapTypeTags);
        // Unity runs the coroutine at once up to its first yield, so map generation starts inside
        // this call.
        StartCoroutine(DoInitLevelMenu());

        // From here on, LateUpdate drives the game through this delegate.
        updateFunction = UpdateGame;

        gameState = GameState.INGAME;

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "TG_AutoFPS")
        {
            // Compares pixels per tile vertically against horizontally. If height is the tighter
            // fit, the camera size comes from the map's real height; otherwise the width is scaled
            // by the screen aspect. Two tile sizes are added as a margin in both cases.
            if (UnityEngine.Screen.height / mapManager.mapHeight <= UnityEngine.Screen.width / mapManager.mapWidth)
                gamePlayCamera.SetCameraSize(TG_Static.TILE_SIZE * 2 + mapManager.mapRealHeight * 0.25f);
            else
                gamePlayCamera.SetCameraSize(TG_Static.TILE_SIZE * 2 + UnityEngine.Screen.height * 0.25f * mapManager.mapRealWidth / UnityEngine.Screen.width);
        }
        else
            gamePlayCamera.SetCameraSize(4);

        // Runs right after StartCoroutine returns, whatever state the coroutine has reached.
        SpawnInitialZombies();
    }

    /// <summary>
    /// Left empty so the base Start does not run; setup happens only through InitMainMenu.
    /// </summary>
    protected override void Start() { }

    protected override void LateUpdate()
    {
        // The delegate is null until Init sets it and again after Deactivate, and updates are
        // skipped while it is null.
        if (updateFunction != null)
            updateFunction(Time.deltaTime);
    }

    /// <summary>
    /// Ticks the managers in a fixed order, characters first, and always returns true.
    /// </summary>
    protected override bool UpdateGame(float elapsedTime)
    {
        timerSecond += elapsedTime;
        charaManager.updateFunction(elapsedTime);
        chatManager.UpdateDefault(elapsedTime);
        mapManager.UpdateDefault(elapsedTime);
        bulletManager.UpdateDefault(elapsedTime);
        virusManager.UpdateDefault(elapsedTime);
        supportItemManager.UpdateDefault();

        return true;
    }



        /// <summary>
        /// Every 3 seconds, Random.Range(1, 3) gives 1 or 2, so a human or a zombie spawns with
        /// equal chance.
        /// </summary>
        private IEnumerator SpawnEverySeconds()
        {
            while (true)
            {
                yield return new WaitForSeconds(3f);

                int randomSpawn = Random.Range(1, 3);
                if (randomSpawn == 1)
                    SpawnHuman();
                else if (randomSpawn == 2)
                    SpawnZombie();
            }
        }

    private IEnumerator DoInitLevelMenu()
    {
        mapManager.GenerateMap();

        globalLight.color = mapManager.mapData.globalLightColor;
        globalLight.intensity = mapManager.mapData.globalLightIntensity;

        // Spawning needs passable tiles, so this polls one frame at a time until the map manager
        // has filled them.
        while (mapManager.tilePassablePosition == null || mapManager.tilePassablePosition.Count <= 0)
            yield return null;

        // The int upper bound is exclusive, so the + 1 makes maxHooman reachable; min 5 and max 8
        // give 5 to 8 humans.
        int hoomanToSpawn = Random.Range(minHooman, maxHooman + 1);
        int totalHoomanToSpawn = hoomanToSpawn;
        for (int i = 0; i < totalHoomanToSpawn; i++)
        {
            
                int randomHumanIndex = Random.Range(0, spawnableHumanType.Count);
                TG_CharacterHumanType spawnableHuman = spawnableHumanType[randomHumanIndex];

             
            // Needs at least one waypoint for this type, or the index on the next line is out of
            // range.
            List<Vector3> avaiableSpawnPoint = mapManager.GetWaypointsInTilePos(spawnableHuman.ToString());
            int spawnpoint = Random.Range(0, avaiableSpawnPoint.Count);

            // Converts the waypoint from tile units to world units, then offsets x and y by up to
            // half a tile so spawned characters do not stack.
            Vector3 spawnPoint = avaiableSpawnPoint[spawnpoint] * TG_Static.TILE_SIZE;
            spawnPoint.x = spawnPoint.x + Random.Range(-TG_Static.TILE_HALFSIZE, TG_Static.TILE_HALFSIZE);
            spawnPoint.y = spawnPoint.y + Random.Range(-TG_Static.TILE_HALFSIZE, TG_Static.TILE_HALFSIZE);
            charaManager.SpawnHumanByType(spawnableHuman, spawnPoint, false, TG_WeaponType.None);
        }


        // Static humans from the map data are placed exactly on their tile with no jitter and the
        // third argument set to true. Enum.Parse throws if humanTypeString is not a member name.
        for (int i = mapManager.mapData.staticHumanList.Count - 1; i >= 0; i--)
        {
            TG_MapStaticHumanData staticHumanData = mapManager.mapData.staticHumanList[i];
            TG_CharacterHuman tempHuman = charaManager.SpawnHumanByType((TG_CharacterHumanType)System.Enum.Parse(typeof(TG_CharacterHumanType), staticHumanData.humanTypeString), new Vector3(staticHumanData.tilePos.x * TG_Static.TILE_SIZE_X, staticHumanData.tilePos.y * TG_Static.TILE_SIZE_Y), true, TG_WeaponType.None);
            // Builds a diagonal facing from the two flags; isDown true and isRight false give (-1,
            // -1).
            tempHuman.aimDirection = Vector3.zero;
            
            if (staticHumanData.isDown)
                tempHuman.aimDirection.y -= 1;
            else
                tempHuman.aimDirection.y += 1;
            
            if (staticHumanData.isRight)
                tempHuman.aimDirection.x += 1;
            else
                tempHuman.aimDirection.x -= 1;
            
            tempHuman.moveDirection = tempHuman.aimDirection;
            tempHuman.CheckAimDirection(0);
        }

        Vector3 cameraPos = Camera.main.transform.position;
        // Centres the camera on the map; with a width of 20 tiles, a tile size of 1 and a half
        // size of 0.5, x becomes 10 - 0.5 = 9.5, midway between tile centres 0 and 19.
        cameraPos.x = mapManager.mapWidth * 0.5f * TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE;
        cameraPos.y = mapManager.mapHeight * 0.5f * TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE;
        Camera.main.transform.position = cameraPos;

        // Waits one frame after map and character setup before the events start.
        yield return null;

        int numEvent = TG_Static.temp.listEvent.Count;
        // Only events flagged for in-game updates are kept for per-frame processing, but every
        // event gets its start function. Each event is followed by one frame of waiting.
        listIngameEvent = new List<TG_SO_Event>();

        for (int i = 0; i < numEvent; i++)
        {
            TG_SO_Event soEvent = TG_Static.temp.listEvent[i];

            if (soEvent.IsIngameUpdateEvent)
                listIngameEvent.Add(soEvent);

            soEvent.IngameStartFunction();

            yield return null;
        }

        // The blood effect system starts only after every event has been started.
        charaManager.bloodEffect.InitEffectSystem();
    }

    private void SpawnInitialZombies()
    {
        for (int i = 0; i < initialZombieAmount; i++)
        {
            SpawnZombie();
        }
    }

    /// <summary>
    /// Uses the same selection and jitter as the random-human loop in DoInitLevelMenu, for a single
    /// human.
    /// </summary>
    private void SpawnHuman()
    {
        int randomHumanIndex = Random.Range(0, spawnableHumanType.Count);
        TG_CharacterHumanType spawnableHuman = spawnableHumanType[randomHumanIndex];

        
        List<Vector3> avaiableSpawnPoint = mapManager.GetWaypointsInTilePos(spawnableHuman.ToString());
        int spawnpoint = Random.Range(0, avaiableSpawnPoint.Count);

        Vector3 spawnPoint = avaiableSpawnPoint[spawnpoint] * TG_Static.TILE_SIZE;
        spawnPoint.x = spawnPoint.x + Random.Range(-TG_Static.TILE_HALFSIZE, TG_Static.TILE_HALFSIZE);
        spawnPoint.y = spawnPoint.y + Random.Range(-TG_Static.TILE_HALFSIZE, TG_Static.TILE_HALFSIZE);
        charaManager.SpawnHumanByType(spawnableHuman, spawnPoint, false, TG_WeaponType.None);

    }

    private void SpawnZombie()
    {
        int randomZombieIndex = Random.Range(0, spawnableZombieType.Count);
        TG_CharacterZombieType spawnableZombie = spawnableZombieType[randomZombieIndex];

       
        List<Vector3> avaiableSpawnPoint = mapManager.GetWaypointsInTilePos(spawnableZombie.ToString());
        int spawnpoint = Random.Range(0, avaiableSpawnPoint.Count);

        Vector3 spawnPoint = avaiableSpawnPoint[spawnpoint] * TG_Static.TILE_SIZE;
        spawnPoint.x = spawnPoint.x + Random.Range(-TG_Static.TILE_HALFSIZE, TG_Static.TILE_HALFSIZE);
        spawnPoint.y = spawnPoint.y + Random.Range(-TG_Static.TILE_HALFSIZE, TG_Static.TILE_HALFSIZE);
        // Unlike humans, zombies are spawned with both flags passed as false and true.
        charaManager.SpawnZombieByType(spawnableZombie, spawnPoint, false, true);
    }

    public override void Deactivate()
    {
        // Clearing the delegate first stops LateUpdate from ticking managers during the base
        // teardown.
        updateFunction = null;
        base.Deactivate();
    }
}
