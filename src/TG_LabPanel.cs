/*
 * Base for the lab panels the manager switches between; by default buy and equip only play a
 * sound, and Open and the money refresh do nothing.
 */
using UnityEngine;

public abstract class TG_LabPanel : MonoBehaviour
{
    public TG_LabUIManager labManager;

    public virtual void Open(bool isUnlocked) 
    {
    }

	public virtual void InfoBuyButtonDownFunction()
	{
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioBuy();
	}

	public virtual void InfoEquipButtonDownFunction()
	{
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
	}

    public virtual void UpdateOnMoneyChange()
    {
    }
}
