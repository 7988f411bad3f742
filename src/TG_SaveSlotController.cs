/*
 * Shows one save slot for the entry at an index in TG_Static.gameDataList. Init switches between
 * an empty look and a filled look that lists the save's name, date, money, DNA, day, cure and
 * infection. DeleteButtonDown deletes the named save, nulls the list entry and calls Init again,
 * so the slot redraws as empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TG_SaveSlotController : MonoBehaviour
{
	[SerializeField]
	Button myButton;
	[SerializeField]
	Image myImage;
	[SerializeField]
	GameObject saveInfoPanelGo;
	[SerializeField]
	GameObject emptyTextGo;

	[SerializeField]
	SpriteState filledSpriteState;
	[SerializeField]
	SpriteState emptySpriteState;

	[Header("Save Info UI")]
	[SerializeField]
	Text nameText;
	[SerializeField]
	Text dateText;
	[SerializeField]
	Text coinText;
	[SerializeField]
	Text dnaText;
	[SerializeField]
	Text dayText;
	[SerializeField]
	Text cureText;
	[SerializeField]
	Text infectionText;

	[SerializeField]
	public Button deleteButton;

	[HideInInspector]
	public int gameDataIndex;

	public void Init(int gameDataIndex)
	{
		this.gameDataIndex = gameDataIndex;
		TG_GameData data = TG_Static.gameDataList[gameDataIndex];
		// A null entry marks an empty slot.
		if (data == null)
		{
			saveInfoPanelGo.SetActive(false);
			emptyTextGo.SetActive(true);
			// The state's highlighted sprite doubles as the resting image.
			myImage.sprite = emptySpriteState.highlightedSprite;
			myButton.spriteState = emptySpriteState;
		}
		else
		{
			saveInfoPanelGo.SetActive(true);
			emptyTextGo.SetActive(false);
			myImage.sprite = filledSpriteState.highlightedSprite;
			myButton.spriteState = filledSpriteState;
			nameText.text = "Save-" + data.saveName;
			dateText.text = data.GetDate();
			coinText.text = data.GetRemainingMoney().ToString();
			dayText.text = data.day.ToString();
			dnaText.text = data.GetRemainingDNA().ToString();
			float cure = data.GetCure();
			// Cure is shown as a percentage of TG_Static.MAX_CURE; a cure of 25 against a max of
			// 200 shows "12.5%".
			float curevalue = (cure / TG_Static.MAX_CURE) * 100;
			cureText.text = string.Format("{0:0.0}", curevalue) + "%";
			// Abs makes a negative infection progress display as positive.
			float inf = Mathf.Abs(data.CalculateProgressInfection());
			infectionText.text = string.Format("{0:0.0}", inf) + "%";
		}
	}

	public void DeleteButtonDown()
	{
		// The entry at gameDataIndex must be non-null, because its saveName is read before the
		// entry is cleared.
		TG_SaveLoadManager.DeleteGameData(TG_Static.gameDataList[gameDataIndex].saveName);
		TG_Static.gameDataList[gameDataIndex] = null;
		Init(gameDataIndex);
	}


}
