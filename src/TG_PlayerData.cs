/*
 * Serializable player stats kept in private fields; only lifespan is reachable from code, through
 * a property that reads and writes it directly.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_PlayerData
{
    [SerializeField]
    private int mLifespan;

    [SerializeField]
    private int mHealth;

    [SerializeField]
    private int mAttackDmg;

    [SerializeField]
    private int mMoveSpeed;

    public TG_PlayerData() { }

    public int lifespan
    {
        get
        {
            return mLifespan;
        }
        set
        {
            mLifespan = value;
        }
    }
}
