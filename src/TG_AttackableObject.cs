/*
 * Abstract base for anything that can take damage and track whether it is dead.
 */
using UnityEngine;

public abstract class TG_AttackableObject : MonoBehaviour
{
    public bool isDead;

    public abstract void Damage( float val, float infectionPower, TG_CharStateBaseScriptableObject dieState, string damageFrom );
}
