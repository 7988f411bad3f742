/*
 * Shows one item slot. EquipItem fills the icon and count, and UnEquip hides them and drops the
 * name and the press callback. IsEmpty treats the slot as free once the name is the empty string.
 * Pointer presses run whatever callback the owner assigned to onMouseDown, and enter and exit keep
 * mouseOver current so other code can poll it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TG_ItemHolderUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
	[SerializeField] private Text counterText;

	public string itemName;
	[SerializeField] private Image itemIcon;

	public delegate void OnMouseDown();
	[HideInInspector] public OnMouseDown onMouseDown;
	[HideInInspector] public bool mouseOver = false;

	public void EquipItem(string name, Sprite image, int itemCounter, int itemMax)
	{
		counterText.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);

        itemName = name;
		itemIcon.sprite = image;
		// Sizes the icon to the new sprite's own pixel size, so sprites of different sizes keep
		// their proportions.
		itemIcon.SetNativeSize();

        this.UpdateCounterText(itemCounter, itemMax);
	}

    public void UnEquip()
    {
		counterText.gameObject.SetActive(false);
		itemIcon.gameObject.SetActive(false);

        // IsEmpty compares against this exact value, so clearing must use the empty string rather
        // than null.
        itemName = string.Empty;
        onMouseDown = null;
    }

    public void UpdateCounterText(int itemCount, int itemMax)
    {
        counterText.gameObject.SetActive(true);
        // Counts above the maximum show as full, so a count of 7 with a maximum of 5 reads "5/5".
        if (itemCount < itemMax)
        {
            counterText.text = itemCount + "/" + itemMax;
        }
        else
        {
            counterText.text = itemMax + "/" + itemMax;
        }
    }

    public void HideCounterText()
    {
        counterText.gameObject.SetActive(false);
    }

	public bool IsEmpty
    {
		get { return itemName == string.Empty; }
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onMouseDown != null)
		{
			onMouseDown();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		mouseOver = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		mouseOver = false;
	}
}
