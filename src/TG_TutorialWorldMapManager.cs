/*
 * Runs one world-map tutorial step: it lights a region, places a pointer finger and, after
 * HighlightButton, waits for a left click. A click counts only when the UI raycast hits both an
 * object tagged mask and the target button. It then fires that button, hides the popup and
 * destroys this tutorial object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TG_TutorialWorldMapManager : MonoBehaviour {
    public RectTransform lightPanel;
    public RectTransform darkPanel;
    public RectTransform pointerFinger;

    public bool isWaiting;
    List<Button> targetButtonList;
    GraphicRaycaster graphicRaycaster;
    PointerEventData pointerEvData;
    List<RaycastResult> rayCastResultList;

    /// <summary>
    /// Nothing runs until HighlightButton sets isWaiting, which also creates targetButtonList, the
    /// list CheckRaycast reads.
    /// </summary>
    void Update() {
        if (isWaiting) {
            if (Input.GetMouseButtonDown(0)) {
                CheckRaycast();
            }
        }
    }

    public void CheckRaycast() {
        PointerEventData pointerEvData = new PointerEventData(EventSystem.current);
        pointerEvData.position = Input.mousePosition;
        List<RaycastResult> rayCastResultList = new List<RaycastResult>();
        // RaycastAll collects every UI hit under the pointer, not just the top one, so both the
        // mask and the button can be found.
        EventSystem.current.RaycastAll(pointerEvData, rayCastResultList);
        bool isMaskHitAny = false;
        Button hitButton = null;
        for (int i = 0; i < rayCastResultList.Count; i++) {
            RaycastResult rcr = rayCastResultList[i];
            if (rcr.gameObject.tag == "mask") {
                isMaskHitAny = true;
            }
            // If several targets are hit, the last match wins, though HighlightButton only stores
            // one.
            foreach (Button button in targetButtonList) {
                if (button.gameObject == rayCastResultList[i].gameObject) {
                    hitButton = button;
                }
            }
        }

        // A click that misses either the mask or the button leaves the step waiting for the next
        // click.
        if (isMaskHitAny) {
            if (hitButton != null) {
                hitButton.onClick.Invoke();
                TG_PopUpManager.Instance.Hide();
                Destroy(this.gameObject);
            }
        }
    }

    public void AssignLightPanel(Vector2 size, Vector3 pos) {
        lightPanel.gameObject.SetActive(true);
        lightPanel.sizeDelta = size;
        lightPanel.position = pos;
    }

    public void AssignPointerFinger(Vector3 pos) {
        // z is forced to 0 while x and y follow pos.
        pointerFinger.position = new Vector3(pos.x, pos.y, 0);
        pointerFinger.gameObject.SetActive(true);
    }

    public void HighlightButton(Button targetButton) {
        targetButtonList = new List<Button>();
        targetButtonList.Add(targetButton);
        isWaiting = true;
    }
}
