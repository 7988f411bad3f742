/*
 * Serializable save records for DNA, support items and zombies. Equipping is stored only as a slot
 * index, with −1 meaning unequipped, so isEquiped is computed rather than saved. Support item data
 * reuses the zombie record and adds an unlock flag.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_DnaData
{
    public int dnaLevel = 0;
    public bool isEquiped = false;
    public bool isDrawn = false;
    public int equipIndex = 0;
    public int drawIndex = 0;

    public TG_DnaData() { }
}

[Serializable]
public class TG_SupportItemSaveData : TG_ZombieSaveData
{
    public bool isUnlocked = false;
    
    /// <summary>
    /// Defaults counter to −1, while the inherited field starts at 0. TG_SupportItem's price treats
    /// both values as zero purchases.
    /// </summary>
    public TG_SupportItemSaveData(
        int counter = -1,
        int equipSlot = -1
    )
    {
        this.counter = counter;
        this.equipSlot = equipSlot;
    }
}

[Serializable]
public class TG_ZombieSaveData
{
    public int counter = 0;
    public int level = 0;
    public int equipSlot = -1;
    public bool isLocked = true;

    public TG_ZombieSaveData() { }
    public bool isEquiped
    {
        get
        {
            return equipSlot >= 0;
        }        
    }

    public void Unequip()
    {
        equipSlot = -1;
    }
}
