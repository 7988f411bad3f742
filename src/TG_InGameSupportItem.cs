/*
 * Base for support items: subclasses call base Awake to cache the main camera and base UseItem to
 * record usage, then add their own effect. UpdateDefault is a per-frame hook that does nothing
 * here.
 */
using UnityEngine;

public abstract class TG_InGameSupportItem : MonoBehaviour
{
    [Header("Base Stats")]
    public TG_SupportItemType itemType;
    [HideInInspector] public TG_SupportItem supportItem;
    public Sprite itemSprite;
    [HideInInspector]
    public float radius;
    public int damage;

    protected Camera cam;

    protected virtual void Awake()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
    }

    public virtual void UpdateDefault() { }

    public virtual void UseItem()
    {
        string key;
        float value = 1f;

        // Each use adds one to the statistic for this item type and one to the all-items total.
        key = TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.USE_ITEM, itemType.ToString());
        TG_Static.gameData.AddGameStatisticProgress(key, value);

        key = TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.USE_ITEM, string.Empty);
        TG_Static.gameData.AddGameStatisticProgress(key, value);
    }

    protected Vector3 GetMousePosition()
    {
        var position = cam.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;
        return position;
    }
}
