/*
 * Lets the player cycle through the shared language list before continuing. Each choice is saved
 * at once, and its localized name is shown in upper case. Awake wires the next and prev buttons to
 * _Switchlanguage. Start forces Japanese when isDMMBuild is set. ShowLanguageSetting hooks the
 * caller's action onto the continue button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HeavyDutyInspector;

public class TG_InitLanguageSettingMenu : MonoBehaviour 
{
	private const string next = "NEXT";
	private const string prev = "PREV";

	private List<string> avaiableLanguageList = new List<string>();

	// ===================================== PRIVATE MEMBERS
	[SerializeField] private Text languageText;
	[SerializeField] private Button nextLanguageButton;
	[SerializeField] private Button prevLanguageButton;
	[SerializeField] private Button continueButton;

	private int languageIndex;

	public bool isDMMBuild;


	// ===========================================================
	// ENGINE METHODS
	// ===========================================================
	private void Awake()
	{
		// This takes TG_Static's list reference rather than a copy, so indices here line up with
		// the names that get saved.
		avaiableLanguageList = TG_Static.avaiableLanguageList;

		// Button Click
		nextLanguageButton.onClick.AddListener(() =>
		{
			_Switchlanguage(next);
		});
		prevLanguageButton.onClick.AddListener(() =>
		{
			_Switchlanguage(prev);
		});
	}

    private void Start()
	{
		if(isDMMBuild)
		{
			for (int i = 0; i < avaiableLanguageList.Count; i++)
			{
				// The loop has no break, so a repeated "Japanese" entry makes the last match win.
				// If the entry is absent, the index stays 0 and nothing is saved or shown.
				if(avaiableLanguageList[i] == "Japanese")
				{
					languageIndex = i;
					TG_SaveLoadManager.SaveLanguage(avaiableLanguageList[languageIndex]);
					string _languageText = TG_Static.localizer.DirectLocalization("language/" + avaiableLanguageList[languageIndex]);
					languageText.text = _languageText.ToUpper();
				}
			}
		}
	}

	// ===========================================================
	// FUNCTIONS
	// ===========================================================
	public void ShowLanguageSetting(System.Action continueAction)
	{
		// Each call adds another listener without removing earlier ones, so two calls would run
		// both actions on one click.
		continueButton.onClick.AddListener(()=> 
		{
			continueAction.Invoke();
		});
	}

	private void _Switchlanguage(string changeLanguage)
	{
        if(changeLanguage == next)
        {
			// The index wraps: with 3 languages, next from index 2 gives 0 and prev from 0 gives
			// 2.
			languageIndex++;
			if (languageIndex > avaiableLanguageList.Count - 1)
			{
				languageIndex = 0;
			}
        }
        else if(changeLanguage == prev)
        {
			languageIndex--;
			if(languageIndex < 0)
            {
				languageIndex = avaiableLanguageList.Count - 1;
            }
        }

		// The language is saved before its label is localized.
		TG_SaveLoadManager.SaveLanguage(avaiableLanguageList[languageIndex]);

        string _languageText = TG_Static.localizer.DirectLocalization("language/" + avaiableLanguageList[languageIndex]);
        languageText.text = _languageText.ToUpper();

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
	}
}
