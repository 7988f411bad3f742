/*
 * Loads each prefab under the Weapon resources folder once in Init and keeps the TG_WeaponBase of
 * every prefab that has one, keyed by its weaponType. GetWeapon then serves lookups from that
 * table, so Instance stays null until Init has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_WeaponManager
{
    public const string PATH_WEAPON = "Weapon";

    public static TG_WeaponManager Instance { get; private set; }

    private Dictionary<TG_WeaponType, TG_WeaponBase> weaponDictionary = new Dictionary<TG_WeaponType, TG_WeaponBase>();

    public static void Init()
    {
        Instance = new TG_WeaponManager();
        foreach (GameObject weaponPrefab in Resources.LoadAll<GameObject>(PATH_WEAPON))
        {
            TG_WeaponBase weapon = weaponPrefab.GetComponent<TG_WeaponBase>();
            if (weapon != null)
            {
                // The indexer overwrites, so a later prefab with the same weaponType replaces the
                // earlier one.
                Instance.weaponDictionary[weapon.weaponType] = weapon;
            }
        }
    }

    public TG_WeaponBase GetWeapon(TG_WeaponType type)
    {
        TG_WeaponBase weapon;
        if (weaponDictionary.TryGetValue(type, out weapon))
        {
            return weapon;
        }
        // An unknown type is only logged; callers get null and must check it.
        Debug.Log("Weapon " + type + " is missing");
        return null;
    }
}
