/*
 * Stores one map as an asset made from the Map Data menu. It holds the width, height and size
 * type, and string arrays for the ground, wall and level-object layers. It also holds integer
 * spawn positions, human area lists, static humans, map type tags, and the global light colour and
 * intensity (white and 0.8 by default).
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewMapData", menuName = "Map Data", order = 1)]
public class TG_MapData : ScriptableObject {
    [HideInInspector]
    public int mapWidth;
    [HideInInspector]
    public int mapHeight;
    
    [SerializeField]
    public TG_MapSizeType sizeType;

    [HideInInspector]
    [SerializeField]
    public string[] mapGround;

    [HideInInspector]
    [SerializeField]
    public string[] mapWall;

    [HideInInspector]
    [SerializeField]
    public string[] mapLevelObject;

    [HideInInspector]
    [SerializeField]
    public int[] spawnObjectPosition;

    [HideInInspector]
    public List<TG_MapHumanAreaData> humanAreaList;

    [HideInInspector]
    public List<Vector3> humanPublicArea;
    [HideInInspector]
    public List<Vector3> humanRestrictedArea;

    public List<TG_MapStaticHumanData> staticHumanList;

    public List<TG_MapTypeTag> mapTypeTags;

    public Color globalLightColor = Color.white;
    public float globalLightIntensity = .8f;
}
