/*
 * Drives a single support-item tile. It forwards left-button presses to the onMouseDown delegate,
 * which the panel assigns per tile. It switches visuals between locked (black icon with status
 * text), available (gray icon with status text) and unlocked (icon fading to white with a visible
 * count), and shows a discount badge when a discount applies.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TG_SupportItemUI : MonoBehaviour, IPointerDownHandler
{
    public delegate void OnMouseDown();

    [SerializeField] public Image iconImage;
    [SerializeField] private Text itemStatusText;
    [SerializeField] public Text itemCountText;
    [SerializeField] public Image spotLightImage;
    [SerializeField] public Image boxImage;
    [SerializeField] private GameObject shinyAnimationGameObject;

    public TG_SupportItem supportItem;

    public OnMouseDown onMouseDown;

    [Header("Discount Info")]
    public GameObject discountSignObject;
    public Text discountText;

    /// <summary>
    /// Only a left-button press fires the delegate, so onMouseDown must already be assigned.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            onMouseDown();
        }
    }

    public void LockItem()
    {
        iconImage.color = Color.black;
        itemStatusText.gameObject.SetActive(true);
        itemStatusText.text = "LOCKED";
        itemCountText.gameObject.SetActive(false);
    }

    public void EnableItem()
    {
        iconImage.color = Color.gray;
        itemStatusText.gameObject.SetActive(true);
        itemStatusText.text = "AVAIABLE";
        itemCountText.gameObject.SetActive(false);
    }

    public void UnlockItem()
    {
        // Tweens the icon to white over 0.5s instead of snapping to it.
        iconImage.DOColor(Color.white, 0.5f);
        itemStatusText.gameObject.SetActive(false);
        itemCountText.gameObject.SetActive(true);
    }

    public void UpdateCounterText(int itemCount)
    {
        itemCountText.text = itemCount.ToString();
    }

    public void SetItemIcon()
    {
        iconImage.sprite = supportItem.iconSprite;
        iconImage.SetNativeSize();
    }

    /// <summary>
    /// Also resets the tile's RectTransform to a centred 50x50 box at the parent's centre with unit
    /// scale.
    /// </summary>
    public void EquipItem()
    {
        UnlockItem();

        RectTransform rt = GetComponent<RectTransform>();

        rt.localPosition = Vector3.zero;
        rt.localScale = Vector3.one;
        rt.anchorMin = new Vector2(0.5f, 0.5f);
        rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = new Vector2(50, 50);
        rt.pivot = new Vector2(0.5f, 0.5f);
    }

    /// <summary>
    /// Only discount is read: 0.25 shows "25%" over "OFF", and 0 or less hides the badge.
    /// </summary>
    public void UpdateDiscount(float discount, int realPrice = 0, int discountPrice = 0, TG_Static.PriceType priceType = TG_Static.PriceType.MONEY)
    {
        if (discount > 0)
        {
            discountSignObject.SetActive(true);
            discountText.text = (discount * 100) + "%" + "\n" + "OFF";
        }
        else
        {
            discountSignObject.SetActive(false);
        }
    }

    public void SetActiveShinyAnimation(bool isActive)
    {
        shinyAnimationGameObject.SetActive(isActive);
    }
}
