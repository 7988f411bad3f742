/*
 * Shows one popup at a time, either the icon-and-text panel or the plain text panel, with buttons
 * instantiated from a prefab. Each Show method fills its panel, replaces the old buttons with one
 * continue button and calls Show. Show activates the manager and restarts the scale bounce. Hide
 * deactivates everything and destroys the buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UI Popup messages. Singleton manager.
/// </summary>
public class TG_PopUpManager : TG_GenericSingleton<TG_PopUpManager>
{
	#region Unity Editor Property Atributes

	#region Childs
	[SerializeField]
	GameObject popUpButtonPrefab;

	[SerializeField]
	GameObject popUpPanel;


	[SerializeField]
	TG_PopUpZombie popUpZombiePanel;

	[SerializeField]
	TG_PopUpNormal popUpNormalPanel;


	[SerializeField]
	GameObject buttonContainer;

	/// <summary>
	/// Buttons created by AddButton since the last ResetButtons; null until the first reset, which
	/// Awake triggers through Hide.
	/// </summary>
	List<TG_Button> buttons;
	#endregion

	#region Animation
	[Header("Pop Up Animation")]
	[SerializeField]
	Ease effectScaleUp;
	[SerializeField]
	Ease effectScaleDown;
	[SerializeField]
	float offsetSizeX = 0.35f;
	[SerializeField]
	float offsetSizeY = 0.35f;
	[SerializeField]
	float timeScaleUp = 0.09f;
	[SerializeField]
	float timeScaleDown = 0.2f;
	#endregion
	#endregion


	#region Public or Editor set Properties

	#endregion


	#region Cache Variables
	Coroutine animationCoroutine;
	/// <summary>
	/// Editor scale of the panel, captured in Awake so the bounce always settles back to it even if
	/// interrupted mid-overshoot.
	/// </summary>
	Vector3 panelScale;
	#endregion


	#region Start & Stop Callbacks
	//Overridable by children class
	public override void Awake()
	{
		base.Awake();

		panelScale = popUpPanel.GetComponent<RectTransform>().localScale;
		Hide();
	}
	#endregion


	#region Utility Methods

	#region Animation
	IEnumerator AnimationCanvas()
	{
		RectTransform rt = popUpPanel.GetComponent<RectTransform>();
		rt.DOKill();

		float w = panelScale.x;
		float h = panelScale.y;

		rt.localScale = new Vector3(0f, 0f, 1f);

		// The X tween isn't awaited, so X and Y scale together. With a panel scale of 1 and
		// offsets of 0.35, both grow from 0 to 1.35 in 0.09 s, then settle to 1 in 0.2 s.
		rt.DOScaleX(w + offsetSizeX, timeScaleUp).SetEase(effectScaleUp).WaitForCompletion();
		yield return rt.DOScaleY(h + offsetSizeY, timeScaleUp).SetEase(effectScaleUp).WaitForCompletion();

		rt.DOScaleX(w, timeScaleDown).SetEase(effectScaleDown).WaitForCompletion();
		yield return rt.DOScaleY(h, timeScaleDown).SetEase(effectScaleDown).WaitForCompletion();

	}

	#endregion

	#endregion

	#region API

	public void ShowPopUpZombie(PopupData popupData, Action function = null)
	{
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioNewItemPopUp();
		popUpZombiePanel.gameObject.SetActive(true);

		popUpZombiePanel.titleBarText.text = popupData.title;
		if (popupData.icon != null)
		{
			popUpZombiePanel.descriptionImage.enabled = true;
			popUpZombiePanel.descriptionImage.sprite = popupData.icon;
			popUpZombiePanel.descriptionImage.SetNativeSize();

			Vector2 initIcon = popUpZombiePanel.descriptionImage.GetComponent<RectTransform>().sizeDelta;

			// Shrinks large icons so the longer side becomes 50: a 200x100 sprite gets diff 0.25
			// and ends at 50x25, while icons within 50 keep their native size.
			if(initIcon.x > 50 || initIcon.y > 50)
			{
				float diff = 50f / Mathf.Max(initIcon.x, initIcon.y);

				Vector2 newSizeDelta = new Vector2(initIcon.x * diff, initIcon.y * diff);
				popUpZombiePanel.descriptionImage.GetComponent<RectTransform>().sizeDelta = newSizeDelta;
			}
		}
		else
		{
			popUpZombiePanel.descriptionImage.enabled = false;
		}
		// The 2x scale applies on top of the size set above, so a 50x25 icon shows as 100x50.
		popUpZombiePanel.descriptionImage.rectTransform.localScale = new Vector3(2, 2, 2);

		//Ticker Text
		popUpZombiePanel.titleDescriptionText.text = popupData.name;

		//Descriptoin
		popUpZombiePanel.descriptionText.text = popupData.description;

		ResetButtons();
		string text = TG_Static.localizer.DirectLocalization("generalUI/continue");
		// Falls back to the literal label when the localizer returns an empty string for the key.
		AddButton((text != string.Empty) ? text : "Continue", true, function);

		Show();
	}

	public void ShowPopUpReporter(PopupData popupData, Action function = null)
	{
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioNewItemPopUp();
		popUpZombiePanel.gameObject.SetActive(true);

		popUpZombiePanel.titleBarText.text = popupData.title;
		if (popupData.icon != null)
		{
			popUpZombiePanel.descriptionImage.enabled = true;
			popUpZombiePanel.descriptionImage.sprite = popupData.icon;
			popUpZombiePanel.descriptionImage.SetNativeSize();
			// Unlike the zombie popup, this divides the native size by a fixed 4.85 instead of
			// capping it at 50.
			popUpZombiePanel.descriptionImage.GetComponent<RectTransform>().sizeDelta /= 4.85f;
			var pos = popUpZombiePanel.descriptionImage.GetComponent<RectTransform>().localPosition;
		}
		else
		{
			popUpZombiePanel.descriptionImage.enabled = false;
		}
		popUpZombiePanel.descriptionImage.rectTransform.localScale = new Vector3(2, 2, 2);

		//Ticker Text
		popUpZombiePanel.titleDescriptionText.text = popupData.name;

		//Descriptoin
		popUpZombiePanel.descriptionText.text = popupData.description;

		ResetButtons();
		string text = TG_Static.localizer.DirectLocalization("generalUI/continue");
		AddButton((text != string.Empty) ? text : "Continue", true, function);

		Show();
	}

	public void ShowNormalPopUp(string description, Action function = null, bool showAnimation = true)
	{
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioNewItemPopUp();
		popUpNormalPanel.gameObject.SetActive(true);

		popUpNormalPanel.descriptionText.text = description;

		ResetButtons();
		// Without a callback no button is created, so the popup has no button of its own.
		if (function != null)
		{
			string text = TG_Static.localizer.DirectLocalization("generalUI/continue");
			AddButton((text != string.Empty) ? text : "Continue", true, function);
		}

		// With showAnimation false, Show isn't called, so the manager's object is not activated or
		// animated here.
		if (showAnimation)
			Show();
	}
    private void ResetButtons()
    {
		if (buttons != null)
		{
			// Destroy takes effect at the end of the frame, so the old buttons still exist this
			// frame, but the list is replaced at once.
			for (int i = buttons.Count - 1; i >= 0; i--)
			{
				Destroy(buttons[i].gameObject);
			}
		}

		buttons = new List<TG_Button>();

	}

    public void AddButton(string label, bool enabled, Action function)
    {
		GameObject bttnGameObj = GameObject.Instantiate(popUpButtonPrefab, buttonContainer.transform);
		TG_Button bttn = bttnGameObj.GetComponent<TG_Button>();
		bttn.Init(string.Empty, null);
		bttn.label.text = label;
		bttn.enabled = enabled;

		if (function != null)
		{
			// The listener only runs function and plays the click sound; the popup isn't hidden
			// here, so closing it is left to function.
			bttn.button.onClick.AddListener(() =>
			{
				function.Invoke();
				TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
			});
		}

		buttons.Add(bttn);
	}
	#endregion

	#region BASE API
	void Show()
	{
		gameObject.SetActive(true);
		GetComponent<Image>().enabled = true;

		if (animationCoroutine != null)
		{
			// Stops a running bounce so a second Show restarts the animation from zero scale.
			StopCoroutine(animationCoroutine);
		}
		animationCoroutine = StartCoroutine(AnimationCanvas());
	}

	public void Hide()
	{
		popUpNormalPanel.gameObject.SetActive(false);
		popUpZombiePanel.gameObject.SetActive(false);
		gameObject.SetActive(false);
		ResetButtons();

		if (animationCoroutine != null)
		{
			StopCoroutine(animationCoroutine);
		}
	}
	#endregion

	#region Define
	[Serializable]
	public class PopupData
	{
		public string title;
		public Sprite icon;
		public string name;
		public string description;
		public PopupData(string title, Sprite icon, string name, string description)
		{
			this.title = title;
			this.icon = icon;
			this.name = name;
			this.description = description;
		}
	}
	public enum PopUpType
	{
		NormalText,
		Zombie
	}
	#endregion
}
