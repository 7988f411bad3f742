/*
 * Base for a four-slot support panel. Init builds a fresh list, spawns the button prefabs, then
 * lets the subclass equip saved entries into them, so SpawnButtons must come before EquipItem.
 * PickButton clears this panel's selection and the virus pick, records whether the pick came from
 * a click, plays the button sound and stores the new current button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public abstract class TG_InGameSupportUI<T> : MonoBehaviour {
    [SerializeField] protected GameObject buttonPrefab;
    [HideInInspector] public List<T> buttonScripts;
    [HideInInspector] public T currentButton;

    protected abstract void EquipItem();
    public abstract void UseCurrentItem(Vector3 mousePosition = default(Vector3)); // zombie pake spawn pos sbgai mouse pos
    public abstract void UnpickAllButton();

    public void Init() {
        buttonScripts = new List<T>();
        SpawnButtons();
        EquipItem();
    }

    public virtual void SpawnButtons() {
        int max = 4;
        for (int i = 0; i < max; i++) {
            // Each prefab needs a component of type T, and the buttons are stored in spawn order,
            // which the slot indexes rely on.
            var buttonObject = Instantiate(buttonPrefab, transform);
            T buttonScript = buttonObject.GetComponent<T>();
            buttonScripts.Add(buttonScript);
        }
    }

    public virtual void PickButton(T button, bool isClicked = true) {
        UnpickAllButton();
        TG_GenericSingleton<TG_GameManager>.Instance.ui.UnpickVirus();
        TG_GenericSingleton<TG_GameManager>.Instance.ui.isAnyUIClicked = isClicked;
        currentButton = button;
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    public virtual void SetAllItemToDelay(float cooldown) { }
}
