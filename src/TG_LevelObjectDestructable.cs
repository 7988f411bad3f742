/*
 * Holds the hit points, coin reward and drop list of a destructible level object, all set in the
 * Inspector and exposed read-only, along with its debris sprites and their lifetime.
 */
using UnityEngine;

public class TG_LevelObjectDestructable : MonoBehaviour
{
    [SerializeField]
    private int _hp;
    [SerializeField]
    private int _coin;
    [SerializeField]
    private TG_LevelObjectData2[] _dropList;

    [Header("Debris Sprites")]
    public Sprite[] groundDebrisSprite;
    public Sprite[] flyingDebrisSprite;
    public float debrisLifetime = 5;

    public int HP
    {
        get
        {
            return _hp;
        }
    }

    public int Coin
    {
        get
        {
            return _coin;
        }
    }

    public TG_LevelObjectData2[] DropList
    {
        get
        {
            return _dropList;
        }
    }
}
