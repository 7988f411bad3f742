/*
 * Drives all support items each frame and shows a range circle at the cursor for the item chosen
 * in the UI. On Awake it links each item to its data entry from TG_Static.supportItemList by type.
 * UpdateDefault ticks every item and then draws the circle scaled to the picked item's radius.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manage support item for player
/// </summary>
public class TG_SupportItemManager : MonoBehaviour
{
    public List<TG_InGameSupportItem> allSupportItems = new List<TG_InGameSupportItem>();
    public Transform itemCircle;

    Camera cam;

    void Awake()
    {
        cam = Camera.main;

        LoadItemData();
    }

    public void UpdateDefault()
    {
        for(int i = 0; i < allSupportItems.Count; i++) {
            allSupportItems[i].UpdateDefault();
        }

        DrawSupportItemCircle();
    }

    public TG_InGameSupportItem GetItemByType( TG_SupportItemType type )
    {
        for(int i = 0; i < allSupportItems.Count; i++) {
            TG_InGameSupportItem item = allSupportItems[i];
            if(item.itemType == type) {
                return item;
            }
        }

        return null;
    }

    TG_SupportItem GetItemDataByType( TG_SupportItemType type )
    {
        var supportItemList = TG_Static.supportItemList;
        int supportItemCount = supportItemList.Count;

        for(int i = 0; i < supportItemCount; i++) {
            if(supportItemList[i].type == type) {
                return supportItemList[i];
            }
        }

        return null;
    }

    void LoadItemData()
    {
        for(int i = 0; i < allSupportItems.Count; i++) {
            TG_InGameSupportItem item = allSupportItems[i];

            // An item whose type has no matching entry gets null data.
            item.supportItem = GetItemDataByType(item.itemType);
        }
    }

    void DrawSupportItemCircle()
    {
        var itemPicked = CheckIfAnyItemPicked();

        if(itemPicked) {
            var item = GetItemPicked();
            // The circle is scaled to the diameter, so an item radius of 3 tiles gives a circle 6
            // tiles wide.
            float size = item.radius * 2;

            itemCircle.localScale = new Vector3(size, size);
            itemCircle.gameObject.SetActive(true);
            Vector3 itemCirclePos = cam.ScreenToWorldPoint(Input.mousePosition);
            itemCirclePos.z = -9;
            itemCircle.localPosition = itemCirclePos;
        }
        else {
            if(itemCircle.gameObject.activeSelf) {
                itemCircle.gameObject.SetActive(false);
            }
        }
    }

    bool CheckIfAnyItemPicked()
    {
        bool itemPicked = false;

        // No item counts as picked in the menu or AutoFPS scenes, when the UI is missing, or when
        // no support button is selected. GetItemPicked depends on this check passing first,
        // because it reads currentButton directly.
        if(TG_Static.currentSceneName != "TG_Menu" &&
            TG_Static.currentSceneName != "TG_AutoFPS" &&
            TG_GenericSingleton<TG_GameManager>.Instance.ui &&
            TG_GenericSingleton<TG_GameManager>.Instance.ui.supportItemUI.currentButton != null) {
            itemPicked = true;
        }

        return itemPicked;
    }

    TG_InGameSupportItem GetItemPicked()
    {
        TG_InGameSupportItem item = TG_GenericSingleton<TG_GameManager>.Instance.ui.supportItemUI.currentButton.dataSource;

        return item;
    }
}
