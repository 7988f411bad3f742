/*
 * Grants a continent bonus described by a serialized data asset. GiveBonus reads the asset's bonus
 * type, casts the asset to the matching subtype and hands it to one grant method. Each grant
 * method first updates the shared game data (money, DNA or a zombie unlock) and then shows a popup
 * through the popup manager singleton. It passes HidePopUp as the close callback, which hides the
 * popup, re-enables the world map and replays its progress animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_ContinetBonus : MonoBehaviour
{
    [SerializeField] private TG_SO_ContinentBonusData bonusData;

    public void GiveBonus()
    {
        TG_ContinentBonusType bonusType = bonusData.bonusType;
        // Each cast assumes the asset's concrete type matches its bonusType field: COIN and DNA
        // expect the resources subtype, ZOMBIE the zombie subtype, and a mismatch throws
        // InvalidCastException. Any other type value matches no case and grants nothing.
        switch (bonusType)
        {
            case TG_ContinentBonusType.COIN:
                var bonusCoin = (TG_SO_ContinentBonusResources)bonusData;
                GiveCoinBonus(bonusCoin);
                break;
            case TG_ContinentBonusType.DNA:
                var bonusDNA = (TG_SO_ContinentBonusResources)bonusData;
                GiveDnaBonus(bonusDNA);
                break;
            case TG_ContinentBonusType.ZOMBIE:
                var bonusZombie = (TG_SO_ContinentBonusZombie)bonusData;
                GiveZombieBonus(bonusZombie);
                break;
        }
    }

    private void GiveCoinBonus(TG_SO_ContinentBonusResources bonusCoin)
    {
        TG_Static.gameData.AddMoney(bonusCoin.resourcesValue);

        string exText = TG_Static.localizer.DirectLocalization("generalUI/bonusCoin");
        string defaultText = TG_Static.localizer.DirectLocalization("worldMapUI/freeCoins");
        TG_PopUpManager.PopupData popup = new TG_PopUpManager.PopupData(exText, bonusCoin.resourceIcon, bonusCoin.resourcesValue.ToString(), bonusCoin.bonusDescription);

        TG_GenericSingleton<TG_PopUpManager>.Instance.ShowPopUpZombie(popup, HidePopUp);
    }

    private void GiveDnaBonus(TG_SO_ContinentBonusResources bonusDNA)
    {
        TG_Static.gameData.AddDNA(bonusDNA.resourcesValue);

        string exText = TG_Static.localizer.DirectLocalization("generalUI/bonusDNA");
        TG_PopUpManager.PopupData popup = new TG_PopUpManager.PopupData(exText, bonusDNA.resourceIcon, bonusDNA.resourcesValue.ToString(), bonusDNA.bonusDescription);

        TG_GenericSingleton<TG_PopUpManager>.Instance.ShowPopUpZombie(popup, HidePopUp);
    }

    private void GiveZombieBonus(TG_SO_ContinentBonusZombie bonusZombie)
    {
        // Both lookups use the same zombie key and run before UnlockZombie; the counter increment
        // then adds one copy on top of the unlock.
        var zombieSave = TG_Static.gameData.zombieSaveDataList[bonusZombie.zombieToUnlock];
        var zombieData = TG_Static.specialZombieDict[bonusZombie.zombieToUnlock];
        TG_Static.gameData.UnlockZombie(bonusZombie.zombieToUnlock);
        zombieSave.counter++;

        string exText = TG_Static.localizer.DirectLocalization("generalUI/bonusZombie");
        string defaultText = TG_Static.localizer.DirectLocalization("worldMapUI/freeZombie");
        // The localized subtitle template carries a [ZOMBIE] placeholder, which is replaced with
        // the zombie's name.
        string subtitle = defaultText.Replace("[ZOMBIE]", zombieData.zombieName);
        TG_PopUpManager.PopupData popup = new TG_PopUpManager.PopupData(exText, zombieData.headFrontNormalSprites[0], zombieData.zombieName, subtitle);

        // The zombie's DNA requirements are marked equipped before the popup opens, so they are
        // already active when the player sees the popup.
        EquipZombieDnaIngridient(zombieData);
        TG_GenericSingleton<TG_PopUpManager>.Instance.ShowPopUpZombie(popup, HidePopUp);
    }

    private void HidePopUp()
    {
		TG_GenericSingleton<TG_PopUpManager>.Instance.Hide();
		TG_GenericSingleton<TG_WorldMap>.Instance.EnableAllMap();
		TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.AnimateProgressUI();
    }

    private void EquipZombieDnaIngridient(TG_SO_ZombieData zombieData)
    {
        // Walks the requirement array from its end, flagging each DNA type equipped in the save
        // data and counting it once as a BUY_DNA statistic keyed by the DNA type's name; an empty
        // array changes nothing.
        for(int i = zombieData.dnaRequirement.Length - 1; i >= 0; i--)
        {
            TG_DnaType dnaType = zombieData.dnaRequirement[i];
            TG_Static.gameData.dnaSaveDataList[dnaType].isEquiped = true;
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.BUY_DNA, dnaType.ToString()), 1);
        }
    }
}
