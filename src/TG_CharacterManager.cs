/*
 * Owns the human and zombie populations of a level. It decides which human types may spawn at
 * start, instantiates humans and zombies from their data assets, drives their per-frame updates,
 * removes destroyed ones and pools health bars. Init must run first: it fills the start list,
 * creates the character and hp-bar lists, pre-creates hp bars and points updateFunction at
 * UpdateDefault, which the caller invokes with the elapsed time. Each UpdateDefault refreshes
 * zombies, then humans, then the blood effect, and spawns at most one queued incoming human per
 * timer interval. Spawns and deaths also add counters to TG_Static.gameData, with zombie spawns
 * and human deaths skipping them in the menu and auto-FPS scenes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pathfinding;
public class TG_CharacterManager : MonoBehaviour {
    [Header("Character Prefab")]
    [SerializeField]
    GameObject humanPrefab;
    [SerializeField]
    GameObject zombiePrefab;

    [Header("Character To Spawn")]
    //The character that will be spawned at start
    public List<TG_CharacterHumanType> humanTypeToSpawnOnStartList;

    [Header("Incoming Human")]
    public float incomingHumanTimerMax = 0.5f;
    [HideInInspector]
    public List<TG_HumanToSpawnData> incomingHumanList;
    float incomingHumanTimer = 0;

    [Header("List of character in Gameplay")]
    public List<TG_CharacterBase> humanList;
    //List of zombie that already infected or spawned
    public List<TG_CharacterBase> zombieList;

    [Header("Human visual effect")]
    public TG_BloodEffect bloodEffect;

    public List<TG_CharacterHpBarController> hpBarList;
    public GameObject hpBarPrefab;

    public GameObject emoticonPrefab;

    //func all the update function
    public System.Func<float, bool> updateFunction;

    [HideInInspector]
    public int humanPopulation;
    [HideInInspector]
    public int deathCount;
    [HideInInspector]
    public int infectedCount;

    public Material bossMaterial;
    public Material humancantInfectedMaterial;

    /// <summary>
    /// With a current city, the start list is rebuilt from the city's humansToSpawn, filtered by
    /// map compatibility, and falls back to CasualMan and CasualGirl when nothing passes. Without a
    /// city, an empty or null inspector list is filled by InitSpawnableHuman. When TG_Static.temp
    /// is null, the inspector list is kept and no hp bars are pre-created.
    /// </summary>
    public void Init(List<TG_MapTypeTag> mapTypeTags)
    {
        if (TG_Static.temp != null)
        {
            if (TG_Static.temp.currentCity != null)
            {
                humanTypeToSpawnOnStartList = new List<TG_CharacterHumanType>();

                if (TG_Static.temp.currentCity.humansToSpawn.Length > 0)
                {
                    // Walking from the end puts the start list in reverse order of humansToSpawn.
                    for (int i = TG_Static.temp.currentCity.humansToSpawn.Length - 1; i >= 0; i--)
                    {
                        TG_SO_HumanData temp = TG_Static.GetHumanByType(TG_Static.temp.currentCity.humansToSpawn[i]);

                        // The filter checks against the map manager's current map data, not
                        // against the mapTypeTags argument of Init.
                        if (CheckIfHumanCanSpawnedOnMap(temp))
                        {
                            humanTypeToSpawnOnStartList.Add(temp.humanType);
                        }
                    }
                }

                if (humanTypeToSpawnOnStartList.Count <= 0)
                {
                    humanTypeToSpawnOnStartList.Add(TG_CharacterHumanType.CasualMan);
                    humanTypeToSpawnOnStartList.Add(TG_CharacterHumanType.CasualGirl);
                }
            }
            else if (humanTypeToSpawnOnStartList == null || humanTypeToSpawnOnStartList.Count <= 0)
            {
                humanTypeToSpawnOnStartList = new List<TG_CharacterHumanType>();
                InitSpawnableHuman(mapTypeTags);
            }
        }

        humanList = new List<TG_CharacterBase>();
        zombieList = new List<TG_CharacterBase>();
        incomingHumanList = new List<TG_HumanToSpawnData>();
        hpBarList = new List<TG_CharacterHpBarController>();

        if (TG_Static.temp != null)
        {
            if (TG_Static.temp.currentCity != null)
                CreateHpBar((int)(TG_Static.temp.currentCity.population * 0.5f));
            else
                CreateHpBar(30);
        }

        updateFunction = this.UpdateDefault;
    }

    /// <summary>
    /// Returns true when the human has no map restriction, or when any of its allowed map types
    /// equals any tag of the current map data.
    /// </summary>
    bool CheckIfHumanCanSpawnedOnMap(TG_SO_HumanData human)
    {
        int spawnableAtMapTypesCount = human.spawnableAtMapTypes.Count;

        //no map type config, always spawn
        if (spawnableAtMapTypesCount <= 0)
        {
            return true;
        }

        for (int i = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapData.mapTypeTags.Count - 1; i >= 0; i--)
        {
            TG_MapTypeTag mapTypeTag = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapData.mapTypeTags[i];

            for (int k = 0; k < spawnableAtMapTypesCount; k++)
            {
                if (human.spawnableAtMapTypes[k] == mapTypeTag)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Walks every TG_CharacterHumanType value and skips types without data. Unrestricted types are
    /// added directly. Restricted types are added once, and only if one of their allowed tags
    /// appears in mapTypeTags, so a null mapTypeTags admits only unrestricted types.
    /// </summary>
    void InitSpawnableHuman(List<TG_MapTypeTag> mapTypeTags)
    {
        //list of all possible human
        List<TG_CharacterHumanType> humanEnumList = System.Enum.GetValues(typeof(TG_CharacterHumanType)).Cast<TG_CharacterHumanType>().ToList();
        foreach (TG_CharacterHumanType humanType in humanEnumList)
        {
            TG_SO_HumanData humanData = TG_Static.GetHumanByType(humanType);

            if(humanData != null)
            {
                if (humanData.spawnableAtMapTypes != null && humanData.spawnableAtMapTypes.Count > 0)
                {
                    bool isAdded = false;

                    if (mapTypeTags != null)
                    {
                        foreach(TG_MapTypeTag mapTag in mapTypeTags)
                        {
                            foreach(TG_MapTypeTag humanMapTag in humanData.spawnableAtMapTypes)
                            {
                                if (isAdded == false && mapTag == humanMapTag)
                                {
                                    humanTypeToSpawnOnStartList.Add(humanType);
                                    isAdded = true;
                                    // Together with the outer check on isAdded, this break leaves
                                    // both loops once a match is found, so a type is never added
                                    // twice.
                                    break;
                                }
                            }

                            if (isAdded)
                                break;
                        }
                    }
                }
                else
                {
                    humanTypeToSpawnOnStartList.Add(humanType);
                }
            }
        }
    }

    /// <summary>to update all the visual (character movement, position, animation and effect)</summary>
    bool UpdateDefault(float elapsedTime)
    {
        //to update Visual        
        RefreshZombies(elapsedTime);
        RefreshHuman(elapsedTime);

        bloodEffect.UpdateBloodEffect();

        // The timer resets to zero instead of subtracting the interval, so the overshoot is
        // dropped. With a 0.3-second frame and a 0.5 maximum, spawns happen every 0.6 seconds.
        incomingHumanTimer += elapsedTime;
        if (incomingHumanTimer >= incomingHumanTimerMax)
        {
            incomingHumanTimer = 0;
            if (incomingHumanList.Count > 0)
            {
                // The queue is first-in, first-out, and queued humans are always spawned as
                // non-static.
                TG_HumanToSpawnData temp = incomingHumanList[0];
                SpawnHumanByType(temp.humanType, temp.position,false,temp.weaponType);
                incomingHumanList.RemoveAt(0);
            }
        }

        return true;
    }

    void RefreshZombies(float elapsedTime)
    {
        TG_CharacterBase character;
        // Iterates backwards because destroyed zombies are removed from the list during the loop.
        for (int i = zombieList.Count - 1; i >= 0; i--)
        {
            character = zombieList[i];
            if (character != null)
            {
                // A destroyed zombie returns its hp bar to the pool, leaves the list and counts as
                // ZOMBIE_KILLED. Its GameObject is not destroyed here.
                if (character.DestroyFlag)
                {
                    if (character.hpBar != null)
                        AddCharacterHpBarBackToList(character);
                    zombieList.Remove(character);

                    //add the game data statistic
                    TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.ZOMBIE_KILLED, string.Empty), 1);
                }
                else
                {
                    // A dead character is forced into its die state only when the current state is
                    // neither TG_CharStateDie nor a subclass of it, so the die state is entered
                    // once and is not restarted every frame.
                    if (character.IsDead && character.GetCurrentState.GetType() != typeof(TG_CharStateDie) && !character.GetCurrentState.GetType().IsSubclassOf(typeof(TG_CharStateDie)))
                    {
                        character.ChangeState(character.characterData.GetDieState, false, true);
                    }    

                    if(character.updateFunction != null)
                        character.updateFunction(elapsedTime);

                    if (character.hpBar != null)
                    {
                        // The hp bar goes back to the pool as soon as its own update reports
                        // false.
                        if (!character.hpBar.UpdateDefault(elapsedTime))
                            AddCharacterHpBarBackToList(character);
                    }
                }
            }
        }
    }

    void RefreshHuman(float elapsedTime)
    {
        TG_CharacterBase character;
        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            character = humanList[i];
            if (character != null)
            {
                if (character.DestroyFlag)
                {
                    // The cast requires every entry in humanList to be a TG_CharacterHuman. Blood
                    // particles are looked up by the object's name, which SpawnHumanByType makes
                    // unique.
                    bloodEffect.RemoveParticle(((TG_CharacterHuman)character).gameObject.name);
                    if (character.hpBar != null)
                        AddCharacterHpBarBackToList(character);
                    humanList.Remove(character);

                    //Destroy the spawned infected human
                    if (character.IsInfected)
                        Destroy(character.gameObject);
                }
                else
                {
                    if (character.IsDead && character.GetCurrentState.GetType() != typeof(TG_CharStateDie) && !character.GetCurrentState.GetType().IsSubclassOf(typeof(TG_CharStateDie)))
                    {
                        character.ChangeState(character.characterData.GetDieState, false, true);
                    }

                    if (character.updateFunction != null)
                        character.updateFunction(elapsedTime);

                    if (character.hpBar != null)
                    {
                        if (!character.hpBar.UpdateDefault(elapsedTime))
                            AddCharacterHpBarBackToList(character);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Queues a human to be spawned later by UpdateDefault, one per timer interval.
    /// </summary>
    public void AddIncomingHuman(TG_CharacterHumanType humanType, TG_WeaponType weaponType, Vector3 spawnPos)
    {
        incomingHumanList.Add(new TG_HumanToSpawnData(humanType, weaponType, spawnPos));
    }

    public TG_CharacterHuman SpawnHumanByType(TG_CharacterHumanType humanType, Vector3 spawnPos, bool isStatic = false, TG_WeaponType weaponType = TG_WeaponType.None)
    {
        humanPopulation++;
        TG_SO_HumanData humanData = TG_Static.GetHumanByType(humanType);

        // A missing prefab is only logged; execution still continues to Instantiate.
        if (humanData.charaPrefab == null)
            Debug.Log(humanType + " is missing character Prefab!");

        GameObject spawnedChara = Instantiate(humanData.charaPrefab, this.transform, false);
        spawnedChara.transform.localPosition = spawnPos;
        // Appending humanPopulation, already incremented above, gives each human a distinct name
        // such as HUMAN_CasualMan_3.
        spawnedChara.name = "HUMAN_" + humanType + "_" + humanPopulation;

        TG_CharacterHuman spawnedCharaScript = spawnedChara.GetComponent<TG_CharacterHuman>();
        // characterData and isStatic are set before Init so that Init runs with them in place.
        spawnedCharaScript.characterData = humanData;
        spawnedCharaScript.isStatic = isStatic;
        spawnedCharaScript.characterName = humanType.ToString();
        spawnedCharaScript.Init(true);
        //add pins tag
        spawnedCharaScript.seeker.tagPenalties[1] = 9999999;

        // Humans that cannot be infected get the boss material if they are a boss, or
        // humancantInfectedMaterial otherwise, on every SpriteRenderer under their container.
        if (!spawnedCharaScript.humanData.canInfect)
        {
            SpriteRenderer[] rendererList = spawnedCharaScript.container.GetComponentsInChildren<SpriteRenderer>();
            Material mat = spawnedCharaScript.humanData.isBoss ? bossMaterial : humancantInfectedMaterial;
            for (int i = 0; i < rendererList.Length; i++)
            {
                rendererList[i].material = mat;
            }
        }

        // Requires TG_Static.temp to be non-null. Each active event gets a hook on the new human
        // before the weapon is equipped and before New Game Plus modifiers apply.
        int totalEvent = TG_Static.temp.listEvent.Count;
        for (int i = 0; i < totalEvent; i++)
        {
            TG_SO_Event e = TG_Static.temp.listEvent[i];
            e.SpawnHumanFunction(spawnedCharaScript);
        }

        if(weaponType != TG_WeaponType.None)
            spawnedCharaScript.EquipWeapon(weaponType);

        ActivateNewGamePlusFeature(spawnedCharaScript);

        // The spawn statistic here is recorded in every scene, unlike the zombie spawn statistics.
        humanList.Add(spawnedCharaScript);

        TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPAWN_HUMAN, spawnedCharaScript.humanData.humanType.ToString()), 1);

        return spawnedCharaScript;
    }

    /// <summary>
    /// HUMANS_HEALTH adds half of the max health, rounded: 150 gives +75, while 5 gives
    /// RoundToInt(2.5) = 2 because Mathf rounds halves to even. HUMANS_SPEED adds -0.25 to the move
    /// speed.
    /// </summary>
    void ActivateNewGamePlusFeature(TG_CharacterHuman humanScript)
    {
        if (TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.HUMANS_HEALTH))
        {
            int healthMulti = Mathf.RoundToInt(0.5f * humanScript.MaxHealth);
            humanScript.AddMaxHealth(healthMulti);
        }

        if (TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.HUMANS_SPEED))
        {
            float speedMulti = -0.25f;
            humanScript.AddMoveSpeed(speedMulti);
        }
    }

    /// <summary>
    /// Falls back to the generic zombiePrefab when the zombie data has no prefab. Init receives
    /// runSpawnState and is called before characterName is assigned.
    /// </summary>
    public TG_CharacterZombie SpawnZombieByType(TG_CharacterZombieType zombieType, Vector3 spawnPos, bool fromSpell = false, bool runSpawnState = true)
    {
        TG_SO_ZombieData zombieData = TG_Static.GetZombieByType(zombieType);
        GameObject spawnedZombie = null;
        if (zombieData.charaPrefab == null)
            spawnedZombie = Instantiate(zombiePrefab, this.transform, false);
        else
            spawnedZombie = Instantiate(zombieData.charaPrefab, this.transform, false);
        spawnedZombie.transform.localPosition = spawnPos;
        spawnedZombie.name = zombieType.ToString();

        TG_CharacterZombie spawnedZombieScript = spawnedZombie.GetComponent<TG_CharacterZombie>();
        spawnedZombieScript.characterData = zombieData;
        spawnedZombieScript.Init(runSpawnState);
        spawnedZombieScript.characterName = zombieType.ToString();

        int totalEvent = TG_Static.temp.listEvent.Count;
        for (int i = 0; i < totalEvent; i++)
        {
            TG_SO_Event e = TG_Static.temp.listEvent[i];
            e.SpawnZombieFunction(spawnedZombieScript);
        }
        zombieList.Add(spawnedZombieScript);

        // Statistics are skipped in the menu and auto-FPS scenes. Every other spawn adds three
        // counters, and unique zombies add two more.
        if(TG_Static.currentSceneName != "TG_Menu" && TG_Static.currentSceneName != "TG_AutoFPS")
        {
            //add the game data statistic
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPAWN_ZOMBIE, string.Empty), 1);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPAWN_ZOMBIE, spawnedZombieScript.zombieData.zombieType.ToString()), 1);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPAWN_RANDOM_TARGETED_NORMAL_ZOMBIE, spawnedZombieScript.zombieData.zombieType.ToString()), 1);

            if (spawnedZombieScript.zombieData.isUnique)
            {
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPAWN_ZOMBIE_UNIQUE, string.Empty), 1);
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPAWN_RANDOM_TARGETED_SPECIAL_ZOMBIE, spawnedZombieScript.zombieData.zombieType.ToString()), 1);
            }
        }

        return spawnedZombieScript;
    }

    #region HumanRelated
    /// <summary>
    /// Outside the menu and auto-FPS scenes, each death increments deathCount, refreshes the UI as
    /// deaths over total population and records the kill under several keys: one per current map
    /// tag, the continent when a city is set, human type, human ID and killedBy.
    /// </summary>
    public void AddHumanDead(TG_CharacterHuman human)
    {
        if (TG_Static.currentSceneName != "TG_Menu" && TG_Static.currentSceneName != "TG_AutoFPS")
        {
            deathCount++;
            TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateDeathCounter(deathCount, humanPopulation);

            //add the game data statistic
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN, string.Empty), 1);
            for (int i = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapData.mapTypeTags.Count - 1; i >= 0; i--)
            {
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN_IN_MAP_TYPE, TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapData.mapTypeTags[i].ToString()), 1);
            }

            if (TG_Static.temp.currentCity != null)
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN_IN_CONTINENT, TG_Static.temp.currentCity.continentName), 1);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN_TYPE, human.humanData.humanType.ToString()), 1);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN_ID, human.humanData.humanID.ToString()), 1);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN_USE, human.killedBy), 1);

            RegisterKillHumanUseItem(human.killedBy);

            // Civilians are excluded from the KILL_NON_CIVILLIAN counter.
            if (human.humanData.humanID != TG_CharacterHumanID.ID_Civilian)
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_NON_CIVILLIAN, string.Empty), 1);
        }
    }

    /// <summary>
    /// When killedBy exactly matches a TG_SupportItemType name, the kill is also counted under the
    /// KILL_HUMAN_USE key with an empty suffix. Such a kill is then counted both under its item key
    /// and under this shared key.
    /// </summary>
    void RegisterKillHumanUseItem(string killedBy)
    {
        string[] supportItemTypeArray = System.Enum.GetNames(typeof(TG_SupportItemType));

        for (int i = 0; i < supportItemTypeArray.Length; i++)
        {
            if (supportItemTypeArray[i] == killedBy)
            {
                string gameStatKey = TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN_USE, string.Empty);
                TG_Static.gameData.AddGameStatisticProgress(gameStatKey, 1);
                break;
            }
        }
    }
    #endregion

    public void AddInfected()
    {
        infectedCount++;
    }

    #region UIRelated
    /// <summary>
    /// The first call for a character borrows a pooled bar and attaches it 0.38 above and -3 in
    /// front of the character. Later calls reuse it until the refresh loop returns it to the pool.
    /// </summary>
    public void ShowHpBar(TG_CharacterBase character, float deltaHp)
    {
        if (character.hpBar == null)
        {
            character.hpBar = GetHpBar();
            character.hpBar.transform.SetParent(character.transform);
            character.hpBar.transform.localPosition = new Vector3(0, 0.38f, -3);
            character.hpBar.transform.localRotation = Quaternion.identity;
        }

        character.hpBar.ShowBar(character.CurrentHealth, deltaHp, character.MaxHealth);
    }
    #endregion

    #region pool
    /// <summary>
    /// An empty pool is refilled with CreateHpBar(5), which adds six bars. Taking the last element
    /// keeps the removal cheap.
    /// </summary>
    TG_CharacterHpBarController GetHpBar()
    {
        if (hpBarList.Count <= 0)
            CreateHpBar(5);

        int idx = hpBarList.Count - 1;
        TG_CharacterHpBarController hpBar = hpBarList[idx];
        hpBarList.RemoveAt(idx);

        return hpBar;
    }
    /// <summary>
    /// The bar is reparented to the manager, and the character's reference is cleared so its next
    /// ShowHpBar borrows a bar again.
    /// </summary>
    void AddCharacterHpBarBackToList(TG_CharacterBase character)
    {
        hpBarList.Add(character.hpBar);
        character.hpBar.transform.SetParent(this.transform);
        character.hpBar = null;
    }

    void CreateHpBar(int count)
    {
        // Counting down to zero inclusive creates count + 1 bars, each instantiated under the
        // manager and left inactive.
        for (int i = count; i >= 0; i--)
        {
            TG_CharacterHpBarController hpBar = Instantiate(hpBarPrefab, this.transform).GetComponent<TG_CharacterHpBarController>();
            hpBar.gameObject.SetActive(false);
            hpBarList.Add(hpBar);
        }
    }
    #endregion
}
