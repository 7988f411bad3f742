/*
 * Builds the settings panel: volume, resolution, fullscreen, blood effect and colour, language and
 * quality. Awake adapts the layout to the scene, loads current values from TG_Static and the audio
 * manager, and wires the sliders and buttons. Start completes the blood toggle and the language
 * label. Each switch handler cycles an index through one of the lists with wrap-around, saves it
 * through TG_SaveLoadManager, applies it and plays the button sound. The static lists
 * resolutionRatio, avaiableQualityList and avaiableBloodColorList must already be filled when
 * Awake runs, since it indexes them directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using HeavyDutyInspector;

public class TG_SettingMenu : MonoBehaviour
{
	private const string next = "NEXT";
	private const string prev = "PREV";

	// ===================================== PUBLIC MEMBERS
	public delegate void OnChangeResolution();
	/// <summary>
	/// Invoked after a resolution or language change so that subscribers can refresh; skipped while
	/// null.
	/// </summary>
	[HideInInspector] public OnChangeResolution onChangeResolution;

	[HideInInspector]
	public List<string> avaiableLanguageList = new List<string>();

	// ===================================== PRIVATE MEMBERS
	[SerializeField] private GameObject settingMenu;

	public Text titleText;

	// ===================================== PRIVATE MEMBERS
	[Space(5)] [Header("Volume")]
	[SerializeField] private Slider sfxVolumeSlider;
	[SerializeField] private Slider bgmVolumeSlider;

	[Space(5)] [Header("Resolution")]
	[SerializeField] private GameObject resolutionPanel;
	[SerializeField] private Text resolutionText;
	[SerializeField] private Button increaseResButton;
	[SerializeField] private Button decreaseResButton;
	/// <summary>
	/// Shared across all instances. Entries must have the "WIDTHxHEIGHT" form that SetResolution
	/// parses, and it is the position in this list that gets saved.
	/// </summary>
	[HideInInspector] public static List<string> resolutionRatio = new List<string>();
	private int resolutionListIndex;

	[SerializeField] private GameObject fullScreenPanel;
	[SerializeField] private Button fullScreenButton;
	private bool isFullScreenOn;

	[Space(5)] [Header("Blood Effect")]
	[SerializeField] private Button bloodButton;
	private bool isBloodEffectOn;

	[Space(5)] [Header("Language")]
	[SerializeField] private Text languageText;
	[SerializeField] private Button nextLanguageButton;
	[SerializeField] private Button prevLanguageButton;
	private int languageIndex;

	private int qualityIndex;
	[SerializeField] private Text qualityText;
	[Space(5)] [Header("Quality")]
	[HideInInspector] public static List<string> avaiableQualityList = new List<string>();
	[SerializeField] private Button nextQualityButton;
	[SerializeField] private Button prevQualityButton;
	

	private int bloodColorIndex;
	[Space(5)] [Header("Blood Color")]
	[HideInInspector] public static List<Color> avaiableBloodColorList = new List<Color>();
	[SerializeField] private Image bloodColorImage;
	[SerializeField] private Button nextbloodColorButton;
	[SerializeField] private Button prevbloodColorButton;

	[Space(5)] [Header("In Game UI")]
	public GameObject inGameButtonPanelGo;
	public Button restartButton;
	public Button quitButton;
	public Button backButton;

	[Space(5)] [Header("Others")]
	[SerializeField] private Sprite activeButtonSprite;
	[SerializeField] private Sprite nonActivateButtonSprite;

	/// <summary>
	/// Labels whose best-fit font sizes ResizeAllSettingNameFont makes uniform.
	/// </summary>
	[SerializeField] private List<Text> settingNameText;

	// ===========================================================
	// ENGINE METHODS
	// ===========================================================
	private void Awake()
	{
		avaiableLanguageList = TG_Static.avaiableLanguageList;

		// Differentiate MENU vs GAMEPLAY
		RectTransform _panel = settingMenu.GetComponent<RectTransform>();
		string sceneName = SceneManager.GetActiveScene().name;
		// All three scene branches set the same vertical anchors (0.2 to 0.85) and hide restart;
		// the menu scene also hides quit. Any other scene keeps the authored layout and buttons.
		if (sceneName == "TG_WorldMapScene" || sceneName == "TG_GameTutorialScene")
		{
			// Setup for WORLD MAP scene
			inGameButtonPanelGo.SetActive(true);
			_panel.anchorMin = new Vector2(_panel.anchorMin.x, 0.2f);
			_panel.anchorMax = new Vector2(_panel.anchorMax.x, 0.85f);

			restartButton.gameObject.SetActive(false);
		}
		else if (sceneName == "TG_GameScene")
		{
			// Setup for GAME scene
			inGameButtonPanelGo.SetActive(true);
			_panel.anchorMin = new Vector2(_panel.anchorMin.x, 0.2f);
			_panel.anchorMax = new Vector2(_panel.anchorMax.x, 0.85f);

			restartButton.gameObject.SetActive(false);
		}
		else if (sceneName == "TG_Menu")
		{
			// Setup for MENU scene
			inGameButtonPanelGo.SetActive(true);
			_panel.anchorMin = new Vector2(_panel.anchorMin.x, 0.2f);
			_panel.anchorMax = new Vector2(_panel.anchorMax.x, 0.85f);

			restartButton.gameObject.SetActive(false);
			quitButton.gameObject.SetActive(false);
		}

		// Setup Values
		TG_AudioManager myAudioManager = TG_GenericSingleton<TG_AudioManager>.Instance;
		// If no audio manager exists, the sliders keep their authored values.
		if (myAudioManager)
		{
			sfxVolumeSlider.value = myAudioManager.GetSfxVolume();
			bgmVolumeSlider.value = myAudioManager.GetBgmVolume();
		}


		// The saved volumes were loaded above before these handlers are attached, so loading them
		// does not write back to the audio manager. Only listeners added at runtime are cleared
		// here.
		sfxVolumeSlider.onValueChanged.RemoveAllListeners();

		bgmVolumeSlider.onValueChanged.RemoveAllListeners();
		// Adjust volume button
		sfxVolumeSlider.onValueChanged.AddListener((a) => 
		{
		    // _AdjustSfxVolume reads the slider directly, so the value passed to this lambda is
		    // ignored.
		    _AdjustSfxVolume();
		});
		bgmVolumeSlider.onValueChanged.AddListener((a) =>
		{
		    _AdjustBgmVolume();
		});

		// Resolution Functionality
		InitResolutionUI();

		// Language functionality
		nextLanguageButton.onClick.AddListener(() => 
		{
			_SwitchLanguage(next);
		});
		prevLanguageButton.onClick.AddListener(() => 
		{
			_SwitchLanguage(prev);
		});

		// Quality functionality
		nextQualityButton.onClick.AddListener(delegate {
			_SwitchQuality(next);
		});
		prevQualityButton.onClick.AddListener(delegate {
			_SwitchQuality(prev);
		});
		// If the saved quality is not in the list, qualityIndex stays 0 and the first entry is
		// shown.
		string savedQuality = TG_Static.quality;
		for (int i = 0; i < avaiableQualityList.Count; i++)
		{
			if(avaiableQualityList[i] == savedQuality)
			{
				qualityIndex = i;
				break;
			}
		}
		string _qualityText = TG_Static.localizer.DirectLocalization("generalUI/" + avaiableQualityList[qualityIndex]);
		// When localization returns nothing, the raw entry upper-cased is shown instead, e.g.
		// "High" becomes "HIGH".
		if(_qualityText == null || _qualityText == string.Empty)
		{
			_qualityText = avaiableQualityList[qualityIndex].ToUpper();
		}
		qualityText.text = _qualityText;

		// Blood color functionality
		nextbloodColorButton.onClick.AddListener(delegate {
			_SwitchBlood(next);
		});
		prevbloodColorButton.onClick.AddListener(delegate {
			_SwitchBlood(prev);
		});
		bloodColorIndex = TG_Static.bloodColorIndex;
		bloodColorImage.color = avaiableBloodColorList[TG_Static.bloodColorIndex];

		// Back to menu
		backButton.onClick.AddListener(delegate {
			// Here the back button only reports the current language to analytics. LateUpdate also
			// fires it when Escape is pressed.
			TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterLanguageChoosen(TG_Static.language);
		});
	}

    private void Start()
    {
		if(bloodButton)
        {
			bloodButton.onClick.AddListener(_ToggleBloodEffect);
			// The flag is set inverted because ToggleButton flips it. With bloodEffect true, the
			// flag starts false, and ToggleButton turns it true and shows the active sprite.
			isBloodEffectOn = !TG_Static.bloodEffect;
			ToggleButton(ref isBloodEffectOn, bloodButton);
		}

		// Find language index based on persist save data
		string _language = TG_Static.language;
		for (int i = 0; i < avaiableLanguageList.Count; i++)
        {
			if(avaiableLanguageList[i] == _language)
            {
				languageIndex = i;
				break;
			}
		}
		// If the saved language is not found, languageIndex keeps its default of 0.
		string _languageText = TG_Static.localizer.DirectLocalization("language/" + avaiableLanguageList[languageIndex]);
		languageText.text = _languageText.ToUpper();

		// This runs after the language label is set, so the best-fit pass measures the final text.
		ResizeAllSettingNameFont();
	}

	private void InitResolutionUI()
    {
		fullScreenPanel.SetActive(true);
		resolutionPanel.SetActive(true);

		increaseResButton.onClick.AddListener(() =>
		{
			_SwitchResolution(next);
		});
		decreaseResButton.onClick.AddListener(() =>
		{
			_SwitchResolution(prev);
		});
		resolutionListIndex = TG_Static.resolutionIndex;
		resolutionText.text = resolutionRatio[resolutionListIndex];

		fullScreenButton.onClick.AddListener(_ToggleFullScreen);
		// Also inverted for ToggleButton: a saved 0 ends up as off and any other value as on,
		// which matches _ToggleFullScreen saving 0 for off and 1 for on.
		isFullScreenOn = TG_Static.fullscreen == 0f;
		ToggleButton(ref isFullScreenOn, fullScreenButton);
	}

	private void LateUpdate()
    {
		// Escape clicks back only while that button is active in the hierarchy, so a hidden panel
		// ignores the key.
		if(Input.GetKeyDown(KeyCode.Escape) && backButton.gameObject.activeInHierarchy == true)
        {
			backButton.onClick.Invoke();
		}
	}

	// ===========================================================
	// FUNCTIONS
	// ===========================================================
	private void _AdjustSfxVolume()
	{
		// Volume changes reach the audio manager only while the slider is visible in the
		// hierarchy.
		if (sfxVolumeSlider.gameObject.activeInHierarchy == true)
		{
			TG_AudioManager myAudioManager = TG_GenericSingleton<TG_AudioManager>.Instance;
			myAudioManager.SetSfxVolume(sfxVolumeSlider.value);
		}
	}

	private void _AdjustBgmVolume()
	{
		if (bgmVolumeSlider.gameObject.activeInHierarchy == true)
		{
			TG_AudioManager myAudioManager = TG_GenericSingleton<TG_AudioManager>.Instance;
			myAudioManager.SetBgmVolume(bgmVolumeSlider.value);
		}
	}

	private void _SwitchResolution(string changeRes)
	{
		if (changeRes == next)
		{
			resolutionListIndex++;
			if (resolutionListIndex > resolutionRatio.Count - 1)
			{
				resolutionListIndex = 0;
			}
		}
		else if (changeRes == prev)
		{
			resolutionListIndex--;
			if (resolutionListIndex < 0)
			{
				resolutionListIndex = resolutionRatio.Count - 1;
			}
		}
		// The index is saved before it is applied; the current fullscreen flag is kept when
		// applying.
		TG_SaveLoadManager.SaveSetting("RESOLUTION", resolutionListIndex);

		resolutionText.text = resolutionRatio[resolutionListIndex];

		SetResolution(resolutionRatio[resolutionListIndex], isFullScreenOn);

		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

		// The labels are refit after the resolution change.
		ResizeAllSettingNameFont();

		if(onChangeResolution != null)
        {
			onChangeResolution();
        }
	}

	public static void SetResolution(string resolution, bool fullScreenMode)
    {
		// For "1280x720", IndexOf('x') is 4, so width parses "1280" and height parses
		// Substring(5), "720". A string with no 'x' gives -1 and makes Substring throw.
		int width = int.Parse(resolution.Substring(0, resolution.IndexOf('x')));
		int height = int.Parse(resolution.Substring(resolution.IndexOf('x') + 1));
		Screen.SetResolution(width, height, fullScreenMode);
	}
	
	private void _ToggleFullScreen()
	{
		ToggleButton(ref isFullScreenOn, fullScreenButton);
		// ToggleButton flips the flag first, then 1 is saved for on and 0 for off. The current
		// resolution is then reapplied with the new mode.
		TG_SaveLoadManager.SaveSetting("FULLSCREEN", isFullScreenOn == false ? 0 : 1);
		SetResolution(resolutionRatio[resolutionListIndex], isFullScreenOn);
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
	}

	private void _ToggleBloodEffect()
    {
		ToggleButton(ref isBloodEffectOn, bloodButton);
		TG_SaveLoadManager.SaveSetting("BLOOD", isBloodEffectOn == false ? 0 : 1);
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

		// The live effect is updated only when a game manager exists, and it is passed
		// TG_Static.bloodEffect rather than the local flag.
		if(TG_GenericSingleton<TG_GameManager>.Instance)
        {
			TG_GenericSingleton<TG_GameManager>.Instance.charaManager.bloodEffect.ToggleBloodEffect(TG_Static.bloodEffect);
		}
	}

	private void _SwitchLanguage(string changeLanguage)
	{
		if (changeLanguage == next)
		{
			languageIndex++;
			if (languageIndex > avaiableLanguageList.Count - 1)
			{
				languageIndex = 0;
			}
		}
		else if (changeLanguage == prev)
		{
			languageIndex--;
			if (languageIndex < 0)
			{
				languageIndex = avaiableLanguageList.Count - 1;
			}
		}

		TG_SaveLoadManager.SaveLanguage(avaiableLanguageList[languageIndex]);

		string _languageText = TG_Static.localizer.DirectLocalization("language/" + avaiableLanguageList[languageIndex]);
		languageText.text = _languageText.ToUpper();

		// The quality label is localized again because its text depends on the language that was
		// just saved.
		string _qualityText = TG_Static.localizer.DirectLocalization("generalUI/" + avaiableQualityList[qualityIndex]);
		if (_qualityText == null || _qualityText == string.Empty)
		{
			_qualityText = avaiableQualityList[qualityIndex].ToUpper();
		}
		qualityText.text = _qualityText;

		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

		ResizeAllSettingNameFont();

		// The resolution callback is reused so that subscribers can refresh after label text
		// changes.
		if (onChangeResolution != null)
		{
			onChangeResolution();
		}
	}

	private void _SwitchQuality(string changeQuality)
	{
		if (changeQuality == next)
		{
			qualityIndex++;
			if (qualityIndex > avaiableQualityList.Count - 1)
			{
				qualityIndex = 0;
			}
		}
		else if (changeQuality == prev)
		{
			qualityIndex--;
			if (qualityIndex < 0)
			{
				qualityIndex = avaiableQualityList.Count - 1;
			}
		}

		TG_SaveLoadManager.SaveQuality(avaiableQualityList[qualityIndex]);

		string _qualityText = TG_Static.localizer.DirectLocalization("generalUI/" + avaiableQualityList[qualityIndex]);
		if (_qualityText == null || _qualityText == string.Empty)
        {
			_qualityText = avaiableQualityList[qualityIndex].ToUpper();
		}
		qualityText.text = _qualityText;
		// Passing true lets Unity apply expensive changes such as anti-aliasing.
		QualitySettings.SetQualityLevel(qualityIndex, true);

		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
	}

	private void _SwitchBlood(string changeQuality)
	{
		if (changeQuality == next)
		{
			bloodColorIndex++;
			if (bloodColorIndex > avaiableBloodColorList.Count - 1)
			{
				bloodColorIndex = 0;
			}
		}
		else if (changeQuality == prev)
		{
			bloodColorIndex--;
			if (bloodColorIndex < 0)
			{
				bloodColorIndex = avaiableBloodColorList.Count - 1;
			}
		}

		TG_SaveLoadManager.SaveBloodColor(bloodColorIndex);
		bloodColorImage.color = avaiableBloodColorList[bloodColorIndex];

		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

		if (TG_GenericSingleton<TG_GameManager>.Instance)
		{
			// The game manager regenerates its blood colour data only when one is present.
			TG_GenericSingleton<TG_GameManager>.Instance.charaManager.bloodEffect.GenerateNewBloodColorData();
		}
	}

	/// <summary>
	/// Flips status through ref, then moves the knob. On sets horizontal anchors 0.5–1 with the
	/// active sprite; off sets 0–0.5 with the inactive sprite. Callers pre-set the flag to the
	/// opposite of the state they want shown.
	/// </summary>
	private void ToggleButton(ref bool status, Button button)
    {
		RectTransform buttonTransform = button.GetComponent<RectTransform>();

		status = !status;
		if(status == true)
        {
			buttonTransform.anchorMin = new Vector2(0.5f, buttonTransform.anchorMin.y);
			buttonTransform.anchorMax = new Vector2(1f, buttonTransform.anchorMax.y);

			button.image.sprite = activeButtonSprite;
		}
		else
        {
			buttonTransform.anchorMin = new Vector2(0f, buttonTransform.anchorMin.y);
			buttonTransform.anchorMax = new Vector2(0.5f, buttonTransform.anchorMax.y);

			button.image.sprite = nonActivateButtonSprite;
		}
    }

	public void ResizeAllSettingNameFont()
    {
		foreach (Text text in settingNameText)
		{
			// Resetting max to 12 first lets each label best-fit afresh instead of staying capped
			// by an earlier pass.
			text.resizeTextMinSize = 8;
			text.resizeTextMaxSize = 12;
		}
		// Forcing the canvas update makes the text generators compute best-fit sizes now, so
		// fontSizeUsedForBestFit reflects the new range.
		Canvas.ForceUpdateCanvases();

		// Find the smallest size possible
		int minSizeUsedForBestFit = 99;
		foreach (Text text in settingNameText)
		{
			int _size = text.cachedTextGenerator.fontSizeUsedForBestFit;
			if (_size < minSizeUsedForBestFit)
			{
				minSizeUsedForBestFit = _size;
			}
		}

		// Set minimum font size to all text
		int _minSizeUsedForBestFit = (int)(minSizeUsedForBestFit / transform.root.GetComponent<Canvas>().scaleFactor);
		foreach (Text text in settingNameText)
		{
			text.resizeTextMaxSize = _minSizeUsedForBestFit;
		}
	}
}
