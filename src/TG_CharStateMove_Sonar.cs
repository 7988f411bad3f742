/*
 * Zombie move state whose enemy search passes true as the second argument, where the plain zombie
 * passes false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateMove_Sonar", menuName = "CharState/TG_CharStateMove_Sonar", order = 1)]
public class TG_CharStateMove_Sonar : TG_CharStateMove_Zombie
{
    protected override TG_CharacterBase GetAndSetEnemy()
    {        
        TG_CharacterBase nearestTarget = character.GetAndSetNearestTargetCharacter(true, true);
        return nearestTarget;
    }
}
