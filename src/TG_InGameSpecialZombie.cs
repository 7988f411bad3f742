/*
 * Serializable record of a special zombie's name, icon and shortcut key.
 */
using UnityEngine;

[System.Serializable]
public class TG_InGameSpecialZombie {
    public string zombieName;
    public Sprite zombieIcon;
    public KeyCode shortcut;
}
