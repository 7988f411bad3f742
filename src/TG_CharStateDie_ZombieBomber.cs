/*
 * Kills a bomber zombie with an area blast. On entering the state it spawns a regular or nuclear
 * explosion scaled from the zombie's attack damage, spawns viruses at its position, and then plays
 * a shake and a fall tween. The tween chain runs StartState, then OnShakeComplete after the 0.5 s
 * shake, then OnGround after a further 1 s rotation, and OnGround freezes the pose by disabling
 * the animator.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateDie_ZombieBomber", order = 1)]
public class TG_CharStateDie_ZombieBomber : TG_CharStateDie_Zombie
{
    [SerializeField] private bool nuclearExplosion;
    [SerializeField] private float explosionRadiusInTile = 3;
    [SerializeField] private int explosionDamageMultiplier = 4;
    [SerializeField] private bool isUsingCanisterExplosion = true;
    private float explosionRadius;

    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        var normalAttackDamage = chara.AttackDamage;
        // Blast damage is the normal hit times the multiplier, e.g. AttackDamage 10 with the
        // default 4 gives 40.
        var explosionDamage = normalAttackDamage * explosionDamageMultiplier;
        // The radius is set in tiles in the inspector and converted to world units here, so the
        // default 3 spans 3 * TILE_SIZE.
        explosionRadius = explosionRadiusInTile * TG_Static.TILE_SIZE;
        // The cast throws if this state is given a character that is not a TG_CharacterZombie.
        // Infection power is passed only for canister explosions, and the blast carries 0
        // otherwise.
        var bomberZombie = (TG_CharacterZombie)character;
        float infectionPower;
        if (isUsingCanisterExplosion)
        {
            infectionPower = bomberZombie.InfectionPower;
        }
        else
        {
            infectionPower = 0;
        }

        if (nuclearExplosion)
            TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnNuclearExplosion(chara.characterName,
                explosionRadius, explosionDamage, base.character.transform.position, true, false, infectionPower,
                isUsingCanisterExplosion);
        else
            TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(chara.characterName,
                explosionRadius, explosionDamage, base.character.transform.position, true, false, infectionPower,
                isUsingCanisterExplosion);
        TG_GenericSingleton<TG_GameManager>.Instance.virusManager.SpawnMainViruses(base.character.transform.position);

        base.character.container.transform.DOShakeRotation(0.5f, new Vector3(0f, 0f, 30f)).OnComplete(OnShakeComplete);
    }
    protected virtual void OnShakeComplete()
    {
        var rand = Random.Range(0f, 1f);
        // Even odds of falling left (-90 degrees) or right (+90 degrees) around the z axis.
        var rotationFactor = 90 * (rand < 0.5f ? -1 : 1);

        base.character.container.transform.DORotate(new Vector3(0f, 0f, rotationFactor), 1f).SetEase(Ease.InExpo).OnComplete(OnGround);
    }
    protected override void OnGround()
    {
        base.OnGround();
        base.character.myAnimator.enabled = false;
    }
}
