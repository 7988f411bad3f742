/*
 * Human characters extend the shared character base with stats from a human data asset, zombies as
 * enemies, panic, screaming, weapon cooldown, coin drops and boss handling. Init copies the data
 * values and equips any starting weapon, then UpdateDefault updates the head and calls CheckPanic.
 * CheckPanic decides from health, attack ability, weapon and having seen violence whether the
 * human panics. Damage restarts the panic timer and halves support-item damage to bosses, and Die
 * drops coins and records the death except in the menu and auto-FPS scenes. Subclasses fill in
 * weapon equipping, head updates and panic sprites through empty virtual hooks.
 */
using System.Collections;
using UnityEngine;

using static TG_Static;

public class TG_CharacterHuman : TG_CharacterBase
{
    [Header("Human Stats")]
    public TG_SO_HumanData humanData;
    public TG_WeaponBase weapon = null;

    /// <summary>
    /// Seconds left until the weapon may attack again. ResetWeaponCooldown sets it,
    /// RefreshAttackDelay reduces it, and AvaiableToAttack requires it to be at zero or below.
    /// </summary>
    protected float weaponCooldownCounter;

    protected int coinDrop;

    protected float confuseTime;

    /// <summary>
    /// Health fraction at or below which panic is considered. panicTimer is how long a hit forces
    /// panic, and panicTimerCounter counts that down inside CheckPanic.
    /// </summary>
    protected float panicThreshold;
    protected float panicTimer;
    protected float panicTimerCounter;

    public TG_RandomValueFloat initScreamTimer;
    private float screamTimerCounter;

    public SpriteRenderer shadowRenderer;

    protected bool canFightWithoutWeapons;

    public GameObject bossTag;

    public override void Init(bool runSpawnState = true)
    {
        base.Init(runSpawnState);

        // The cast requires characterData to be a TG_SO_HumanData; any other type throws
        // InvalidCastException.
        humanData = (TG_SO_HumanData)characterData;

        coinDrop = humanData.initCoinDrop + TG_StatsModifier.CalculateExtraCoinDrop();

        confuseTime = humanData.initConfuseTime;

        panicThreshold = humanData.initPanicTreshold;
        panicTimer = humanData.initPanicTimer;
        panicTimerCounter = 0.0f;

        listOfEnemies.Add(TG_GameManager.Instance.charaManager.zombieList);

        // The first scream waits a random interval, like the later ones.
        screamTimerCounter = initScreamTimer.randomResult;

        if (humanData.initialWeaponType != TG_WeaponType.None)
            EquipWeapon(TG_WeaponManager.Instance.GetWeapon(humanData.initialWeaponType));

        canFightWithoutWeapons = humanData.canFightWithoutWeapons;
    }
    public virtual void Start()
    {
    }

    public float ConfuseTime { get => confuseTime; }
    public void AddConfuseTime(float value) { confuseTime += value; }
    /// <summary>
    /// Mathf.RoundToInt sends halves to the even integer, so 7 coins times 1.5 is 10.5 and becomes
    /// 10.
    /// </summary>
    public void ChangeCoinDrop(float multiplier) { int newCoinDrop = Mathf.RoundToInt(coinDrop * multiplier); coinDrop = newCoinDrop; }
    public int GetCoinDrop() { return coinDrop; }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.TransformPoint(this.aimDirection), 0.1f);

    }

    public virtual void EquipWeapon(TG_WeaponBase weaponData) { }
    public virtual void EquipWeapon(TG_WeaponType weaponType) { }
    #region :::::: Panic
    public void ShowPanicIcon()
    {
        if (gameObject.activeSelf)
            StartCoroutine(DoShowPanicIcon());
    }
    IEnumerator DoShowPanicIcon()
    {
        TG_GameManager.Instance.chatManager.ShowEmoticon(this, TG_ChatManager.EmoticonType.Panic);
        yield return new WaitForSeconds(1);
        HideEmoticonContainer();
    }
    public void CheckPanic()
    {
        // isPanic is cleared on every call, so panic lasts only while a branch below sets it
        // again. With health above the threshold and attacking possible, the human stays calm.
        isPanic = false;

        // Health 30 of 100 with a threshold of 0.3 gives 0.3, which enters this branch; the panic
        // timer only counts down while this condition holds.
        if (CanAttack == false || (this.health / this.humanData.initHealth) <= panicThreshold)
        {
            if (panicTimerCounter > 0.0f)
            {
                panicTimerCounter -= Time.deltaTime;
                isPanic = true;
            }
            else
            {
                // Can fight at close range if has weapon:
                if (weapon != null)
                {
                    isPanic = false;
                }
                // No weapon, when a zombie is close he is marked panic
                else
                {
                    if (canFightWithoutWeapons)
                        isPanic = false;
                    else
                    {
                        // Unarmed humans who cannot fight panic only when a nearest target exists
                        // and they have seen violence.
                        if (nearestTargetCharacter && !hasNotSeenViolence)
                            isPanic = true;
                        else
                            isPanic = false;
                    }
                }
            }
        }

        ModifySpriteForPanic();

        // screaming
        if (isPanic == true)
        {
            // The scream countdown runs only while panicking, so calm periods pause it rather than
            // reset it.
            screamTimerCounter -= Time.deltaTime;
            if (screamTimerCounter <= 0.0f)
            {
                screamTimerCounter = initScreamTimer.randomResult;

                if (humanData.gender == Gender.FEMALE)
                {
                    TG_AudioManager.Instance.PlayAudioFemaleScream();
                }
                else if (humanData.gender == Gender.MALE)
                {
                    TG_AudioManager.Instance.PlayAudioMaleScream();
                }
            }
        }

        // handlig animation:
        myAnimator.SetBool("isPanic", isPanic);
    }
    public virtual void ModifySpriteForPanic()
    {

    }
    public virtual void ModifySpriteForUnPanic()
    {

    }
    #endregion



    #region :::: virtual state behaviors
    protected override void CheckMoveDirection(float elapsedTime)
    {
        base.CheckMoveDirection(elapsedTime);
    }

    protected override bool UpdateDefault(float elapsedTime)
    {
        // During the dance state the animator is switched off and only the head still updates. The
        // base update, mouse attacks and panic checks are skipped.
        if (TG_GameManager.Instance.gameState == GameState.MIKEJACKDANCE)
        {

            if (myAnimator.enabled)
                myAnimator.enabled = false;
            if (!isPanic)
            {
                UpdateHead(elapsedTime);
            }

        }
        else
        {


            base.UpdateDefault(elapsedTime);
            // Player-controlled humans attack on a left click with no target.
            if (isPlayerControlled)
                if (Input.GetMouseButtonDown(0))
                    AttackCharacterOverride(null);



            // Update Head
            if (!isPanic)
            {
                UpdateHead(elapsedTime);
            }


            // check panick
            if (!this.isDead)
            {
                // handle animation speed
                if (!myAnimator.enabled)
                    myAnimator.enabled = true;

                // Panic is checked, and the animator turned back on, only for living humans
                // outside the dance state.
                CheckPanic();
            }
        }

        return true;
    }

    protected virtual void UpdateHead(float elapsedTime) { }
    #endregion

    #region Attacking
    public override bool AvaiableToAttack()
    {
        return base.AvaiableToAttack() && weaponCooldownCounter <= 0.0f;
    }
    protected void ResetWeaponCooldown()
    {
        if (weapon != null)
            this.weaponCooldownCounter = weapon.coolDown;
    }
    protected override void RefreshAttackDelay(float elapsedTime)
    {
        base.RefreshAttackDelay(elapsedTime);

        if (weaponCooldownCounter > 0.0f)
            weaponCooldownCounter -= elapsedTime;
    }
    #endregion

    #region Die
    public override void Die(string killedBy, float infectionChance = 0.0f, bool canInfect = true, TG_CharStateBaseScriptableObject dieAnimation = null)
    {
        // The canInfect argument is replaced by the value from the human data.
        canInfect = humanData.canInfect;
        TG_GameManager.Instance.CheckBossDeath(humanData);
        base.Die(killedBy, infectionChance, canInfect, dieAnimation);

        HideBossTag();

        // Scene names are compared exactly; in these two scenes no coins drop and no death is
        // recorded.
        if (TG_Static.currentSceneName != "TG_Menu" && TG_Static.currentSceneName != "TG_AutoFPS")
        {
            DropCoin();

            TG_GameManager.Instance.charaManager.AddHumanDead(this);
        }
    }

    public void DropCoin()
    {
        TG_GameManager.Instance.coinManager.DropCoins(transform.position, coinDrop);
    }
    #endregion

    protected virtual void AttackSomething(TG_AttackableObject target) { }

    public override void Damage(float val, float infectionChance = 0.0f, TG_CharStateBaseScriptableObject dieState = null,string damageFrom = "")
    {
        TG_AudioManager.Instance.PlayAudioHit();
        ResetPanicTimer();


        


        if (humanData.isBoss) {
            bool getThisDmg = false;

            // damageFrom is checked against the name of every TG_SupportItemType value. A match
            // halves and floors the damage, so 7 becomes 3.
            foreach (TG_SupportItemType _getDmgType in System.Enum.GetValues(typeof(TG_SupportItemType)))
            {
                if (damageFrom == _getDmgType.ToString()) { getThisDmg = true; }
            }
            if (getThisDmg)
            {
                val = Mathf.Floor(val / 2);
            }

        }
        base.Damage(val ,infectionChance, dieState , damageFrom);
    }

    public void ResetPanicTimer()
    {
        // The timer only restarts once it has expired, so repeated hits during panic do not extend
        // it.
        if (panicTimerCounter <= 0.0f)
            panicTimerCounter = panicTimer;
    }
    public override void SetHasSeenViolence()
    {
        // Zeroing the seeker's penalty for the Violence tag stops pathfinding from adding extra
        // cost to nodes with that tag.
        seeker.tagPenalties[(int)TagPenalty.Violence] = 0;
        base.SetHasSeenViolence();
    }
    protected override bool CheckInteractionToLevelObject(TG_LevelObject levelObject)
    {
        return levelObject.GetNumAvaiableInteractionSlot() > 0;
    }
    public override TG_CharStateBaseScriptableObject GetStateInteractionToLevelObject(TG_LevelObject levelObject)
    {
        return levelObject.GetRandomInteractionCharState();
    }

    public void CreateBossTag()
    {
        bossTag = Instantiate(TG_GameManager.Instance.bossTagPrefab, container.transform.parent);
    }
    public void HideBossTag()
    {
        if (bossTag != null)
        {
            bossTag.SetActive(false);
        }
    }
    public bool CheckIfBoss()
    {
        // Boss status depends only on the tag object existing, so a tag hidden by HideBossTag
        // still counts.
        if (bossTag != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
