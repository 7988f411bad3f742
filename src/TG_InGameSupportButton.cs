/*
 * Base for a support slot button that holds its data, remaining count and picked state, and drives
 * its icon, count label, shortcut label and cooldown overlay. SetupButton must run before PickItem
 * or UnpickItem, because it caches the Image they change. Counts display as count/max.
 * SetAndUpdateCooldown greys the button while the cooldown is zero or more, and afterwards
 * re-enables it only if items remain.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class TG_InGameSupportButton<T> : MonoBehaviour {
    [SerializeField] protected Image icon;
    [SerializeField] protected Image cooldownOverlay;
    [SerializeField] protected Text cooldownText;
    [SerializeField] protected Text itemCountText;
    [SerializeField] protected Text shortcutText;
    public Button button;
    protected Image buttonImage;
    [HideInInspector] public T dataSource;
    [HideInInspector] public int itemCount;
    [HideInInspector] public bool isPicked;

    float itemCooldownCounter;

    /// <summary>
    /// Resets the slot to a clickable, white state, with the overlay hidden until a cooldown
    /// arrives.
    /// </summary>
    public virtual void SetupButton(T dataSource, int itemCount) {
        this.dataSource = dataSource;
        this.itemCount = itemCount;
        cooldownOverlay.gameObject.SetActive(false);
        buttonImage = button.GetComponent<Image>();
        button.interactable=true;
        icon.gameObject.SetActive(true);
        itemCountText.gameObject.SetActive(true);
        shortcutText.gameObject.SetActive(true);
        shortcutText.color = Color.white;
    }

    public virtual void PickItem() {
        isPicked = true;
        // Also puts the icon on the cursor, which UnpickItem clears by passing null.
        buttonImage.sprite = TG_GenericSingleton<TG_GameManager>.Instance.selectedButtonSprite;
        TG_GenericSingleton<TG_CursorManager>.Instance.ChangeImageDescriptionCursor(icon.sprite, true);
    }

    public virtual void UnpickItem() {
        isPicked = false;
        buttonImage.sprite = TG_GenericSingleton<TG_GameManager>.Instance.unselectedButtonSprite;
        TG_GenericSingleton<TG_CursorManager>.Instance.ChangeImageDescriptionCursor(null, true);
    }

    /// <summary>
    /// Greys the icon and labels and rewrites the count, for example 0/5, but leaves each label's
    /// active state as it is.
    /// </summary>
    public virtual void DisableButton(int maxCount) {
        button.interactable = false;
        icon.color = Color.gray;
        itemCountText.text = itemCount + "/" + maxCount;
        itemCountText.color = Color.gray;
        shortcutText.color= Color.gray;
    }

    /// <summary>
    /// Unlike DisableButton, this reactivates both labels but doesn't rewrite the count text.
    /// </summary>
    public virtual void EnableButton() {
        button.interactable = true;
        icon.color = Color.white;
        itemCountText.gameObject.SetActive(true);
        itemCountText.color = Color.white;
        shortcutText.gameObject.SetActive(true);
        shortcutText.color = Color.white;
    }

    public virtual void UpdateItemCount(int itemCount, int maxCount) {
        // Clamping affects display only, not the stored count. For example, -2 with max 3 reads
        // 0/3.
        if (itemCount <= 0) { itemCount = 0; }
        itemCountText.text = itemCount + "/" + maxCount;
        itemCountText.color = Color.white; // reset color
    }

    public virtual void SetAndUpdateCooldown(float cooldown, int maxCount) {
        //CoolDown is not fully ended yet
        if (cooldown >= 0f) {
            // Disabling happens only while the button is still clickable, so repeated ticks don't
            // rewrite the labels.
            if (button.interactable) {
                DisableButton(maxCount);
            }

            if (!cooldownOverlay.gameObject.activeSelf) {
                cooldownOverlay.gameObject.SetActive(true);
                cooldownText.gameObject.SetActive(true);
            }

            cooldownText.text = string.Format("{0:0.0}", cooldown);
            // The fill is the remaining fraction of TG_Static.ITEM_COOLDOWN, so half the cooldown
            // left fills half the overlay.
            cooldownOverlay.fillAmount = cooldown / TG_Static.ITEM_COOLDOWN;
        } 
        //CoolDown is End
        else {
            cooldown = 0f;

            // An empty slot stays disabled after the cooldown, and the interactable check avoids
            // re-enabling it on every tick.
            if (IsItemStillAvaiable() && !button.interactable) {
                EnableButton();
            }
            if (cooldownOverlay.gameObject.activeSelf) {
                cooldownOverlay.gameObject.SetActive(false);
                cooldownText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks an unfilled slot as not clickable with its icon and count hidden, while the shortcut
    /// label stays visible.
    /// </summary>
    public void EmptyButton() {
        button.interactable = false;
        icon.gameObject.SetActive(false);
        itemCountText.gameObject.SetActive(false);
    }

    public void ChangeItemIcon(Sprite iconSprite) {
        icon.sprite = iconSprite;
        // SetNativeSize resizes the icon to the sprite's own pixel size.
        icon.SetNativeSize();
    }

    protected bool IsItemStillAvaiable() {
        if (itemCount > 0) {
            return true;
        }
        // A negative count is also reset to 0 here as a side effect.
        itemCount = 0;
        return false;
    }

    /// <summary>
    /// The shortcut starts grey here, and SetupButton turns it white once the slot is filled, so
    /// the spawn-then-equip order decides the color.
    /// </summary>
    public void SetShortcutText(string shortcutText) {
        this.shortcutText.text = shortcutText;
        this.shortcutText.color = Color.gray;
    }
}
