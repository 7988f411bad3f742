/*
 * Holds the editable data for one kind of level object. This covers its frames and frame rate,
 * tag, virus passability, flip and pixel offset, flat and hidden flags, an editor tag, light
 * settings, and a bool grid layout with a centre cell. TG_LevelObject reads the sprites, fps,
 * offset, flip, flat and hidden fields when it initialises.
 */
using UnityEngine;

using AdvancedInspector;

[System.Serializable]
public class TG_LevelObjectArrayLayout {
    public int centerX;
    public int centerY;

    public rowData[] grid = new rowData[1];

    /// <summary>
    /// width reads the first row, so the grid needs at least one row, and the other rows are taken
    /// to be equally long.
    /// </summary>
    public int width { get { return grid[0].row.Length; } }

    public int height { get { return grid.Length; } }

    [System.Serializable]
    public class rowData {
        public bool[] row = new bool[1];
    }
}

[System.Serializable]
public class TG_LevelObjectData2 : MonoBehaviour {
    [HideInInspector]
    public Sprite sprite;

    [SerializeField]
    public int fps;

    [Inspect]
    [HideInInspector]
    [SerializeField]
    public Sprite[] sprites;

    [SerializeField]
    public TG_LevelObjectTag levelObjectTag;

    [SerializeField]
    public bool passableVirus;

    [SerializeField]
    [Inspect]
    public bool flipX;

    [SerializeField]
    [Inspect]
    public int offsetX;

    [SerializeField]
    [Inspect]
    public int offsetY;

    [SerializeField]
    [Inspect]
    public bool isFlat;

    [SerializeField]
    public bool hideLevelObject;

    /* EDITOR ONLY PROPERTIES */
    public string editorTag;

    public TG_LevelObjectLightSettingData lightSetting;

    [Header("Layout")]
    [Inspect]
    public TG_LevelObjectArrayLayout layout = new TG_LevelObjectArrayLayout();
}

[System.Serializable]
public class TG_LevelObjectLightSettingData {
    public bool isLightSource;
    public int posX;
    public int posY;

    public Color color = Color.yellow;
    [Range(0, 10)]
    public float range = 1;

    [Range(0, 10)]
    public float intensity = 5;
}
