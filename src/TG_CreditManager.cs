/*
 * Scrolls localized credits upward in an endless loop, using two stacked copies of one container
 * panel. _ShowCredit activates the object and starts a coroutine. The coroutine fills or reuses
 * name-group children from the localizer's credit list, waits one frame, then clones the filled
 * container into a second panel and places both panels below the view. While isRolling is set,
 * Update moves every panel up each frame, and a press of mouse button 0 toggles isRolling. A panel
 * that rises past half its height is moved below the other panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TG_CreditManager : MonoBehaviour
{
    public GameObject targetContainer;
    public GameObject nameGroupPrefab;

    [SerializeField]
    float scrollSpeed;

    [SerializeField]
    bool isRolling;

    /// <summary>
    /// Height of the first panel, read after the one-frame wait; it serves as both the recycle
    /// threshold and the spacing unit.
    /// </summary>
    float panelHeight;

    List<RectTransform> creditPanelList = new List<RectTransform>();
    List<GameObject> nameGroupList = new List<GameObject>();

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isRolling = !isRolling;
        }

        if (isRolling)
        {
            for (int i = 0; i < creditPanelList.Count; i++)
            {
                // Unscaled delta time keeps the credits scrolling even when Time.timeScale is 0.
                creditPanelList[i].anchoredPosition = new Vector2(creditPanelList[i].anchoredPosition.x, creditPanelList[i].anchoredPosition.y + (scrollSpeed * Time.unscaledDeltaTime));
                // A panel is recycled once its anchored y exceeds half of panelHeight; with a
                // height of 1000 that happens above y 500.
                if (creditPanelList[i].anchoredPosition.y > panelHeight*.5f)
                {
                    creditPanelList[i].SetAsLastSibling();
                    if(i == 0)
                    {
                        // Panel 0 goes 1.1 heights below the last panel; with height 1000 and the
                        // last panel at -400, it moves to -1500.
                        creditPanelList[i].anchoredPosition = new Vector2(creditPanelList[i].anchoredPosition.x, creditPanelList[creditPanelList.Count - 1].anchoredPosition.y - (panelHeight * 1.1f));
                    }
                    else
                    {
                        // Every other panel goes below panel 0, so with two panels, panel 1
                        // follows panel 0.
                        creditPanelList[i].anchoredPosition = new Vector2(creditPanelList[i].anchoredPosition.x, creditPanelList[0].anchoredPosition.y - (panelHeight * 1.1f));
                    }
                }
            }
        }

        
    }

    public void _ShowCredit()
    {
        gameObject.SetActive(true);
        StartCoroutine(DoPrepareCreditPanel());
        isRolling = true;
    }


    public void _CloseCredit()
    {
        gameObject.SetActive(false);
        isRolling = false;
    }

    IEnumerator DoPrepareCreditPanel()
    {
        List<TG_Localizer.CreditData> creditsDataList = new List<TG_Localizer.CreditData>();
        creditsDataList = TG_Static.localizer.CreditsLocalization();
        for (int i = 0; i < creditsDataList.Count; i++)
        {
            // Name groups are matched to the data by index, and a new one is instantiated only
            // when the list is shorter than the data; extra groups left over from a longer earlier
            // list keep their old text.
            if(nameGroupList.Count-1 < i)
            {
                GameObject newNameGroup = Instantiate(nameGroupPrefab, targetContainer.transform);
                newNameGroup.name = nameGroupPrefab.name;
                newNameGroup.transform.localScale = Vector3.one;
                newNameGroup.GetComponent<TG_CreditNameGroup>().SetData(creditsDataList[i].creditTitle, creditsDataList[i].creditPersonNames);
                nameGroupList.Add(newNameGroup);
                
            }
            else
            {
                nameGroupList[i].GetComponent<TG_CreditNameGroup>().SetData(creditsDataList[i].creditTitle, creditsDataList[i].creditPersonNames);
            }
            
        }
        // Cloning and measuring are deferred by one frame, until after the children have been
        // filled.
        yield return null;
        // On a repeat call, the old clone is destroyed and the list cleared, so a fresh clone
        // carries the updated names; the original container always comes back as index 0.
        if (creditPanelList.Count >= 2)
        {
            Destroy(creditPanelList[1].gameObject);
            creditPanelList.Clear();
        }
        if(creditPanelList.Count < 2)
        {
            // The clone copies the container, including all its name groups, as a sibling under
            // the same parent.
            GameObject duplicate = Instantiate(targetContainer, targetContainer.transform.parent);
            duplicate.transform.localScale = Vector3.one;
            creditPanelList.Add(targetContainer.GetComponent<RectTransform>());
            creditPanelList.Add(duplicate.GetComponent<RectTransform>());
        }

        panelHeight = creditPanelList[0].sizeDelta.y;
        float panelPosX = creditPanelList[0].anchoredPosition.x;
        // With a height of 1000, panel 0 starts at -600 and panel 1 at -1750, which puts them 1.15
        // heights apart.
        creditPanelList[0].anchoredPosition = new Vector2(panelPosX, (-panelHeight * 0.6f));
        creditPanelList[1].anchoredPosition = new Vector2(panelPosX, (-panelHeight * 1.75f));
    }
}
