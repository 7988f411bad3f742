/*
 * A large human drawn by one sprite renderer instead of separate body parts. Attack range and
 * damage come from inspector values, and an attack triggers the animator and applies the hit at
 * once. The animation's end calls OnAttackDone, which starts the weapon cooldown. Aiming flips the
 * sprite by horizontal direction and sorts it just above its shadow by vertical position.
 */
using DG.Tweening;
using UnityEngine;

public class TG_CharacterHumanBigBoss : TG_CharacterHuman
{
    public Transform bigBossRendererTransform;
    [HideInInspector]
    public SpriteRenderer bigBossRenderer;

    [Header("Special Human Stats")]
    public int initAttackDamage;
    /// <summary>
    /// AttackRange multiplies this by TILE_SIZE, so 2 tiles gives twice TILE_SIZE.
    /// </summary>
    public float initAttackRange; // based on tiles


    public override void Init(bool runSpawnState = true)
    {
        base.Init(runSpawnState);

        bigBossRenderer = bigBossRendererTransform.GetComponent<SpriteRenderer>();

        if (humanData.GetSpawnState == null)
        {
            // Without a spawn state, a non-static boss starts moving with 70% chance and otherwise
            // idles; static ones always idle.
            if (!isStatic && UnityEngine.Random.value < 0.7f)
                ChangeState(humanData.GetMoveState, false);
            else
                ChangeState(humanData.GetIdleState, false);
        }
        else
            ChangeState(humanData.GetSpawnState, false);
    }

    protected override void AttackCharacterOverride(TG_CharacterBase target)
    {
        AttackSomething(target);
    }

    protected override void AttackLevelObjectOverride(TG_LevelObject target)
    {
        AttackSomething(target);
    }

    protected override void AttackSomething(TG_AttackableObject target)
    {
        myAnimator.SetTrigger("attack");
        OnAttackHit();
    }

    public override void AnimateEndAttack()
    {
        OnAttackDone();
    }

    public override void OnAttackDone()
    {
        base.OnAttackDone();
        ResetWeaponCooldown();
    }

    public override float AttackRange { get => initAttackRange * TG_Static.TILE_SIZE; }
    public override int AttackDamage { get => initAttackDamage; }
    public override bool CanAttack
    {
        get
        {
            // An attack state is always needed; a weapon is needed only when the data forbids
            // fighting unarmed.
            if (canFightWithoutWeapons)
                return (currentAttackState != null);
            else
                return (currentAttackState != null) && weapon != null;
        }
    }

    public override void Damage(float val, float infectionChance = 0.0f, TG_CharStateBaseScriptableObject dieState = null ,string damageFrom = "")
    {
        TG_AudioManager.Instance.PlayAudioHit();
        ResetPanicTimer();

        // Infection chance is forced to zero, and the human base still halves support-item damage
        // to bosses.
        base.Damage(val, 0.0f,dieState, damageFrom);
    }

    public override void EquipWeapon(TG_WeaponBase weaponData)
    {
        weapon = Instantiate(weaponData.gameObject, this.transform).GetComponent<TG_WeaponBase>();
        weapon.gameObject.transform.localPosition = new Vector3(0.05f, 0.06f, 0.00f);
    }

    public override void CheckAimDirection(float elapsedTime)
    {
        base.CheckAimDirection(elapsedTime);
        aimDirection.z = -10;
        myAnimator.SetFloat("inputY", aimDirection.y);

        // An aim x of exactly zero counts as facing right.
        if (aimDirection.x >= 0)
        {
            bigBossRenderer.flipX = false;
        }
        else
        {
            bigBossRenderer.flipX = true;
        }

        int mySort = TG_MapManager.ConvertPosYToZIndex(transform.localPosition.y);            
        shadowRenderer.sortingOrder = mySort;
        // The shadow takes the row's order and the sprite sits one above it.
        bigBossRenderer.sortingOrder = mySort + 1;
    }

    protected override void AdjustHeight()
    {
        base.AdjustHeight();
        // Applies the base's adjusted rotation and scale to the boss sprite's own transform.
        bigBossRendererTransform.rotation = adjustedRotation;
        bigBossRendererTransform.localScale = adjustedScale;
    }
}
