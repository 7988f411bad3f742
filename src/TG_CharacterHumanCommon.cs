/*
 * A regular human built from separate body, head, arm and weapon sprites. Init sets sprites from
 * the human data, builds the idle animation list and picks a starting state, while Start starts
 * the head counters. CheckAimDirection turns the arm toward the aim, mirrors the parts to face
 * left or right and stacks their sorting orders, and HeadExpression picks the head sprite. Attacks
 * need a weapon: melee swings the arm with tweens around the hit, ranged weapons hit at once, and
 * OnAttackDone resets the arm and the cooldown. Idle animations are picked at random, with weights
 * that shrink each time one is used.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

using static TG_Static;

public class TG_CharacterHumanCommon : TG_CharacterHuman
{
    /// <summary>
    /// Every idle animation starts at this weight, and each time one is picked its weight drops by
    /// def_weight_modifier.
    /// </summary>
    const int def_random_weight = 100;
    const int def_weight_modifier = 10;
    #region :::::Vfx & Sfx Setting
    [Header("Vfx & Sfx Setting")]

    [SerializeField]
    protected TG_RandomValueFloat initHeadIdleAnimInterval;
    protected float headIdleAnimIntervalCounter;

    [SerializeField]
    protected float initHeadChangeInterval;
    [SerializeField]
    protected float headChangeIntervalCounter;

    /// <summary>
    /// The index is 1 while the idle countdown runs and 0 once it expires, so
    /// headFrontNormalSprites needs at least two entries.
    /// </summary>
    protected int headSpriteIndex;
    #endregion

    [Header("Idle Anim")]
    [SerializeField]
    protected GameObject idleAnimationGo = null;
    protected Animator idleAnimator = null;
    protected List<IdleAnimation> idleAnimations = null;
    protected SpriteRenderer idleAnimationSpriteRenderer = null;
    protected Vector3 idleAnimationPos;

    [Header("Body Parts")]
    public GameObject armParent;
    protected Vector3 armParentPosition;
    /// <summary>
    /// Mirrored arm position, used when the character faces left.
    /// </summary>
    protected Vector3 armParentPositionFlip;
    public GameObject head;

    [Header("Renderers")]
    public SpriteRenderer bodyRenderer;
    public SpriteRenderer headRenderer;
    public SpriteRenderer armRenderer;

    protected SpriteRenderer itemRenderer;


    #region ::::::::::: Initialization
    public override void Init(bool runSpawnState = true)
    {
        base.Init(runSpawnState);

        // Human positioning stuff
        this.armParentPosition = this.armParent.transform.localPosition;
        this.armParentPositionFlip = this.armParentPosition;
        this.armParentPositionFlip.x *= -1;

        bodyRenderer.sprite = humanData.bodyFrontNormalSprite;
        headRenderer.sprite = humanData.headFrontNormalSprites[0];
        armRenderer.sprite = humanData.armSprite;

        InitIdleAnimation();

        if (humanData.GetSpawnState == null)
        {
            // A non-static human without a spawn state starts moving with 70% chance and otherwise
            // idles.
            if (!isStatic && UnityEngine.Random.value < 0.7f)
                ChangeState(humanData.GetMoveState, false);
            else
                ChangeState(humanData.GetIdleState, false);
        }
        else
            ChangeState(humanData.GetSpawnState, false);
    }
    public override void Start()
    {
        base.Start();

        // The head counters start here rather than in Init.
        headChangeIntervalCounter = initHeadChangeInterval;
        headIdleAnimIntervalCounter = initHeadIdleAnimInterval.randomResult;
    }
    #endregion
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.TransformPoint(this.aimDirection), 0.1f);

    }

    #region :::: Sprite Visual
    public override void ModifySpriteForPanic()
    {
        // The weapon and arm are hidden while panicking and shown again once calm.
        if (itemRenderer)
            itemRenderer.gameObject.SetActive(!isPanic);

        if (armRenderer)
            armRenderer.gameObject.SetActive(!isPanic);
    }
    #endregion

    #region ::: Attacking
    public override float AttackRange
    {
        get
        {
            // Weapon range is in tiles, so 3 tiles gives 3 × TILE_SIZE; having no weapon gives
            // zero range.
            if (weapon)
                return weapon.range * TG_Static.TILE_SIZE;
            else
                return 0.0f;
        }
    }
    #endregion

    #region :: Setting Items
    public override void EquipWeapon(TG_WeaponType weaponType)
    {
        EquipWeapon(TG_WeaponManager.Instance.GetWeapon(weaponType));
    }
    public override void EquipWeapon(TG_WeaponBase weaponData)
    {
        // The previous weapon is destroyed first, so only one weapon hangs from the arm.
        if (weapon != null)
        {
            Destroy(weapon.gameObject);
            itemRenderer = null;
        }

        // Parenting to the arm renderer makes the weapon follow the arm's melee swing tweens.
        weapon = Instantiate(weaponData.gameObject, armRenderer.transform).GetComponent<TG_WeaponBase>();
        weapon.gameObject.transform.localPosition = new Vector3(0.05f, 0.06f, 0.00f);
        weapon.gameObject.transform.rotation = armParent.transform.rotation;
        itemRenderer = weapon.GetComponent<SpriteRenderer>();
    }
    #endregion

    #region :::: Head / Face Mood
    protected override void UpdateHead(float elapsedTime)
    {
        HeadExpression(elapsedTime);
    }
    protected void HeadExpression(float elapsedTime)
    {
        // Facing up shows the back of the head and restarts both counters; walking does the same
        // with the first front sprite.
        if (this.aimDirection.y > 0)
        {
            this.headRenderer.sprite = this.humanData.headBackNormalSprite;
            this.headChangeIntervalCounter = this.initHeadChangeInterval;
            this.headIdleAnimIntervalCounter = this.initHeadIdleAnimInterval.randomResult;
        }
        else if (this.moveDirection.magnitude > 0.0f)
        {
            this.headRenderer.sprite = this.humanData.headFrontNormalSprites[0];
            this.headChangeIntervalCounter = this.initHeadChangeInterval;
            this.headIdleAnimIntervalCounter = this.initHeadIdleAnimInterval.randomResult;
        }
        else
        {
            // Standing still and facing front, sprite 1 shows until the idle countdown ends, then
            // sprite 0 shows for initHeadChangeInterval, then both counters restart. With 2 s and
            // 0.2 s, that is 2 s of sprite 1 followed by 0.2 s of sprite 0.
            this.headSpriteIndex = 1;

            this.headIdleAnimIntervalCounter -= elapsedTime;
            if (this.headIdleAnimIntervalCounter <= 0.0f)
            {
                this.headSpriteIndex = 0;
                this.headChangeIntervalCounter -= elapsedTime;
                if (this.headChangeIntervalCounter <= 0.0f)
                {
                    this.headChangeIntervalCounter = this.initHeadChangeInterval;
                    this.headIdleAnimIntervalCounter = this.initHeadIdleAnimInterval.randomResult;
                }
            }

            this.headRenderer.sprite = this.humanData.headFrontNormalSprites[this.headSpriteIndex];
        }
    }
    #endregion

    #region :::: Body Part Aiming
    public override void CheckAimDirection(float elapsedTime)
    {
        base.CheckAimDirection(elapsedTime);
        aimDirection.z = -10;
        Quaternion rot = Quaternion.LookRotation((-this.aimDirection), Vector3.forward);

        if (isAnimating == false)
        {
            this.armParent.transform.localRotation = rot;
        }

        myAnimator.SetFloat("inputX", aimDirection.x);
        myAnimator.SetFloat("inputY", aimDirection.y);

        // An aim x of exactly zero counts as facing left, the opposite of the big boss.
        if (this.aimDirection.x > 0)
        {
            this.bodyRenderer.flipX = false;
            this.headRenderer.flipX = false;
            Vector3 flip = this.armParent.transform.localScale;
            flip.x = 1;
            this.armParent.transform.localScale = flip;
            this.armParent.transform.localPosition = this.armParentPosition;
        }
        else
        {
            this.bodyRenderer.flipX = true;
            this.headRenderer.flipX = true;
            Vector3 flip = this.armParent.transform.localScale;
            flip.x = -1;
            this.armParent.transform.localScale = flip;
            this.armParent.transform.localPosition = this.armParentPositionFlip;

        }

        // Check Sort Order
        int mySort = TG_MapManager.ConvertPosYToZIndex(transform.localPosition.y);
        // Facing down, the layers go body, weapon, arm, head; facing up, the head drops behind the
        // body. The idle animation is always on top at +5 and the shadow sits at the row's base.
        if (aimDirection.y <= 0.0f)
        {
            bodyRenderer.sortingOrder = 1 + mySort;
            if (itemRenderer != null)
                itemRenderer.sortingOrder = 2 + mySort;
            armRenderer.sortingOrder = 3 + mySort;
            headRenderer.sortingOrder = 4 + mySort;
            idleAnimationSpriteRenderer.sortingOrder = 5 + mySort;
            shadowRenderer.sortingOrder = mySort;
        }
        else
        {
            headRenderer.sortingOrder = 1 + mySort;
            bodyRenderer.sortingOrder = 2 + mySort;
            if (itemRenderer != null)
                itemRenderer.sortingOrder = 3 + mySort;
            armRenderer.sortingOrder = 4 + mySort;
            idleAnimationSpriteRenderer.sortingOrder = 5 + mySort;
            shadowRenderer.sortingOrder = mySort;
        }
    }
    protected override void AimMouseInput(float elapsedTime)
    {
        Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Aim is measured in world space from the arm's pivot to the mouse.
        this.aimDirection = mouse - this.armParent.transform.position;
    }
    #endregion

    #region Attacking
    public override bool CanAttack
    {
        get
        {
            // Unlike the big boss, a weapon is always required.
            return (currentAttackState != null) && (weapon != null);
        }
    }
    protected override void AttackSomething(TG_AttackableObject target)
    {
        if (weapon)
        {
            if (weapon.isMeele)
            {
                // The arm snaps to 90° in 0.01 s and the hit lands when that tween completes;
                // isAnimating blocks a second swing meanwhile.
                if (isAnimating == false)
                {
                    this.armRenderer.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 90.0f), 0.01f).OnComplete(OnAttackHit);
                    isAnimating = true;
                }

            }
            else
            {
                OnAttackHit();
            }
        }
    }
    protected override void AttackCharacterOverride(TG_CharacterBase target)
    {
        AttackSomething(target);
    }
    protected override void AttackLevelObjectOverride(TG_LevelObject target)
    {
        AttackSomething(target);
    }

    public override void AnimateEndAttack()
    {
        // Melee attacks end with a two-step swing before OnAttackDone; other weapons finish at
        // once.
        if (weapon && weapon.isMeele)
        {
            StartCoroutine(DoEndAttack());
        }
        else
        {
            OnAttackDone();
        }
    }
    IEnumerator DoEndAttack()
    {
        // Swings to −90° in 0.1 s, then back to 0° in 0.2 s, waiting for each tween to finish.
        yield return this.armRenderer.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -90.0f), 0.1f).SetEase(Ease.OutQuad).WaitForCompletion();

        yield return this.armRenderer.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 0.0f), 0.2f).SetEase(Ease.InQuad).WaitForCompletion();

        OnAttackDone();
    }

    public override void OnAttackDone()
    {
        base.OnAttackDone();
        // Zeroing the arm's angle leaves it level however the tweens ended.
        this.armRenderer.transform.localEulerAngles = Vector3.zero;
        ResetWeaponCooldown();
    }

    #endregion
    public override void Damage(float val, float infectionChance = 0.0f, TG_CharStateBaseScriptableObject dieState = null,string damageFrom = "")
    {
        TG_AudioManager.Instance.PlayAudioHit();
        ResetPanicTimer();
        base.Damage(val, infectionChance, dieState , damageFrom);
    }
    #region ::::: Idle Animation
    private void InitIdleAnimation()
    {
        // Hidden until DoIdleAnimation picks a non-null controller.
        idleAnimationGo.SetActive(false);
        idleAnimator = idleAnimationGo.GetComponent<Animator>();
        idleAnimationSpriteRenderer = idleAnimationGo.GetComponent<SpriteRenderer>();
        idleAnimationPos = idleAnimationGo.transform.localPosition;

        int length = humanData.idleAnimations.Length;
        idleAnimations = new List<IdleAnimation>();
        if(length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                IdleAnimation idleAnimation = new IdleAnimation(humanData.idleAnimations[i], def_random_weight);
                idleAnimations.Add(idleAnimation);
            }
        }
    }
    /// <summary>
    /// Each entry gets the range from the previous sum up to that sum plus its weight. With weights
    /// 100, 90 and 100 the ranges are 0–99, 100–189 and 190–289, so a roll of 150 picks index 1 and
    /// its weight falls to 80.
    /// </summary>
    private RuntimeAnimatorController GetRandomIdleAnim()
    {
        int totalRandomWeight = 0;
        int length = idleAnimations.Count;
        int[] sumLow = new int[length];
        int[] sumHigh = new int[length];

        for (int i = 0; i < length; i++)
        {
            sumLow[i] = totalRandomWeight;
            totalRandomWeight += idleAnimations[i].randomWeight;
            sumHigh[i] = totalRandomWeight;
        }

        int randValue = UnityEngine.Random.Range(0, totalRandomWeight);

        RuntimeAnimatorController animController;
        int chosenindex = 0;

        for (int i = 0; i < length; i++)
        {
            if (randValue >= sumLow[i] && randValue < sumHigh[i])
            {
                chosenindex = i;
                break;
            }
        }

        animController = idleAnimations[chosenindex].animatorController;

        // A weight of zero gives an empty range, so such an entry is picked only when every weight
        // is zero. Then the total is 0, Random.Range(0, 0) returns 0, nothing matches, index 0
        // stays chosen and its weight resets to 100.
        if (idleAnimations[chosenindex].randomWeight > 0)
        {
            idleAnimations[chosenindex].randomWeight -= def_weight_modifier;
        }
        else
        {
            idleAnimations[chosenindex].randomWeight = def_random_weight;
        }

        return animController;
    }

    public override void DoIdleAnimation()
    {
        // Nothing happens until InitIdleAnimation has built a non-empty list.
        if (idleAnimations != null && idleAnimations.Count > 0)
        {
            idleAnimator.runtimeAnimatorController = GetRandomIdleAnim();

            if (idleAnimator.runtimeAnimatorController != null)
            {
                idleAnimationGo.SetActive(true);
                idleAnimator.enabled = true;
                // The arm is hidden while the idle animation plays.
                armParent.gameObject.SetActive(false);

                Vector3 newPos = idleAnimationPos;

                if (bodyRenderer.flipX)
                {
                    // When the body is flipped, the idle sprite's offset and image are mirrored to
                    // match.
                    newPos.x *= -1;
                    idleAnimationSpriteRenderer.flipX = true;
                }
                else
                {
                    idleAnimationSpriteRenderer.flipX = false;
                }

                idleAnimator.transform.localPosition = newPos;

                // A downward aim makes CheckAimDirection and HeadExpression use their front-facing
                // branches.
                aimDirection.y = -2.0f;
            }
        }
    }
    public override void StopIdleAnimation()
    {
        idleAnimationGo.SetActive(false);
        idleAnimator.enabled = false;
        idleAnimator.runtimeAnimatorController = null;
        armParent.gameObject.SetActive(true);
    }

    [System.Serializable]
    public class IdleAnimation
    {
        public RuntimeAnimatorController animatorController;
        public int randomWeight;

        public IdleAnimation(RuntimeAnimatorController animatorController, int randomWeight)
        {
            this.animatorController = animatorController;
            this.randomWeight = randomWeight;
        }
    }
    #endregion
}
