/*
 * Runs one New Game Plus feature tile. Init caches the tile's Image, wires three button handlers,
 * then draws its state from TG_NewGamePlusManager. The tile hides both buttons until the player
 * level reaches the unlock level. After that it shows a buy button until the feature is bought,
 * and an activation toggle afterwards. Every click also calls the caller's featureDescAct and
 * plays a sound.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TG_NewGamePlusButton : MonoBehaviour
{
    public TG_NewGamePlusType featureType;

    [SerializeField]
    private Button featureButton;
    private Image featureButtonImage;

    [Header("Feature Information")]
    [SerializeField]
    public Text nameText;

    [Header("Button Reference")]
    [SerializeField]
    private GameObject buyButtonHolder;
    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private GameObject activationButtonHolder;
    [SerializeField]
    private Button activationButton;

    [Header("Others")]
    [SerializeField]
    private Sprite selectedSprite;
    [SerializeField]
    private Sprite lockedSprite;
    [SerializeField]
    private Sprite unlockedSprite;
    [SerializeField]
    private Sprite activeSprite;
    [SerializeField]
    private Sprite activeToggleSprite;
    [SerializeField]
    private Sprite nonActivateToggleSprite;

    public void Init(Action featureDescAct)
    {
        // Cached first, because every appearance method below writes this image's sprite.
        featureButtonImage = featureButton.GetComponent<Image>();

        AssignButtonFunction(featureDescAct);
        SetFeatureButtonAppearance();
        SetBuyButtonAppearance();
        // Activation is drawn last, so its sprite replaces whichever one
        // SetFeatureButtonAppearance chose. It also writes the status back to the manager.
        this._SetFeatureActivation(TG_NewGamePlusManager.GetFeatureActivationStatus(featureType, false));
    }

    public void SetFeatureButtonAppearance()
    {
        bool unlockStatus = TG_NewGamePlusManager.GetFeatureUnlockStatus(featureType);
        bool purchaseStatus = TG_NewGamePlusManager.GetFeaturePurchaseStatus(featureType);
        nameText.text = TG_Static.newGamePlusLibrary.GetFeatureName(featureType);
        priceText.text = TG_Static.newGamePlusLibrary.GetFeaturePrice(featureType).ToString();

        if (unlockStatus)
        {
            if (purchaseStatus)
            {
                featureButtonImage.sprite = unlockedSprite;
                buyButtonHolder.SetActive(false);
                activationButtonHolder.SetActive(true);
            }
            else
            {
                featureButtonImage.sprite = lockedSprite;
                buyButtonHolder.SetActive(true);
                activationButtonHolder.SetActive(false);
            }
        }
        else {
            featureButtonImage.sprite = lockedSprite;
            buyButtonHolder.SetActive(false);
            activationButtonHolder.SetActive(false);
        }

        SetBuyButtonAppearance();
    }

    public void SetBuyButtonAppearance() {
        // Updates the buy button only while its own object is active; it is enabled when the token
        // balance covers the price.
        if (buyButton.gameObject.activeSelf) {
            bool status = TG_NewGamePlusManager.IsFeatureCanBePurchased(featureType);
            if (status) {
                buyButton.interactable = true;
            } else {
                buyButton.interactable = false;
            }
        }
    }

    public void SelectButton()
    {
        featureButtonImage.sprite = selectedSprite;
    }

    private void AssignButtonFunction(Action featureDescAct)
    {
        this.featureButton.onClick.AddListener(() =>
        {
            featureDescAct();
            // SelectButton runs after featureDescAct, so the selected sprite is the one left
            // showing.
            SelectButton();
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        });

        this.buyButton.onClick.AddListener(() =>
        {
            _PurchaseFeature();
            featureDescAct();
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioBuy();
        });

        this.activationButton.onClick.AddListener(()=>{
            // Toggles by reading the current status and passing its opposite to
            // _SetFeatureActivation, which also stores it.
            _SetFeatureActivation(!TG_NewGamePlusManager.GetFeatureActivationStatus(featureType, false));
            featureDescAct();
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        });
    }

	/// <summary>
	/// Activation is set on after the purchase call whether or not the coins covered the price. The
	/// buttons are then redrawn from the stored purchase state.
	/// </summary>
	private void _PurchaseFeature()
	{
        TG_NewGamePlusManager.PurchaseFeature(this.featureType);
        TG_NewGamePlusManager.SetFeatureActivationStatus(this.featureType, true);
        _SetFeatureActivation(TG_NewGamePlusManager.GetFeatureActivationStatus(featureType, false));
        SetBuyButtonAppearance();
        SetFeatureButtonAppearance();
	}

    public void _SetFeatureActivation(bool status)
    {
        // The toggle knob moves by anchors: it fills the right half of its parent when active and
        // the left half when not.
        RectTransform rt = activationButton.GetComponent<RectTransform>();
        if (status)
        {
            rt.anchorMin = new Vector2(0.5f, rt.anchorMin.y);
            rt.anchorMax = new Vector2(1, rt.anchorMax.y);
            activationButton.image.sprite = activeToggleSprite;
            featureButtonImage.sprite = activeSprite;
        }
        else
        {
            rt.anchorMin = new Vector2(0, rt.anchorMin.y);
            rt.anchorMax = new Vector2(0.5f, rt.anchorMax.y);
            activationButton.image.sprite = nonActivateToggleSprite;
            featureButtonImage.sprite = unlockedSprite;
        }

        // Writes the shown state into the manager's temporary activation data, so the toggle and
        // the stored flag match.
        TG_NewGamePlusManager.SetFeatureActivationStatus(featureType, status);
    }
}
