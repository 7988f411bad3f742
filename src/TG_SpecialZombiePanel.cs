using System.Collections.Generic;
using UnityEngine;

public class TG_SpecialZombiePanel : TG_LabPanel
{
    public delegate void OnDragDropZombie();
    public delegate void OnEquipZombie(TG_SpecialZombieUI zombieUI, int slot);

    public OnDragDropZombie onDragDropZombie;
    public OnEquipZombie onEquip;

    public List<TG_SpecialZombieUI> spawnedSpecialZombieUiList = new List<TG_SpecialZombieUI>();
    public List<TG_ItemHolderUI> equipedZombieHolderUiList = new List<TG_ItemHolderUI>();
    public RectTransform zombieListPanel;
    public RectTransform equipedZombiePanel;
    public GameObject dragObject;

    public override void Open(bool isUnlocked) { throw new System.NotImplementedException(); }
    public override void InfoBuyButtonDownFunction() { throw new System.NotImplementedException(); }
    public override void InfoEquipButtonDownFunction() { throw new System.NotImplementedException(); }
    public override void UpdateOnMoneyChange() { throw new System.NotImplementedException(); }
    public void UpdateZombieUI(TG_SpecialZombieUI ui) { throw new System.NotImplementedException(); }
    public void ClickZombieUI(TG_CharacterZombieType type, bool fromEquipSlot) { throw new System.NotImplementedException(); }
    public void InfoBuyButtonDownFunction(TG_SO_ZombieData zombie) { throw new System.NotImplementedException(); }
    public bool CheckZombieIngredients(TG_SO_ZombieData zombie) { throw new System.NotImplementedException(); }
}
