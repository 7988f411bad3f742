/*
 * Runs a human entry in the UI list. Init sets the head sprite at native size, records the human
 * type, and resets the selection marker and the tile count. OnPointerDown forwards each press to
 * onMouseDown.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ME_ItemHumanUIController : MonoBehaviour, IPointerDownHandler {
    public Image icon;
    public Text numTileText;
    public GameObject selected;

    public TG_CharacterHumanType humanType;

    public delegate void OnMouseDown();
    public OnMouseDown onMouseDown;

    public void Init (Sprite headSprite, TG_CharacterHumanType humanType) {
        this.icon.sprite = headSprite;
        this.icon.SetNativeSize ();
        this.humanType = humanType;
        SetSelected (false);
        SetNumTileText (0);
    }

    public void SetSelected (bool isSelected) {
        this.selected.SetActive (isSelected);
    }

    public void SetNumTileText (int numTile) {
        if (numTile <= 0)
            this.numTileText.text = string.Empty;
        else
            this.numTileText.text = numTile + "";
    }

    public void OnPointerDown (PointerEventData eventData) {
        // Invoking an unassigned delegate throws, so attach a handler to onMouseDown before input
        // can arrive.
        this.onMouseDown ();
    }
}
