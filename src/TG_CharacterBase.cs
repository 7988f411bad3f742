/*
 * Implements the abstract base for characters. Init copies a character data asset into stats,
 * clones its state assets into a per-character dictionary and builds the buff and emoticon
 * objects; it must run before updateFunction is called. Each frame, UpdateDefault runs input,
 * interaction timers, attack cooldowns and buffs, then hands control to the current state object.
 * That state drives behaviour through the target-finding, pathfinding, movement and attack helpers
 * here. Path requests go to the A* Seeker asynchronously and return through OnPathComplete, which
 * reports back to the current state. Damage lowers health and leads to Die, which locks the
 * character into a die state through ChangeState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Pathfinding;
using Pathfinding.RVO;
using Pathfinding.RVO.Sampled;
using Pathfinding.RVO.Examples;
using Pathfinding.Util;
using UnityEngine.UI;

/*
 * TG_CharacterBase class is a base class to represent all playable characters in the game.
 * Any extra functions related to every character will be defined in this scripts.
 * 1. Attribute control (Max HP, attack, move, view)
 * 2. State control (Waypoint finding, target finding, target atacking, etc)
 * 3. Status effect (poison, infected, etc)
*/

public abstract class TG_CharacterBase : TG_AttackableObject
{
    /*---------------------------------------------
    | BASE SCRIPTABLE OBJECT CHARACTER DATA
    ---------------------------------------------*/
    [HideInInspector] public TG_SO_CharacterData characterData;
    /// <summary>
    /// Used as the key for the map manager's waypoint lookup in GetRandomDestinationPos.
    /// </summary>
    [HideInInspector] public string characterName;

    /*---------------------------------------------
    | ATTRIBUTE VARIABLES
    ---------------------------------------------*/
    protected float health;
    protected float maxHealth;
    protected float moveSpeed;
    protected float maxMoveSpeed;
    protected float viewDistance;
    /// <summary>
    /// Holds viewDistance squared and is kept in step by the ViewDistance setter, so the target
    /// scans can compare squared distances without taking a square root.
    /// </summary>
    protected float viewDistanceSquare;
    protected float maxViewDistance;
    protected int attackDamage;
    protected int maxAttackDamage;
    protected float attackRange;
    protected float maxAttackRange;
    protected float attackNormalCooldownInit;
    /// <summary>
    /// The cooldown counters only count down, in RefreshAttackDelay. AvaiableToAttack requires the
    /// normal counter to be at or below zero.
    /// </summary>
    protected float attackNormalCooldownCounter;
    protected float attackSpecialCooldownInit;
    /// <summary>
    /// When this counter crosses zero in RefreshAttackDelay, the next attack switches to a special
    /// one.
    /// </summary>
    protected float attackSpecialCooldownCounter;

    /*---------------------------------------------
    | STATUS/TEMPORARY VARIABLES
    ---------------------------------------------*/
    [HideInInspector] public bool isStatic;
    [HideInInspector] public bool isAttacking;
    /// <summary>
    /// Set by Damage and cleared in the next UpdateDefault of a living character, before the
    /// current state updates.
    /// </summary>
    [HideInInspector] public bool isDamaged;
    [HideInInspector] public bool isAnimating;
    protected bool isPanic;
    protected bool hasSpecialAttack;    
    protected bool isInfected;
    protected bool destroyFlag;

    /*---------------------------------------------
    | STATE VARIABLES
    ---------------------------------------------*/
    [HideInInspector] public Dictionary<string, TG_CharStateBaseScriptableObject> stateDictionary;
    [SerializeField] protected TG_CharStateBaseScriptableObject currentState;
    /// <summary>
    /// The attack to perform next. It swaps between the normal state and a random special state as
    /// the special cooldown runs out and restarts.
    /// </summary>
    [HideInInspector] public TG_CharStateAttack currentAttackState;
    TG_CharStateAttack attackNormalState;
    TG_CharStateAttack[] attackSpecialState;
    /// <summary>
    /// Each entry is counted down in UpdateLevelObjectInteraction and removed once its timer
    /// reaches zero.
    /// </summary>
    [HideInInspector] public List<LevelObjectInteractionTimer> levelObjectInteractionTimerList;

    [HideInInspector] public TG_CharacterBase myLeader;

    [Header("Character Vfx")]
    public Animator myAnimator;
    public GameObject container;
    [SerializeField] protected GameObject bloodEffectPrefab;
    protected GameObject spawnedBLoodEffect;
    [HideInInspector] public ParticleSystem bloodEffect;
    [HideInInspector] public TG_ChatBallonController chatBallon;
    [HideInInspector] public List<TG_BuffController> buffList;
    [HideInInspector] public Transform buffContainer;
    [HideInInspector] public SpriteRenderer emoticon;
    [HideInInspector] public Vector3 emoticonInitPos;
    [HideInInspector] public TG_CharacterHpBarController hpBar;

    /*---------------------------------------------
    | TARGET CHARACTER AND LEVEL OBJECT VARIABLE
    ---------------------------------------------*/
    public int lastMapVersionWhenFindingForPath;
    /// <summary>
    /// A list of groups of possible targets, all scanned by GetAndSetNearestTargetCharacter. Init
    /// leaves it empty, so no character target is found until groups are added.
    /// </summary>
    [HideInInspector] public List<List<TG_CharacterBase>> listOfEnemies;
    [HideInInspector] public Transform nearestTargetTransform;
    [SerializeField] protected TG_CharacterBase nearestTargetCharacter;
    /// <summary>
    /// Last known position of the tracked character. Vector3.zero means none, so a target standing
    /// exactly at the origin is treated as no position.
    /// </summary>
    public Vector3 lastTargetPos;
    protected TG_LevelObject nearestTargetLevelObject;
    [HideInInspector] public bool hasNotSeenViolence = true;

    /*---------------------------------------------
    | FOR PATH FINDING
    ---------------------------------------------*/
    [HideInInspector] public Seeker seeker;
    [HideInInspector] public int currentWaypointIndex;
    [HideInInspector] public Vector3 currentWaypointPos;
    [HideInInspector] public Path path;
    /// <summary>
    /// True while a Seeker request is in flight. The DoFind methods refuse to start another until
    /// OnPathComplete clears it.
    /// </summary>
    protected bool isRequestingPath;

    /*---------------------------------------------
    | MOVEMENT AND AIMING VARIABLE
    ---------------------------------------------*/
    [Header("Others")]
    public bool isPlayerControlled;
    /// <summary>
    /// The per-frame driver, called with the elapsed time; Init points it at UpdateDefault.
    /// </summary>
    [HideInInspector] public System.Func<float, bool> updateFunction;
    public Vector3 moveDirection;
    public Vector3 aimDirection;
    /// <summary>
    /// Set by OnPathComplete to the path's final point before the random jitter is added; the flag
    /// below is cleared when a path fails.
    /// </summary>
    [HideInInspector] public Vector3 lastTargetPathfindingPosition;
    [HideInInspector] public bool lastTargetPathfindingPositionIsValid;
    /// <summary>
    /// Filled by AdjustHeight; this class stores these values but does not apply them itself.
    /// </summary>
    protected Quaternion adjustedRotation;
    protected Vector3 adjustedScale;

    /*
    string killedBy marks what has killed the character.
    */
    public string killedBy;

    /*---------------------------------------------
    | STATE MANAGEMENT
    ---------------------------------------------*/
    protected bool isAttackAnimationHit;

    /// <summary>
    /// Order matters here: AdjustHeight, the fresh lists, the state dictionary and the attack
    /// states must all exist before ChangeAttackStateToSpecial runs at the end. characterData must
    /// be assigned before this call. runSpawnState is not read in this body.
    /// </summary>
    public virtual void Init(bool runSpawnState = true)
    {
        AdjustHeight();

        aimDirection = Vector3.right;
        isRequestingPath = false;
        listOfEnemies = new List<List<TG_CharacterBase>>();
        levelObjectInteractionTimerList = new List<LevelObjectInteractionTimer>();
        updateFunction = UpdateDefault;

        if (myAnimator == null)
        {
            myAnimator = GetComponent<Animator>();
        }
        // The animator controller comes from the data asset, so a single prefab can play different
        // characters.
        myAnimator.runtimeAnimatorController = characterData.charaAnimatorController;

        if (seeker == null)
        {
            seeker = GetComponent<Seeker>();
        }

        //initialize states        
        currentState = null;
        // The dictionary is rebuilt before any AddNewState call, because AddNewState writes into
        // it.
        stateDictionary = new Dictionary<string, TG_CharStateBaseScriptableObject>();
        AddNewState(characterData.GetSpawnState);
        AddNewState(characterData.GetIdleState);
        AddNewState(characterData.GetMoveState);
        AddNewState(characterData.GetDieState);

        //cache normal attack, special attack, and special attack array
        attackNormalState = (TG_CharStateAttack)AddNewState(characterData.GetAttackNormalState);
        attackSpecialState = (TG_CharStateAttack[])AddArrayOfState(characterData.GetAttackSpecialStateArray);
        // hasSpecialAttack depends on the single special state in the data, while the random
        // choice in ChangeAttackStateToSpecial draws from the array.
        if (characterData.GetAttackSpecialState == null)
        {
            hasSpecialAttack = false;
        }
        else
        {
            hasSpecialAttack = true;
        }

        //initialize buff container
        buffContainer = new GameObject("BuffContainer").GetComponent<Transform>();
        buffContainer.parent = transform;
        buffContainer.localPosition = new Vector3(0, 0.35f, -0.55f);

        emoticon = Instantiate(TG_GameManager.Instance.charaManager.emoticonPrefab, transform).GetComponent<SpriteRenderer>();
        // The starting local position is kept in emoticonInitPos so the emoticon can be returned
        // to it after it is moved.
        emoticon.transform.localPosition = emoticonInitPos =  new Vector3(0, 0.35f, -0.6f);
        emoticon.gameObject.SetActive(false);

        // initialize status
        isInfected = false;
        isDead = false;
        destroyFlag = false;
        isAnimating = false;        

        // initialize stats
        health = maxHealth = characterData.initHealth;
        // Data speeds are in tiles and are scaled into world units. For example, a data speed of 2
        // becomes 2 × TILE_SIZE world units per unit of elapsedTime.
        moveSpeed = maxMoveSpeed = characterData.initMoveSpeed * TG_Static.TILE_SIZE;
        attackNormalCooldownInit = characterData.initAttackNormalCooldown;
        attackSpecialCooldownInit = characterData.initAttackSpecialCooldown;
        // Assigning through the property also refreshes viewDistanceSquare.
        ViewDistance = maxViewDistance = characterData.initViewDistance * TG_Static.TILE_SIZE;

        // Both cooldown counters start at zero, so the first attack is prepared as a special
        // attack when the character has one, and as a normal attack otherwise.
        ChangeAttackStateToSpecial();
    }

    /// <summary>
    /// Dropping the delegate stops anything that still calls updateFunction from running character
    /// logic while the application shuts down.
    /// </summary>
    void OnApplicationQuit()
    {
        updateFunction = null;
    }

    /// <summary>
    /// Input, interaction timers, cooldowns and buffs advance only while the character is alive.
    /// The current state updates even after death, so a die state can keep running. Always returns
    /// true.
    /// </summary>
    protected virtual bool UpdateDefault(float elapsedTime)
    {
        if (isDead == false)
        {
            CheckMoveDirection(elapsedTime);
            CheckAimDirection(elapsedTime);
            UpdateLevelObjectInteraction(elapsedTime);
            RefreshAttackDelay(elapsedTime);
            UpdateBuff(elapsedTime);
            isDamaged = false;
        }

        // Before the first ChangeState, currentState is null, and only the housekeeping above
        // runs.
        if (currentState != null)
        {
            currentState.UpdateState(elapsedTime);
        }

        return true;
    }

    #region Override functions
    public virtual float MaxHealth
    {
        get
        {
            return maxHealth;
        }
    }

    public virtual float CurrentHealth
    {
        get
        {
            return health;
        }
        set
        {
            health = value;
        }
    }

    public virtual float MoveSpeed
    {
        get
        {
            return moveSpeed;
        }
    }

    /// <summary>
    /// The setter keeps viewDistanceSquare in step. For example, setting 3 stores 9 as the square.
    /// </summary>
    public virtual float ViewDistance
    {
        get
        {
            return viewDistance;
        }
        set
        {
            viewDistance = value;
            viewDistanceSquare = viewDistance * viewDistance;
        }
    }

    public virtual float ViewDistanceSquare
    {
        get
        {
            return viewDistanceSquare;
        }
    }

    public virtual int AttackDamage
    {
        get
        {
            return attackDamage;
        }
    }

    public virtual float AttackRange
    {
        get
        {
            return attackRange;
        }
    }

    /// <summary>
    /// Returns the configured length of the normal cooldown, not the time left on it.
    /// </summary>
    public virtual float AttackCooldown
    {
        get
        {
            return attackNormalCooldownInit;
        }
    }
    #endregion

    #region Public variables getter
    /// <summary>
    /// True for any nonzero direction. MoveCharacter normalizes moveDirection in place, so the
    /// magnitude is 1 or 0 after a move.
    /// </summary>
    public bool IsWalking
    {
        get
        {
            return moveDirection.magnitude > 0;
        }
    }

    public bool IsPanic
    {
        get
        {
            return isPanic;
        }
    }

    public bool IsInfected
    {
        get
        {
            return isInfected;
        }
        set
        {
            isInfected = value;
        }
    }

    public bool IsDead
    {
        get
        {
            return isDead;
        }
        set
        {
            isDead = value;
        }
    }

    public bool DestroyFlag
    {
        get
        {
            return destroyFlag;
        }
        set
        {
            destroyFlag = value;
        }
    }

    public TG_CharacterBase NearestTargetCharacter
    {
        get
        {
            return nearestTargetCharacter;
        }
    }

    public TG_LevelObject NearestTargetLevelObject
    {
        get
        {
            return nearestTargetLevelObject;
        }
    }

    /// <summary>
    /// Prefers the character target over the level object. DoAttackNearestTarget checks the level
    /// object first.
    /// </summary>
    public TG_AttackableObject NearestTarget
    {
        get
        {
            if (nearestTargetCharacter)
            {
                return nearestTargetCharacter;
            }
            if (nearestTargetLevelObject)
            {
                return nearestTargetLevelObject;
            }
            return null;
        }
    }

    public bool IsRequestingPath
    {
        get
        {
            return isRequestingPath;
        }
    }

    public TG_CharStateBaseScriptableObject GetCurrentState
    {
        get
        {
            return currentState;
        }
    }
    #endregion

    #region State function and overrides
    /// <summary>
    /// While dead, the only change allowed is from a state that is not a die state into a
    /// TG_CharStateDie or one of its subclasses; after that every change is ignored. With
    /// addNewState true, a state already in the dictionary is reused by name and a new one is
    /// cloned. With false, the given instance itself is registered without cloning. Switching to
    /// the current state does nothing unless reset is true, in which case it is ended and started
    /// again.
    /// </summary>
    public void ChangeState(TG_CharStateBaseScriptableObject state, bool reset = false, bool addNewState = true)
    {
        bool advancedFlag = true;

        if (IsDead)
        {
            // Reads currentState's type, so a dead character must already have a current state
            // when this is called.
            if (currentState.GetType() != typeof(TG_CharStateDie) && !currentState.GetType().IsSubclassOf(typeof(TG_CharStateDie)))
            {
                if (state != null && (state.GetType() == typeof(TG_CharStateDie) || state.GetType().IsSubclassOf(typeof(TG_CharStateDie))))
                {
                    advancedFlag = true;
                }
                else
                {
                    advancedFlag = false;
                }
            }
            else
            {
                advancedFlag = false;
            }
        }

        // A null state always ends in an exception, whether or not the character is dead.
        if (state == null)
        {
            state = new TG_CharStateBaseScriptableObject();
            throw new Exception(gameObject.name + "state is null");
        }

        if (advancedFlag)
        {
            if (state != null)
            {
                if (addNewState)
                {
                    if (stateDictionary.ContainsKey(state.name))
                    {
                        state = stateDictionary[state.name];
                    }
                    else
                    {
                        state = AddNewState(state);
                    }
                }
                else
                {
                    state = AddNewState(state, false);
                }
            }

            if (currentState != null)
            {
                // Returning here skips both EndState and StartState, so a repeated request does
                // not restart the state.
                if (currentState == state && !reset)
                {
                    return;
                }
                // The old state is ended before the field is switched, so its EndState still sees
                // it as current.
                currentState.EndState();
            }

            currentState = state;
            currentState.StartState(this);
        }
    }

    /// <summary>
    /// Instantiate makes the per-character copy of the asset. The name is restored afterwards
    /// because Unity appends "(Clone)" to instantiated objects, and the dictionary is keyed by the
    /// original name. An existing entry with the same name is overwritten. A null state is returned
    /// unchanged.
    /// </summary>
    protected TG_CharStateBaseScriptableObject AddNewState(TG_CharStateBaseScriptableObject state, bool instantiateNewState = true)
    {
        if (state != null)
        {
            if (instantiateNewState)
            {
                string tempName = state.name;
                state = Instantiate(state);
                state.name = tempName;
            }
            stateDictionary[state.name] = state;
        }
        return state;
    }

    /// <summary>
    /// Clones the array first so the data asset's own array keeps pointing at the shared assets.
    /// Each non-null entry is swapped for the dictionary clone, reusing one that exists. Null
    /// entries stay null, and an empty array is returned as is.
    /// </summary>
    protected TG_CharStateBaseScriptableObject[] AddArrayOfState(TG_CharStateBaseScriptableObject[] stateArray)
    {
        if (stateArray.Length > 0)
        {
            stateArray = (TG_CharStateBaseScriptableObject[])stateArray.Clone();
            int i = 0;
            for (i = 0; i < stateArray.Length; ++i)
            {
                if (stateArray[i] != null)
                {
                    if (stateDictionary.ContainsKey(stateArray[i].name))
                    {
                        stateArray[i] = stateDictionary[stateArray[i].name];
                    }
                    else
                    {
                        stateArray[i] = AddNewState(stateArray[i]);
                    }
                }
            }
        }
        return stateArray;
    }
    #endregion

    #region Movement and Aiming
    /// <summary>
    /// For characters that are not player-controlled, this and CheckMoveDirection do nothing in
    /// this class.
    /// </summary>
    public virtual void CheckAimDirection(float elapsedTime)
    {
        if (isPlayerControlled)
        {
            AimMouseInput(elapsedTime);
        }
    }

    protected virtual void CheckMoveDirection(float elapsedTime)
    {
        if (isPlayerControlled)
        {
            MoveKeyboardInput(elapsedTime);
        }
    }

    protected virtual void AimMouseInput(float elapsedTime)
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // aimDirection is left unnormalized, so its length is the distance from the character to
        // the cursor's world point.
        aimDirection = mousePos - transform.position;
    }

    protected virtual void MoveKeyboardInput(float elapsedTime)
    {
        // Opposite keys cancel: W with S gives zero. W with D gives (1,1,0), which MoveCharacter
        // normalizes to about (0.707,0.707), so diagonal moves keep the same speed.
        moveDirection = Vector3.zero;

        if (Input.GetKey(KeyCode.W))
        {
            moveDirection += Vector3.up;
        }
        if (Input.GetKey(KeyCode.A))
        {
            moveDirection += Vector3.left;
        }
        if (Input.GetKey(KeyCode.S))
        {
            moveDirection += Vector3.down;
        }
        if (Input.GetKey(KeyCode.D))
        {
            moveDirection += Vector3.right;
        }

        MoveCharacter(MoveSpeed * elapsedTime);
    }

    #endregion

    #region Level Object Interaction
    /// <summary>
    /// Several timers may exist for the same object name; nothing here merges duplicates.
    /// </summary>
    public void AddLevelObjectInteractionTimer(string levelObjectName, float timer)
    {
        levelObjectInteractionTimerList.Add(new LevelObjectInteractionTimer(levelObjectName, timer));
    }

    protected virtual void UpdateLevelObjectInteraction(float elapsedTime)
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (int i = levelObjectInteractionTimerList.Count - 1; i >= 0; --i)
        {
            LevelObjectInteractionTimer levelObjectInteraction = levelObjectInteractionTimerList[i];
            // LevelObjectInteractionTimer is a class, so lowering the timer on this local variable
            // changes the entry stored in the list.
            levelObjectInteraction.timer -= elapsedTime;
            if (levelObjectInteraction.timer <= 0)
            {
                levelObjectInteractionTimerList.RemoveAt(i);
            }
        }
    }

    [System.Serializable]
    public class LevelObjectInteractionTimer
    {
        [SerializeField]
        public string levelObjectName;
        [SerializeField]
        public float timer;

        public LevelObjectInteractionTimer(string levelObjectName, float timer)
        {
            this.levelObjectName = levelObjectName;
            this.timer = timer;
        }
    }
    #endregion

    #region Helper function for state
    /// <summary>
    /// Needs a non-null path. Returns true when the index has run past the last waypoint, and also
    /// when the index is exactly 1, the value OnPathComplete starts from.
    /// </summary>
    public bool IsWayPointFinished()
    {
        if (currentWaypointIndex < path.vectorPath.Count)
        {
            if (currentWaypointIndex != 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Normalizes moveDirection in place, so distance is the whole step length; a zero direction
    /// stays zero and the character does not move.
    /// </summary>
    protected void MoveCharacter(float distance)
    {
        moveDirection.Normalize();
        Vector3 position = transform.position + (moveDirection * distance);
        transform.position = position;
    }

    /// <summary>
    /// Drops the character target and falls back to the level object's transform, if there is one,
    /// so nearestTargetTransform never points at a cleared target.
    /// </summary>
    public void ResetNearestTargetCharacter()
    {
        nearestTargetCharacter = null;

        if (nearestTargetLevelObject == null)
        {
            nearestTargetTransform = null;
        }
        else
        {
            nearestTargetTransform = nearestTargetLevelObject.transform;
        }
    }

    public void ResetNearestTargetLevelObject()
    {
        nearestTargetLevelObject = null;

        if (nearestTargetCharacter == null)
        {
            nearestTargetTransform = null;
        }
        else
        {
            nearestTargetTransform = nearestTargetCharacter.transform;
        }
    }

    /// <summary>
    /// Scans every living enemy in every group and keeps the nearest one within view distance.
    /// Unless canPassTroughWall is set, the straight line to it must not cross the wall layer. With
    /// setCharacter false, only the result is returned and the fields stay as they are. Returns
    /// null when nothing qualifies.
    /// </summary>
    public virtual TG_CharacterBase GetAndSetNearestTargetCharacter(bool setCharacter = true, bool canPassTroughWall = false)
    {
        // Before rescanning, the old target's position is saved so DoFindRandomMoveWaypoint can
        // head to where it was last seen.
        if (nearestTargetCharacter)
        {
            lastTargetPos = nearestTargetCharacter.transform.position;
        }

        List<TG_CharacterBase> tempEnemies;
        int i, k, count;

        // The limit shrinks to each accepted squared distance, so a later enemy is taken only if
        // it is strictly closer.
        float tempSquareViewDistance = viewDistanceSquare;
        TG_CharacterBase tempEnemy;
        TG_CharacterBase newTargetCharacter = null;
        Vector3 myPos = transform.position;

        for (i = 0; i < listOfEnemies.Count; ++i)
        {
            tempEnemies = listOfEnemies[i];
            count = tempEnemies.Count;
            for (k = 0; k < count; ++k)
            {
                tempEnemy = tempEnemies[k];
                if (tempEnemy && tempEnemy.IsDead == false)
                {
                    Vector3 offset = tempEnemy.transform.position - myPos;

                    offset.x = Math.Abs(offset.x);
                    offset.y = Math.Abs(offset.y);
                    
                    // A cheap box test on x and y before the squared check. For example, with
                    // viewDistance 3 an enemy at (2,2.5) passes the box, but 4 + 6.25 = 10.25 is
                    // more than 9, so it is rejected.
                    if (offset.x <= viewDistance && offset.y <= viewDistance)
                    {                        
                        float squareDistanceFromPlayer = offset.x * offset.x + offset.y * offset.y;
                                                
                        // Strict comparison, so between two enemies at the same distance the one
                        // met first is kept; z is ignored.
                        if (squareDistanceFromPlayer < tempSquareViewDistance)
                        {
                            if (canPassTroughWall)
                            {
                                newTargetCharacter = tempEnemy;
                                tempSquareViewDistance = squareDistanceFromPlayer;
                            }
                            else
                            {
                                // The raycast is done only for enemies that are already closer,
                                // which keeps the number of linecasts down.
                                RaycastHit2D hit = Physics2D.Linecast(myPos, tempEnemy.transform.position, TG_Static.LAYER_OBSTACLE_WALL);
                                if (hit.collider == null)
                                {
                                    newTargetCharacter = tempEnemy;
                                    tempSquareViewDistance = squareDistanceFromPlayer;
                                }
                            }
                        }
                    }
                }
            }
        }

        // A null result is still written, which clears the character target; the transform then
        // falls back to the level object.
        if (setCharacter)
        {
            this.nearestTargetCharacter = newTargetCharacter;
            if (nearestTargetCharacter)
            {
                nearestTargetTransform = nearestTargetCharacter.transform;
            } //set to levelObject position
            else if (nearestTargetLevelObject)
            {
                nearestTargetTransform = nearestTargetLevelObject.transform;
            } //Clear
            else
            {
                nearestTargetTransform = null;
            }
        }

        tempEnemies = null;
        return newTargetCharacter;
    }

    /// <summary>
    /// Picks the nearest interactable object in view that the subclass accepts through
    /// CheckInteractionToLevelObject and that no wall blocks. Unlike the character scan, a failed
    /// search leaves the current level object target in place.
    /// </summary>
    public TG_LevelObject GetAndSetNearestLevelObject(bool setLevelObjet = true)
    {
        int i;
        int levelObjectInteractableListCount = TG_GameManager.Instance.mapManager.levelObjectInteractableList.Count;
        TG_LevelObject targetLevelObject = null;

        TG_LevelObject tempLevelObject;
        Vector3 offset;
        Vector3 myPos = transform.position;
        RaycastHit2D hit;

        float squareViewDistance = viewDistanceSquare;
        {
            for (i = 0; i < levelObjectInteractableListCount; ++i)
            {
                tempLevelObject = TG_GameManager.Instance.mapManager.levelObjectInteractableList[i];
                offset = tempLevelObject.transform.position - myPos;
                                
                if (Math.Abs(offset.x) <= viewDistance && Math.Abs(offset.y) <= viewDistance)
                {
                    // The squared distance is written onto the shared level object itself, so the
                    // value reflects whichever character scanned it last.
                    tempLevelObject.tempDistToPlayer = offset.x * offset.x + offset.y * offset.y;
                    
                    if (tempLevelObject.tempDistToPlayer < squareViewDistance &&
                        CheckInteractionToLevelObject(tempLevelObject))
                    {
                        hit = Physics2D.Linecast(myPos, tempLevelObject.transform.position, TG_Static.LAYER_OBSTACLE_WALL);
                        
                        if (hit.collider == null)
                        {
                            targetLevelObject = tempLevelObject;
                            squareViewDistance = tempLevelObject.tempDistToPlayer;
                        }
                    }
                }                
            }
        }        

        if (setLevelObjet && targetLevelObject)
        {
            this.nearestTargetLevelObject = targetLevelObject;
            nearestTargetTransform = nearestTargetLevelObject.transform;
            // A found level object replaces the character target outright.
            nearestTargetCharacter = null;
        }

        return targetLevelObject;
    }

    protected abstract bool CheckInteractionToLevelObject(TG_LevelObject levelObject);
    public abstract TG_CharStateBaseScriptableObject GetStateInteractionToLevelObject(TG_LevelObject levelObject);

    /// <summary>
    /// Chooses a destination by priority. First the last seen target position, which is used once
    /// and then cleared. Next a random waypoint if there is no living leader. If the leader is
    /// reachable, a path ending within 0.5 of the leader. Otherwise a random waypoint.
    /// </summary>
    public void DoFindRandomMoveWaypoint()
    {
        Vector3 target;
        if (lastTargetPos != Vector3.zero)
        {
            target = lastTargetPos;
            DoFindPath(target);

            lastTargetPos = Vector3.zero;
        }
        else if (myLeader == null || (myLeader != null && myLeader.IsDead == true))
        {
            target = GetRandomDestinationPos();
            DoFindPath(target);
        }
        else
        {
            target = myLeader.transform.position;
            // The reachability test is run first so the character does not request a proximity
            // path to a leader it cannot reach.
            bool canReachLeader = DoFindPathTest(target);
            if (canReachLeader)
            {
                DoFindPathProximity(target, 0.5f);
            }
            else
            {
                target = GetRandomDestinationPos();
                DoFindPath(target);
            }
        }
    }

    /// <summary>
    /// Waypoints come in tile coordinates and are scaled into world units by TILE_SIZE. The integer
    /// Random.Range excludes its upper bound, so any index from 0 to Count - 1 can be picked.
    /// </summary>
    public Vector3 GetRandomDestinationPos()
    {
        Vector3 target;

        List<Vector3> waypointsList = TG_GameManager.Instance.mapManager.GetWaypointsInTilePos(characterName);
        if ( waypointsList.Count <= 0 ) {
            Debug.Log("error");
        }
        int random = UnityEngine.Random.Range(0, waypointsList.Count);

        target = waypointsList[random] * TG_Static.TILE_SIZE;

        return target;
    }

    /// <summary>
    /// Loads the current waypoint into currentWaypointPos and returns true. Once the index passes
    /// the end, it drops the path, stops movement and returns false. With no path it returns false.
    /// </summary>
    public bool DoGetNextWaypoint()
    {
        if (path != null)
        {
            if (currentWaypointIndex >= path.vectorPath.Count)
            {
                path = null;
                moveDirection = Vector3.zero;
                return false;
            }

            currentWaypointPos = path.vectorPath[currentWaypointIndex];
            return true;
        }

        return false;
    }

    /// <summary>
    /// Steps toward the current waypoint without overshooting. For example, with MoveSpeed 2 and
    /// elapsedTime 0.5 the step limit is 1; if the waypoint is 0.6 away, the character moves 0.6
    /// and the index advances. DoGetNextWaypoint must then be called to load the next point.
    /// </summary>
    public void DoMoveToWaypoint(float elapsedTime)
    {
        moveDirection = currentWaypointPos - transform.position;

        float tempMaxMove = MoveSpeed * elapsedTime;
        float moveDirectionMagnitude = moveDirection.magnitude;
        if (moveDirectionMagnitude <= tempMaxMove)
        {
            tempMaxMove = moveDirectionMagnitude;
            currentWaypointIndex++;
        }

        MoveCharacter(tempMaxMove);
    }

    /// <summary>
    /// Returns false without requesting anything if a request is already in flight. Otherwise the
    /// result arrives later through OnPathComplete.
    /// </summary>
    public bool DoFindPath(Vector3 target)
    {
        if (isRequestingPath == false)
        {
            isRequestingPath = true;
            seeker.StartPath(transform.position, target, OnPathComplete);
            UpdateLastMapVersionWhenFindingPath();

            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the A* library's connectivity check between the nearest graph nodes, which answers
    /// without running a path search.
    /// </summary>
    public bool DoFindPathTest(Vector3 target)
    {
        // Find the node closest to the observer
        var graph = AstarPath.active;
        var node1 = graph.GetNearest(transform.position).node;
        var node2 = graph.GetNearest(target).node;

        bool isPossible = PathUtilities.IsPathPossible(node1, node2);
        if (isPossible == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The proximity ending condition lets the search stop once a node within distance of the
    /// target is reached, instead of needing the target node itself.
    /// </summary>
    public bool DoFindPathProximity(Vector3 target, float distance)
    {
        if (isRequestingPath == false)
        {
            isRequestingPath = true;
            XPath path = XPath.Construct(transform.position, target);
            EndingConditionProximity endingCondition = new EndingConditionProximity(path, distance);
            path.endingCondition = endingCondition;
            seeker.StartPath(path, OnPathComplete);
            UpdateLastMapVersionWhenFindingPath();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requests a FleePath, which the A* library uses to find a path leading away from the target;
    /// aimStrength and spread tune how far and how widely it searches.
    /// </summary>
    public bool DoFindFleePath(Vector3 target)
    {
        if (isRequestingPath == false)
        {
            isRequestingPath = true;

            int radius = 1000;
            FleePath path = FleePath.Construct(transform.position, target, radius);
            path.aimStrength = 1.0f;
            path.spread = 4000;

            Seeker seeker = GetComponent<Seeker>();
            seeker.StartPath(path, OnPathComplete);
            UpdateLastMapVersionWhenFindingPath();
            return true;
        }
        return false;
    }

    /// <summary>
    /// For a character, the path goes to nearestTargetTransform, which the setters keep on that
    /// character. For a level object, the path stops within 0.32 of it. With neither, no request is
    /// made.
    /// </summary>
    public void DoFindPathToNearestTarget()
    {
        if (nearestTargetCharacter)
        {
            DoFindPath(nearestTargetTransform.position);
        }
        else if (nearestTargetLevelObject)
        {
            DoFindPathProximity(nearestTargetLevelObject.transform.position, 0.32f);
        }
    }

    /// <summary>
    /// Clears the in-flight flag first, so the state callback can request a new path at once. On
    /// error, the state is told false and the old path is kept.
    /// </summary>
    protected virtual void OnPathComplete(Path p)
    {
        isRequestingPath = false;
        if (p.error)
        {
            currentState.OnPathComplete(false);
            lastTargetPathfindingPositionIsValid = false;
            return;
        }

        path = p;

        int i = 0;

        // The endpoint is recorded before the jitter below, so it is the exact place the search
        // reached.
        lastTargetPathfindingPosition = path.vectorPath[path.vectorPath.Count - 1];
        lastTargetPathfindingPositionIsValid = true;

        // Each waypoint is shifted by a random amount within ±WAYPOINT_OFFSET on x and y, and z is
        // flattened to 0.
        for (i = path.vectorPath.Count - 1; i >= 0; i--)
        {
            Vector3 temp = path.vectorPath[i];
            temp.y += UnityEngine.Random.Range(-TG_Static.WAYPOINT_OFFSET, TG_Static.WAYPOINT_OFFSET);
            temp.x += UnityEngine.Random.Range(-TG_Static.WAYPOINT_OFFSET, TG_Static.WAYPOINT_OFFSET);
            temp.z = 0;
            path.vectorPath[i] = temp;
        }

        // Movement starts at the second point, skipping the first one the path starts with.
        currentWaypointIndex = 1;
        currentWaypointPos = path.vectorPath[currentWaypointIndex];

        currentState.OnPathComplete(true);
    }

    protected void UpdateLastMapVersionWhenFindingPath()
    {
        lastMapVersionWhenFindingForPath = TG_GameManager.Instance.mapManager.MapVersion;
    }

    /// <summary>
    /// True while no map change has been counted since the last request, so a caller can decide
    /// whether its path is stale.
    /// </summary>
    public bool CheckIfLastMapVersionIsTheNewest()
    {
        return lastMapVersionWhenFindingForPath >= TG_GameManager.Instance.mapManager.MapVersion;
    }
    #endregion

    #region Visual
    protected virtual void AdjustHeight()
    {
        adjustedRotation = new Quaternion();
        adjustedRotation.eulerAngles = new Vector3(315, 0, 0);

        // Rotating 315° on x is a 45° tilt. The square root of 2 is 1/cos(45°), the factor that
        // restores the height a 45° tilt foreshortens.
        adjustedScale = new Vector3(1, Mathf.Sqrt(2), 1);
    }

    /// <summary>
    /// Runs as a coroutine on this component. Each count is one colour a and one colour b, each
    /// held for delaySeconds. For example, the defaults take 4 × 0.1 = 0.4 seconds.
    /// </summary>
    public void Blink(Color a, Color b, int count = 2, float delaySeconds = 0.1f)
    {
        StartCoroutine(DoBlink(a, b, count, delaySeconds));
    }

    IEnumerator DoBlink(Color a, Color b, int count, float delaySeconds)
    {
        if (IsDead == false)
        {
            // The renderers are collected once at the start, so renderers added during the blink
            // are not tinted.
            Component[] tempRenderer = container.GetComponentsInChildren(typeof(Renderer));
            if (tempRenderer != null)
            {
                while (count > 0)
                {
                    //A
                    if (IsDead == false)
                    {
                        if (gameObject != null && tempRenderer != null)
                        {
                            foreach (Renderer x in tempRenderer)
                            {
                                if (gameObject != null)
                                {
                                    if (x != null)
                                    {
                                        x.material.color = a;
                                    }
                                }
                            }

                            // The character may die during this wait, so the alive check at the
                            // top of the loop stops the blink on the next pass by zeroing count.
                            yield return new WaitForSeconds(delaySeconds);

                            //B
                            if (gameObject != null && tempRenderer != null)
                            {
                                foreach (Renderer x in tempRenderer)
                                {
                                    if (gameObject != null)
                                    {
                                        if (x != null)
                                        {
                                            x.material.color = b;
                                        }
                                    }
                                }
                            }

                            count--;

                            yield return new WaitForSeconds(delaySeconds);
                        }
                    }
                    else
                    {
                        count = 0;
                    }
                }

                // The tint is reset to white only if the character is still alive, so a death
                // during the blink leaves the colour alone.
                if (IsDead == false)
                {
                    foreach (Renderer x in tempRenderer)
                    {
                        if (gameObject != null)
                        {
                            if (x != null)
                            {
                                x.material.color = Color.white;
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region VFX, SFX, Buff
    /// <summary>
    /// Ignored for dead characters. The blood effect is created and registered on the first hit,
    /// then replayed. Health is lowered; above zero, the character blinks and shakes. At zero or
    /// below, health is clamped to 0 and Die is called with the given killer, infection chance and
    /// die state. The HP bar is shown in either case.
    /// </summary>
    public override void Damage(
        float val, 
        float infectionChance = 0f, 
        TG_CharStateBaseScriptableObject dieState = null, 
        string damageFrom = "")
    {        
        if (!isDead)
        {                
            isDamaged = true;
            if (TG_Static.bloodEffect) {
                //spawn blood effect if it is not spawned yet
                if (spawnedBLoodEffect == null) {
                    spawnedBLoodEffect = Instantiate(bloodEffectPrefab, transform, false);
                }
                if (bloodEffect == null) {
                    bloodEffect = spawnedBLoodEffect.GetComponent<ParticleSystem>();
                    // Registered with the character manager once, when the particle system is
                    // first looked up.
                    TG_GameManager.Instance.charaManager.bloodEffect.CollectParticleSystem(gameObject.name, gameObject.tag, bloodEffect);
                }

                spawnedBLoodEffect.SetActive(true);
                bloodEffect.Play();
            }

            CurrentHealth -= val;
            if (CurrentHealth > 0)
            {
                Blink(Color.red, Color.white, 2);
                // The shake rotates the container only around z. OnShakeComplete sets the rotation
                // back to identity, so overlapping shakes still end level.
                container.transform.DOShakeRotation(0.5f, new Vector3(0, 0, 30), 100, 90f).OnComplete(OnShakeComplete);
            }
            else
            {
                CurrentHealth = 0;
                Die(damageFrom, infectionChance, dieState: dieState);
            }
            TG_GameManager.Instance.charaManager.ShowHpBar(this, val);
        }
    }

    void OnShakeComplete()
    {
        container.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Walks buffs from the end and stops at the first expired or null entry. At most one buff is
    /// removed per call, and later expired buffs wait for the next frame. Dead characters skip buff
    /// updates altogether.
    /// </summary>
    public void UpdateBuff(float elapsedTime)
    {
        TG_BuffController buff = null;
        int i = 0;
        if (buffList.Count > 0 && !isDead)
        {
            for (i = buffList.Count - 1; i >= 0; --i)
            {
                if(isDead)
                {
                    break;
                }
                else
                {
                    // The bounds check guards against a buff's own update changing the list during
                    // the loop.
                    if (i < buffList.Count && buffList[i] != null)
                    {
                        buff = buffList[i];
                        if (buff != null)
                        {
                            buff.UpdateBuff(elapsedTime);
                            if (buff.timer <= 0)
                            {
                                buff.EndBuff();
                                Destroy(buff.gameObject);
                                buffList.Remove(buff);
                                // The remaining icons are re-laid out right after each removal.
                                RearrangeBuff();
                                break;
                            }
                        }
                        else
                        {
                            buffList.Remove(buff);
                            RearrangeBuff();
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each buff is ended and its object destroyed before the list is replaced with a new, empty
    /// one.
    /// </summary>
    public void RemoveAllBuff()
    {
        for (int i = buffList.Count - 1; i >= 0; --i)
        {
            buffList[i].EndBuff();
            Destroy(buffList[i].gameObject);
        }
        buffList = new List<TG_BuffController>();
    }

    /// <summary>
    /// A left-to-right row: the first icon is at x = -0.05 and each next one is 0.15 further. For
    /// example, three icons sit at -0.05, 0.10 and 0.25.
    /// </summary>
    public void RearrangeBuffOld()
    {
        int totalBuff = buffList.Count;
        float constant = -0.05f;
        for (int i = 0; i < totalBuff; ++i)
        {
            buffList[i].transform.localPosition = new Vector3(constant + (0.15f * i), 0, 0);
        }
    }

    /// <summary>
    /// Spreads icons around the centre using middle indices taken from the count. For example, with
    /// two buffs, middleLeft is 0 and middleRight is 1, so the first icon goes to -0.125 and the
    /// second to 0.025, 0.15 apart.
    /// </summary>
    public void RearrangeBuff()
    {
        int totalBuff = buffList.Count;
        float constantLeft = -0.05f;
        float constantRight = -0.05f;
        int middleLeft = totalBuff / 2;
        int middleRight = totalBuff / 2;

        float offSet = 0.15f;

        if (totalBuff % 2 == 0)
        {
            middleLeft -= 1;
            constantLeft = -0.125f;
            constantRight = 0.025f;
        }

        for (int i = 0; i < totalBuff; ++i)
        {

            if (i <= middleLeft)
            {
                buffList[i].transform.localPosition = new Vector3(constantLeft + ((middleLeft - i) * offSet), 0, 0);
            }
            else
            {
                buffList[i].transform.localPosition = new Vector3(constantRight + ((i - middleRight) * offSet), 0, 0);
            }
        }
    }

    /// <summary>
    /// Searches from the end, so with duplicates of a type it returns the one added last. Returns
    /// null if none matches.
    /// </summary>
    public TG_BuffController GetBuff(TG_BuffType buffType)
    {
        for (int i = buffList.Count - 1; i >= 0; --i)
        {
            if (buffList[i].buffType == buffType)
            {
                return buffList[i];
            }
        }
        return null;
    }

    #endregion

    #region Attack

    /// <summary>
    /// The normal counter only counts down here. The special counter also switches the attack state
    /// once, on the frame it reaches zero.
    /// </summary>
    protected virtual void RefreshAttackDelay(float elapsedTime)
    {
        if (attackNormalCooldownCounter > 0)
        {
            attackNormalCooldownCounter -= elapsedTime;
        }

        if (attackSpecialCooldownCounter > 0)
        {
            attackSpecialCooldownCounter -= elapsedTime;
            if (attackSpecialCooldownCounter <= 0)
            {
                ChangeAttackStateToSpecial();
            }
        }
    }

    protected void ChangeAttackStateToNormal()
    {
        currentAttackState = attackNormalState;
        currentAttackState.PrepareAttack(this);
    }

    /// <summary>
    /// Picks any entry of the special array, since the integer Random.Range excludes Length.
    /// Without a special attack, it falls back to the normal attack.
    /// </summary>
    protected void ChangeAttackStateToSpecial()
    {
        if (hasSpecialAttack)
        {
            int randomIndex = UnityEngine.Random.Range(0, attackSpecialState.Length);
            currentAttackState = attackSpecialState[randomIndex];
            currentAttackState.PrepareAttack(this);
        }
        else
        {
            ChangeAttackStateToNormal();
        }
    }

    protected void ResetAttackNormalCooldown()
    {
        attackNormalCooldownCounter = attackNormalCooldownInit;
    }

    /// <summary>
    /// Restarts the special countdown and makes the next attack a normal one until
    /// RefreshAttackDelay switches back.
    /// </summary>
    protected void ResetAttackSpecialCooldown()
    {
        attackSpecialCooldownCounter = attackSpecialCooldownInit;
        ChangeAttackStateToNormal();
    }

    protected virtual void AttackCharacterOverride(TG_CharacterBase target) { }
    protected virtual void AttackLevelObjectOverride(TG_LevelObject target) { }

    /// <summary>
    /// Marks the character as attacking before the subclass override runs, so AvaiableToAttack
    /// refuses a second attack until OnAttackDone. Fails for a missing or dead target, or while on
    /// cooldown.
    /// </summary>
    public bool DoAttackCharacter(TG_CharacterBase target)
    {
        if (AvaiableToAttack() && target && !target.IsDead)
        {
            isAttacking = true;
            AttackCharacterOverride(target);
            return true;
        }
        return false;
    }

    public bool DoAttackLevelObject(TG_LevelObject target)
    {
        if (AvaiableToAttack() && target && !target.isDead)
        {
            isAttacking = true;
            AttackLevelObjectOverride(target);
            return true;
        }
        return false;
    }

    public virtual bool CanAttack
    {
        get
        {
            return currentAttackState != null;
        }
    }

    /// <summary>
    /// All three must hold: normal cooldown over, no attack in progress, no animation playing.
    /// </summary>
    public virtual bool AvaiableToAttack()
    {
        return attackNormalCooldownCounter <= 0 && !isAttacking && !isAnimating;
    }

    /// <summary>
    /// A level object target takes priority over a character here. With neither, DoAttackCharacter
    /// gets null and returns false.
    /// </summary>
    public bool DoAttackNearestTarget()
    {
        if (NearestTargetLevelObject != null)
        {
            return DoAttackLevelObject(NearestTargetLevelObject);
        }
        return DoAttackCharacter(NearestTargetCharacter);
    }

    protected virtual void OnAttackAnimationStart(bool isAtacking = false)
    {
        isAnimating = true;
        isAttacking = isAtacking;
    }

    /// <summary>
    /// Sets a one-shot flag that GetAndResetIsAttackAnimationHit reads and clears, so each hit is
    /// consumed once.
    /// </summary>
    protected virtual void OnAttackHit()
    {
        isAttackAnimationHit = true;
    }

    /// <summary>
    /// Ends the attack and starts the normal cooldown. If this attack ran while the special was
    /// ready, the special cooldown restarts and the next attack becomes normal.
    /// </summary>
    public virtual void OnAttackDone()
    {
        isAnimating = false;
        isAttacking = false;

        if (hasSpecialAttack && attackSpecialCooldownCounter <= 0 )
        {
            ResetAttackSpecialCooldown();
        }
        ResetAttackNormalCooldown();
    }

    public virtual void AnimateEndAttack() { }

    public virtual void DoIdleAnimation() { }

    public virtual void StopIdleAnimation() { }

    public void ResetIsAttackAnimationHit()
    {
        isAttackAnimationHit = false;
    }

    public bool GetAndResetIsAttackAnimationHit()
    {
        if (isAttackAnimationHit)
        {
            isAttackAnimationHit = false;
            return true;
        }
        return false;
    }

    #endregion

    #region Calculation

    /// <summary>
    /// Points aimDirection at the target on the XY plane and returns the distance, or -1 with
    /// aimDirection unchanged when there is no target.
    /// </summary>
    public float DoLookAt(Transform target)
    {
        float distanceToTarget = -1;
        if (target)
        {
            Vector3 targetPos = target.position;
            Vector3 myPos = transform.position;
            aimDirection = targetPos - myPos;
            aimDirection.z = 0;
            distanceToTarget = aimDirection.magnitude;
        }
        return distanceToTarget;
    }

    public float DoLookAtNearestTarget()
    {
        return DoLookAt(nearestTargetTransform);
    }

    #endregion

    #region Death Control
    /// <summary>
    /// Runs only once per life. It records the killer, rolls infection, marks the character dead,
    /// clears buffs, optionally spawns debris, darkens the renderers and enters the die state.
    /// isDead must be set before ChangeState, so that ChangeState's dead-guard admits only die
    /// states.
    /// </summary>
    public virtual void Die(
        string damageFrom, 
        float infectionChance = 0.0f, 
        bool canInfect = true,
        TG_CharStateBaseScriptableObject dieState = null)
    {
        if (!isDead)
        {
            killedBy = damageFrom;
            // Random.Range(0,1) on floats is compared with the chance. For example, 0.25 infects
            // about a quarter of the time, and 0 never infects. canInfect false blocks infection
            // whatever the chance.
            isInfected = (UnityEngine.Random.Range(0.0f, 1.0f) < infectionChance && canInfect) ? true : false;
            if (isInfected)
            {
                TG_GameManager.Instance.charaManager.AddInfected();
            }

            isDead = true;            
            RemoveAllBuff();
            // With no die state given, the data asset's die state is used, so dieState is never
            // null below.
            if (dieState == null)
            {
                dieState = characterData.GetDieState;
            }

            // Debris depends on both the blood setting and the die state's name; other die states
            // spawn nothing here.
            if (TG_Static.bloodEffect) {
                if (dieState.name == "TG_CharStateDie_ExplosionHuman") {
                    if (TG_SettingMenu.avaiableBloodColorList[TG_Static.bloodColorIndex] == TG_Static.humanBloodColor)
                    {
                        //create blood splatter sprite on the map
                        TG_GameManager.Instance.bulletManager.SpawnFlyingDebris(
                            this.gameObject.transform.position, 
                            TG_Static.defaultHumanBloodSprites, 
                            5f, 
                            5,
                            TG_BulletController.Type.Blood);
                        TG_GameManager.Instance.mapManager.SpawnGroundDebris(
                            this.gameObject.transform.position, 
                            1, 
                            1, 
                            TG_Static.defaultHumanBloodSprites);
                    }

                    //create body parts on the map
                    TG_GameManager.Instance.bulletManager.SpawnFlyingDebris(
                         this.gameObject.transform.position,
                        TG_Static.defaultBodyPartHumanSprites,
                        5f,
                        2,
                        TG_BulletController.Type.BodyPart,
                        false,
                        false
                        );

                }
                else if (dieState.name == "TG_CharStateDie_ExplosionZombie")
                {
                    //create blood splatter sprite on the map
                    TG_GameManager.Instance.bulletManager.SpawnFlyingDebris(
                        this.gameObject.transform.position,
                        TG_Static.defaultZombieBloodSprites,
                        5f,
                        5,
                        TG_BulletController.Type.Blood);
                    TG_GameManager.Instance.mapManager.SpawnGroundDebris(
                        this.gameObject.transform.position,
                        1,
                        1,
                        TG_Static.defaultZombieBloodSprites);

                    //create body parts on the map
                    TG_GameManager.Instance.bulletManager.SpawnFlyingDebris(
                        this.gameObject.transform.position,
                        TG_Static.defaultBodyPartHumanSprites,
                        5f,
                        2,
                        TG_BulletController.Type.BodyPart,
                        false,
                        false,
                        new List<string>() { "human" });
                }
            }          

            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers)
            {
                // Every child renderer's material is given the same grey occlude colour and loses
                // the CHARACTER_ALIVE keyword.
                renderer.material.SetColor("_OccludeColor", new Color(0.2f, 0.2f, 0.2f));
                renderer.material.DisableKeyword("CHARACTER_ALIVE");
            }

            // These two die states are entered with reset, so they restart even if they are
            // already the current state.
            if (dieState.name == "TG_CharStateDie_HumanThrown")
            {
                ChangeState(dieState, reset: true);
            }
            else if (dieState.GetType() == typeof(TG_CharStateDie_Poison))
            {
                ChangeState(dieState, reset: true);
            }
            else
            {
                ChangeState(dieState);
            }
        }
    }
    #endregion

    public virtual void SetHasSeenViolence()
    {
        hasNotSeenViolence = false;
    }

    public void HideEmoticonContainer()
    {
        emoticon.gameObject.SetActive(false);
    }

    public void HideBuffContainer()
    {
        buffContainer.gameObject.SetActive(false);
    }

    public void AddAttackDamage(int value)
    {
        attackDamage += value;
    }

    public void AddMoveSpeed(float value)
    {
        moveSpeed += value;
    }

    /// <summary>
    /// Keeps the health fraction when the maximum changes. For example, with 50 of 100 and a bonus
    /// of 20, the ratio 0.5 gives 60 of 120.
    /// </summary>
    public void AddMaxHealth(int value)
    {
        float healthRatio = health / maxHealth;
        maxHealth += value;
        health = maxHealth * healthRatio;
    }
}
