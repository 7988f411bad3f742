/*
 * Kills a zombie the way the brute does (isDead animation, animator stopped after 1 s) and adds a
 * regular explosion plus a virus spawn at its position. Damage is AttackDamage times the
 * multiplier and the radius is tiles times TILE_SIZE, e.g. 10 damage at 4x over 3 tiles gives 40
 * damage within 3 * TILE_SIZE.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateDie_ZombieFrameExplode", order = 1)]
public class TG_CharStateDie_ZombieFrameExplode : TG_CharStateDie_ZombieBrute
{
    [SerializeField] private float explosionRadiusInTile = 3;
    [SerializeField] private int explosionDamageMultiplier = 4;
    [SerializeField] private bool isUsingCanisterExplosion = true;
    private float explosionRadius;

    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        var normalAttackDamage = chara.AttackDamage;
        var explosionDamage = normalAttackDamage * explosionDamageMultiplier;
        explosionRadius = explosionRadiusInTile * TG_Static.TILE_SIZE;
        // Throws if the character is not a TG_CharacterZombie. Infection power is read only for
        // canister explosions and is 0 otherwise.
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
        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(chara.characterName, explosionRadius,
            explosionDamage, base.character.transform.position, true, false, infectionPower, isUsingCanisterExplosion);
        TG_GenericSingleton<TG_GameManager>.Instance.virusManager.SpawnMainViruses(base.character.transform.position);
    }
}
