/*
 * Groups achievement assets into one editor-created list, serialized as an array.
 */
using System;
using UnityEngine;

// just a collection of achievement

[Serializable]
[CreateAssetMenu(fileName = "TG_AchievementLibrary",
    menuName = "TG_AchievementLibrary", order = 1)]
public class TG_AchievementLibrary : ScriptableObject
{
    [SerializeField]
    public TG_AchievementData[] achievementList;
}
