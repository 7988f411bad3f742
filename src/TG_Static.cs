/*
 * A global static store shared across scenes. It holds scene names, tile and view-angle constants,
 * layer masks, tags, resource paths, player preferences, the loaded save data in gameData and
 * per-session state in temp. The continent queries read a continent's city list from
 * temp.listContinent and combine it with gameData's continent and research-lab dictionaries. temp
 * starts null, and StartGame replaces it, so anything that reads temp has to run after StartGame.
 * CheckInitialized sends play to the init scene until haveBeenInitialized is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class TG_Static {
	/*
	 * ---------- SCENE ----------
	 */
	public class IngameResult{
		public int humanTotal;
		public int humanDeathCount;
		public int humanSurvived;
		public int infectedCount;
		public int totalGold;
		public bool cityLevelup;
	}

	/// <summary>
	/// These names are passed to SceneManager, so each one must match a scene in the build
	/// settings.
	/// </summary>
	public const string SCENE_INIT = "TG_InitScene";
	public const string SCENE_MAIN_MENU = "TG_Menu";
	public const string SCENE_WORLD_MAP = "TG_WorldMapScene";
	public const string SCENE_INGAME = "TG_GameScene";
	public const string SCENE_TUTORIAL = "TG_GameTutorialScene";
	public const string SCENE_LABORATORY = "TG_LabScene";
	public const string SCENE_RESULT = "TG_ResultScene";
	public const string SCENE_GAME_OVER = "TG_GameOverScene";
	public const string SCENE_VICTORY = "TG_VictoryScene";
	public const string SCENE_CUT_SCENE = "TG_CutScene";
	public const string SCENE_SPLASH_SCENE = "TG_SplashScene";
	public const string SCENE_AUTOFPS = "TG_AutoFPS";
	public const string SCENE_ENDEXPO = "TG_ExpoThankYouScene";
	public const string SCENE_IDLE_TRAILER = "TG_IdleTrailer";

	/*-----------------------------------*/

	/*
	 * Constants
	 */
	public static float SQRT2 = Mathf.Sqrt(2f);
	public const float ZERO = 0f;
	/// <summary>
	/// These tile sizes are static rather than const, and static initializers run in declaration
	/// order. TILE_HALFSIZE therefore becomes 0.16 and TILE_SIZE_6 about 0.0533 from the 0.32
	/// above.
	/// </summary>
	public static float TILE_SIZE = 0.32f;
	public static float TILE_HALFSIZE = TILE_SIZE * 0.5f;
	public static float TILE_SIZE_6 = TILE_SIZE / 6f;
	public static float TILE_SIZE_X = 0.32f;
	public static float TILE_SIZE_Y = 0.32f;
	/// <summary>
	/// Depends on SQRT2 being initialized earlier in the class: 0.32 × 1.4142 ≈ 0.4525.
	/// </summary>
	public static float TILE_SIZE_Y_SQRT2 = TILE_SIZE_Y * SQRT2;
	public static float WAYPOINT_OFFSET = 0.1f;

	public const float GRAVITY = 20.0f;

	// Angle is in 45 degree
	public const float VIEW_ANGLE = 45.0f;
	/// <summary>
	/// 45 × Deg2Rad ≈ 0.7854 rad. Its cosine and sine below are both about 0.7071.
	/// </summary>
	public const float VIEW_ANGLE_RAD = VIEW_ANGLE*Mathf.Deg2Rad;

	public static float VIEW_ANGE_COS = Mathf.Cos(VIEW_ANGLE_RAD);
	public static float VIEW_ANGE_SIN = Mathf.Sin(VIEW_ANGLE_RAD);

	public const float PIXELS_PER_UNIT = 100;
	/// <summary>
	/// 1 / 100, so one pixel is 0.01 world units.
	/// </summary>
	public const float UNIT_PER_PIXEL = 1/PIXELS_PER_UNIT;

	public const int MAX_ABILITIES_IN_HAND = 3;

	public const int MAX_SLOT_SUPPORT = 4;
	public const int MAX_SUPPORT_ITEM_EQUIPED = 5;
	public const int MAX_SPECIAL_ZOMBIE_EQUIPED = 3;

	// Layer
	public static LayerMask LAYER_ZOMBIE_OBSTACLE = (1<<LayerMask.NameToLayer("Zombie")) | (1<<LayerMask.NameToLayer("ObstacleWall")) | (1<<LayerMask.NameToLayer("ObstacleLevelObject"));
	/// <summary>
	/// Each named layer index n becomes bit 1&lt;&lt;n, and the bits are OR-ed into one mask, so
	/// layers 8 and 9 would give 0x300.
	/// </summary>
	public static LayerMask LAYER_OBSTACLE = (1<<LayerMask.NameToLayer("ObstacleWall")) | (1<<LayerMask.NameToLayer("ObstacleLevelObject"));
	/// <summary>
	/// LAYERNAME_OBSTACLE_WALL is a const, so using it before its declaration is fine for
	/// initialization order.
	/// </summary>
	public static LayerMask LAYER_OBSTACLE_WALL = (1<<LayerMask.NameToLayer(LAYERNAME_OBSTACLE_WALL));

	// Tag
	public const string TAG_ZOMBIE = "zombie";
	public const string TAG_HUMAN = "human";
	public const string TAG_WALL = "wall";

	public const string TAG_LEVELOBJECT = "levelObject";
	public const string TAG_LEVELOBJECT_MAPCOLLIDER = "levelObjectMapCollider";
	
	// LayerName
	public const string LAYERNAME_OBSTACLE_WALL = "ObstacleWall";
	public const string LAYERNAME_OBSTACLE_LEVEL_OBJECT = "ObstacleLevelObject";
	public const string LAYERNAME_ZOMBIE = "Zombie";

	// SortingLayerName
	public const string SORTINGLAYER_DEFAULT = "Default";
	public const string SORTINGLAYER_CHARACTER = "Character";
	public const string SORTINGLAYER_UI = "UI";
	public const string SORTINGLAYER_OBSTACLE = "Obstacle";

	// Prefix
	public const string WALL_PREFIX = "wall-";
	public const string FLOOR_PREFIX = "floor-";
	public const string SPAWN_PREFIX = "spawn-";//GameObject Spawn + no
	
	//Path
	public const string PATH_RESOURCE_ENVIRONMENTS = "environments";//Scene
	public const string PATH_RESOURCE_MAP = "Map";//Prefab
	public const string PATH_RESOURCE_MAP_LEVELOBJECT = "Map/LevelObject";
	public const string PATH_RESOURCE_EVENTS = "events/";
	public const string PATH_RESOURCE_ZOMBIE = "Character/Zombie/";
	public const string PATH_RESOURCE_HUMAN = "Character/Human/";
	public const string PATH_RESOURCE_ACHIEVEMENT = "Achievement/";

	public const int REWARD_CARD_COUNT = 4 ;

	public static TG_ChaosSetting[] chaosSettingRegion;
	public static TG_ChaosSetting[] chaosSettingWorld;

	public const int MAX_CURE = 1000;
	public const float CURE_POINT_LOST_PERCENTAGE = 0.5f;

	public const float ITEM_COOLDOWN = 1.5f;

	// Render queue
	public const int MATERIAL_LEVEL_OBJECT_RENDER_QUEUE = 2400;
	public const int MATERIAL_ALPHATEST_RENDER_QUEUE = 2450;

	#region GLOBAL PREFERENCES DATA
	public static float bgmVolume;
	public static float sfxVolume;
	public static int resolutionIndex;
	public static float fullscreen;
	public static bool bloodEffect;
	public static string language;
	public static string quality;
	public static int bloodColorIndex;

	public static Color humanBloodColor;
	/// <summary>
	/// readonly fixes only the reference, so the list's contents can still be changed.
	/// </summary>
	public static readonly List<string> avaiableLanguageList = new List<string>(new string[]{
		"English",
		"Bahasa",
		"Chinese",
		"Japanese",
		"German",
		"French",
		"Spanish",
		"Portuguese",
		"Korean"
		});
	#endregion GLOBAL PREFERENCES DATA

	#region GLOBAL DATA
	public static TG_MainData mainData;

	public const int MAX_SAVE_SLOT = 3;
	public static TG_GameData[] gameDataList;

	public static TG_GameData gameData = null;

	public static TG_GameData tempData = null; // Only use to temp any changes of gamedata such as NGP, or the player still not save the game yet

	public static bool maxAllStats;
	public static List<TG_CharacterZombieType> zombieTypeOrder;

	public static TG_CityReward cityReward;
	public static TG_Updater currentUpdater;
	public static string currentSceneName;
	public static string lastSceneName;
	public static float spfLevelObject;

	public static TG_InputType inputType;
	#endregion//GLOBAL DATA


	#region DEBRIS DATA
	public static Sprite[] defaultFlyingDebrisSprites;
	public static Sprite[] defaultGroundDebrisSprites;
	public static Sprite[] defaultHumanBloodSprites;
	public static Sprite[] defaultZombieBloodSprites;
	public static Sprite[] defaultBodyPartHumanSprites;
	#endregion

	#region PLAYER INTERACTABLE DATA
	public static Sprite defaultPlayerInteractableIcon;
	public static Sprite defaultPlayerInteractableBackground;
	public static Sprite defaultPlayerInteractableHoverBackground;
	#endregion//PLAYER INTERACTABLE DATA

	#region INGAMEDATA
	public static TG_GameStatisticLibrary gameStatisticLibrary;
	#endregion//INGAMEDATA


	#region MISSION DATA
	public static TG_MissionLibrary missionLibrary;

	/// <summary>
	/// Per-session state. The collections start empty, but listContinent starts null, and the
	/// continent queries index it directly, so it must be assigned before any of them run.
	/// </summary>
	public class TG_TemporaryData{
		public List<TG_SO_Event> listEvent = new List<TG_SO_Event>();
		public TG_CityData currentCity;
		public Dictionary<string, Sprite> worldMapSpriteDict = new Dictionary<string, Sprite>();
		public Dictionary<string, List<Vector2>> cityAvaiablePixelCoordinates = new Dictionary<string, List<Vector2>>();
		public Dictionary<string, int> cityNumPixels = new Dictionary<string, int>();
		/*
		 * Use this variable to calculate actual damage done from mission
		 */
		public Dictionary<string, int> cityLastInfectionProgress = new Dictionary<string, int>();
		public bool hasPaintWorldMap = false;
		public bool backFromIngame = false;
		public Dictionary<string, List<TG_CitySaveData>> listContinent;
		public string currentContinent;
		public IngameResult ingameResult = new IngameResult();
		public TG_MissionProgress missionProgress = new TG_MissionProgress();
	}

	/// <summary>
	/// Scans from the end, so when IDs repeat, the most recently added event wins. Returns null
	/// when no event matches, and needs temp to be set.
	/// </summary>
	public static TG_SO_Event GetActiveEventByID(int eventID)
	{
		for(int i = temp.listEvent.Count-1; i>=0 ; i--)
		{
			if(temp.listEvent[i].eventID == eventID)
			{
				return temp.listEvent[i];
			}
		}
		return null;
	}
	#endregion//MISSION DATA


	#region CITY DATA
	/// <summary>
	/// Needs gameData to be loaded.
	/// </summary>
	public static TG_CitySaveData GetCitySaveData(string cityName)
	{
		return gameData.citySaveDataDictionary[cityName];
	}

	/// <summary>
	/// Needs both temp and temp.currentCity to be set, because the key is the current city's name.
	/// </summary>
	public static TG_CitySaveData GetCurrentCitySaveData()
	{
		return gameData.citySaveDataDictionary[temp.currentCity.cityName];
	}

	/// <summary>
	/// Declared after the methods that use it, which C# allows for static fields. It stays null
	/// until MakeNewTemporaryData runs.
	/// </summary>
	public static TG_Static.TG_TemporaryData temp = null;

	/*
	-----------CONTINENT DATA-------*/

	/// <summary>
	/// Gets the unlocked continent names.
	/// </summary>
	/// <returns>The unlocked continent names.</returns>
	public static List<string> GetUnlockedContinentNames(){
		// Keeps every continent with at least one unlocked city. {A: [locked, unlocked], B:
		// [locked]} yields [A].
		List<string> returnedString = new List<string>();
		
		foreach(KeyValuePair<string, List<TG_CitySaveData>> entry in temp.listContinent){
			bool isUnlocked = CheckIfContinentUnlocked(entry.Key);
			if(isUnlocked){
				returnedString.Add(entry.Key);
			}
		}
		
		return returnedString;
	}
	
	public static string GetRandomUnlockedContinentName(){
		List<string> validContinent = GetUnlockedContinentNames();
		// The int Range excludes its max, so the index runs from 0 to Count-1. Callers need at
		// least one unlocked continent, because with an empty list validContinent[0] throws.
		int rand = UnityEngine.Random.Range(0, validContinent.Count);
		return validContinent[rand];
	}

	/// <summary>
	/// Checks if continent unlocked given continent name.
	/// </summary>
	/// <returns><c>true</c>, if any city of the continent is unlocked, <c>false</c> otherwise.</returns>
	public static bool CheckIfContinentUnlocked(string continentName){
		// Indexing temp.listContinent throws for a name that is not a key. The scan returns at the
		// first unlocked city, and an empty city list yields false.
		List<TG_CitySaveData> tempCityList = temp.listContinent[continentName];

		for(int i = tempCityList.Count - 1; i>=0 ; i--){
			if(tempCityList[i].unlocked){
				return true;
			}
		}
		return false;

	}

	/// <summary>
	/// True only when every city reports GetDestroyedStatus and the boss map is destroyed, and
	/// bossMatter = false drops the boss condition. Three of three cities destroyed with the boss
	/// map alive gives false, or true with bossMatter false. An empty city list counts as fully
	/// destroyed, since 0 == 0.
	/// </summary>
	public static bool CheckIfContinentDestroyed(string continentName, bool bossMatter = true){
		List<TG_CitySaveData> tempCityList = temp.listContinent[continentName];
		int counter;
		int counterComp = 0;

		for(counter = tempCityList.Count - 1; counter >= 0 ; counter--){
			if(tempCityList[counter].GetDestroyedStatus()){
				counterComp ++;
			}
		}

		bool isBossMapDestroyed = false;
		TG_ContinentSaveData continentData = gameData.continentSaveDataDictionary[continentName];
		// A null continent entry leaves the boss map counted as not destroyed.
		if(continentData!=null){
			isBossMapDestroyed = continentData.isBossMapDestroyed;
		}

		//If the boss map doesn't matter, we assume that the isBossMapDestroyed is true
		if(!bossMatter){
			isBossMapDestroyed = true;
		}

		if(counterComp == tempCityList.Count){
			if(isBossMapDestroyed){
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts cities that are either destroyed or still locked. The result is true when that covers
	/// every city, so [destroyed, locked, unlocked alive] gives 2 of 3 and returns false. An empty
	/// city list gives true.
	/// </summary>
	public static bool CheckIfContinentRegionDestroyedAndRestLocked(string continentName){
		List<TG_CitySaveData> tempCityList = temp.listContinent[continentName];
		int counter;
		int comp = 0;
		for(counter = tempCityList.Count - 1; counter >= 0 ; counter--){
			if(tempCityList[counter].GetDestroyedStatus() || !tempCityList[counter].unlocked){
				comp ++;
			}
		}
		
		if(comp == tempCityList.Count){

			return true;
		}

		return false;
	}

	/// <summary>
	/// Determines whether the specified continent has a lab or not.
	/// </summary>
	/// <returns><c>true</c> if continent has lab; otherwise, <c>false</c>.</returns>
	/// <param name="continentName">Continent name.</param>
	public static bool CheckIfContinentHasLab(string continentName){
		// True as soon as any city's name is a key of gameData.researchLabCityList.
		List<TG_CitySaveData> tempCityList = temp.listContinent[continentName];
		for(int i = tempCityList.Count - 1; i >= 0 ; i--){
			if(gameData.researchLabCityList.ContainsKey(tempCityList[i].cityName)){
				return true;
			}
		}

		return false;
	}
	#endregion//CITY DATA; CONTINENT DATA;


	#region ZOMBIE DATA
	/// <summary>
	/// The path equals PATH_RESOURCE_ZOMBIE plus "ZombiePrefab", so moving the folder means
	/// changing both. Resources.Load returns null when nothing is at the path.
	/// </summary>
	public static GameObject GetZombiePrefab(){
		string pathPrefabSpecialZombie = "Character/Zombie/ZombiePrefab";
		return (GameObject)Resources.Load(pathPrefabSpecialZombie);
	}

	/// <summary>
	/// Starts empty. GetZombieByType throws KeyNotFoundException for any type that has not been
	/// added.
	/// </summary>
	public static Dictionary<TG_CharacterZombieType,TG_SO_ZombieData> specialZombieDict = new Dictionary<TG_CharacterZombieType, TG_SO_ZombieData>();

	public static TG_SO_ZombieData GetZombieByType(TG_CharacterZombieType type){
		return specialZombieDict[type];
	}
	#endregion


	#region HUMAN DATA
	public static GameObject GetHumanPrefab(){
		string pathPrefabSpecialZombie = "Character/Human/HumanPrefab";
		return (GameObject)Resources.Load(pathPrefabSpecialZombie);
	}

	/// <summary>
	/// The path is built from the enum member name, so member X loads "Character/Human/HumanX", and
	/// renaming a member means renaming the asset. Returns null when no asset exists at that path.
	/// </summary>
	public static TG_SO_HumanData GetHumanByType(TG_CharacterHumanType type){
		string pathHuman = "Character/Human/Human" + type.ToString();
		return (TG_SO_HumanData)Resources.Load(pathHuman);
	}
	#endregion


	#region UPGRADE DATA

	public enum Gender
	{
		MALE,
		FEMALE
	}
	public enum PriceType{
		MONEY,
		DNA
	}

	public static List<TG_StatsUpgrade> statsUpgradeList = new List<TG_StatsUpgrade>();
	public static TG_Dna dnaUpgradeList = new TG_Dna();

	/// <summary>
	/// Returns the chaosLevel of the last array entry, so the array must be set and non-empty.
	/// </summary>
	public static int GetMaxPanicLevelWorld(){
		return chaosSettingWorld[chaosSettingWorld.Length-1].chaosLevel;
	}
	public static int GetMaxPanicLevelRegion(){
		return chaosSettingRegion[chaosSettingRegion.Length-1].chaosLevel;
	}

	/// <summary>
	/// Scans from the end and returns the last-listed DNA entry of that type, or null if there is
	/// none.
	/// </summary>
	public static TG_Dna.DNA GetDNAByType(TG_DnaType dnaType){
		TG_Dna.DNA tempDNA;
		int count = 0;
		count = dnaUpgradeList.dnaList.Count-1;
		for(int i = count ; i >= 0 ; --i){
			tempDNA = dnaUpgradeList.dnaList[i];
			if(tempDNA.dnaType == dnaType){
				return tempDNA;
			}
		}
		return null;
	}
	#endregion



	#region GLOBAL METHODS
	/// <summary>
	/// Before initialization, records the current scene in lastSceneName, loads SCENE_INIT and
	/// returns false so the caller can skip its own setup.
	/// </summary>
	public static bool CheckInitialized(){
		if(!haveBeenInitialized){
			lastSceneName = SceneManager.GetActiveScene().name;
			SceneManager.LoadScene(TG_Static.SCENE_INIT);
			return false;
		} else{
			return true;
		}
	}

	public static void CheckInputType()
	{
		// Touch wins whenever the device supports it, even if a mouse is also present.
		if(Input.touchSupported)
		{
			inputType = TG_InputType.Touch;
		}else{
			inputType = TG_InputType.Mouse;
		}
	}
	#endregion


	#region GLOBAL VARIABLES
	public static bool haveBeenInitialized = false;

	public static float timerDay = 0.0f;

	public enum LevelResult
	{
		FAILED,
		COMPLETED,
		PERFECT
	}

	public enum LevelBossResult
	{
		FAILED,
		HALF,
		SUCCESS
	}

	public enum GameResult
	{
		WIN,
		LOSE
	}

	public enum TutorialState{
		NONE,
		/// <summary>
		/// NORMAL is an alias for NONE, with both equal to 0. They compare equal, and ToString may
		/// return either name.
		/// </summary>
		NORMAL = NONE,
		TUTORIAL_STATS_UPGRADE,
		TUTORIAL_ZOMBIE_EQUIP,
		TUTORIAL_DNA,
		TUTORIAL_SUPPORT,
		TUTORIAL_RESEARCHLAB,
		TUTORIAL_INTRODUCTION
	}

	public enum WorldMapPopUpState
	{
		DAILY,
		DISABLELABSPAWN,
		ALL
	}

	public enum ZombieSpriteType
	{
		SPINE,
		FRAME,
		COMMON
	}

	public enum CITIES{
		China,
		Africa,
		Atlantic
	}
	/// <summary>
	/// Four entries, and the last two share 60. An index of 4 or more throws.
	/// </summary>
	public static int[] POPULATION_FOR_CITY_SIZE_TYPE = {15, 30, 60, 60};

	public static int[] LAB_UNLOCK_PRICE = {500, 500, 500, 500};


	/*
	 * General Variable
	 */
	
	public static bool isFirstPlay = false;

	// True if the player enter lab from profilePopUp
	public static bool isWorldMapPausedWhenEnteringLab = false;
	
	public static TutorialState tutorialState = TutorialState.NONE;
	
	public static TG_MapData editorMap = null;
	#endregion

	#region LOCALIZER STRING PUBLIC
	public static TG_Localizer localizer;
	#endregion
	
	#region TEXTURES PUBLIC
	public static Texture2D resultTex;
	#endregion

	#region NEW GAME PLUS
	public static TG_NewGamePlusLibrary newGamePlusLibrary;
	#endregion

	#region INIT GAME DATA
	public static TG_InitiateGameDataManager initiateGameDataManager;
	#endregion

	#region CHANGE SCENE
	/// <summary>
	/// Deactives the current updater.
	/// </summary>
	public static void DeactiveCurrentUpdater()
	{
		// currentUpdater stays assigned after Deactivate, so a second call deactivates the same
		// updater again.
		if(currentUpdater != null)
		{
			currentUpdater.Deactivate();
		}
	}
	#endregion

	#region GENERAL STATIC METHOD
	/// <summary>
	/// temp is replaced before TG_EventManager.LoadEvent runs, which discards the previous
	/// session's events, city data and results first.
	/// </summary>
	public static void StartGame()
	{
		MakeNewTemporaryData();
		TG_EventManager.LoadEvent();
	}

	public static void MakeNewTemporaryData()
	{
		// Every per-session field returns to its initial value, including hasPaintWorldMap = false
		// and a null listContinent.
		temp = new TG_TemporaryData();
	}

	public static List<TG_ReporterData> reporterList;
	public static List<string> randomNewsList;


	#endregion

	#region SUPPORT ITEM DATA
	public static List<TG_SupportItem> supportItemList = new List<TG_SupportItem>();
	public static List<TG_CharacterZombieType> lastUnlockedZombieType = new List<TG_CharacterZombieType>();
	#endregion
}
