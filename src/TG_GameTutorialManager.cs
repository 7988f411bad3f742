/*
 * Runs a scripted in-game tutorial as a step machine over indexTutorial, from waiting to the end.
 * Each step changes only through NextTutorial, which increments the index, resets the wait timer
 * and calls UpdateTutorial to show that step's text, hint image and UI. Steps advance on a short
 * timer, map clicks, mouse presses, support-button selection, item picks, accumulated camera
 * movement or zoom, or the skip button. Dialog lines come from localization terms under the
 * tutorial category and are taken one per text step. Init temporarily overwrites the saved grenade
 * and Common-zombie counters, and QuitIngame puts them back before returning to the world map.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TG_GameTutorialManager : TG_GameManager {
    [SerializeField] private Text tutorialText;

    /// <summary>
    /// Current step; the constants below are consecutive because NextTutorial only ever adds one.
    /// </summary>
    private int indexTutorial;
    private const int INDEX_TUTORIAL_WAIT_MOVE = 0;
    private const int INDEX_TUTORIAL_SPREAD_ZOMBIE = 1;
    private const int INDEX_TUTORIAL_SPREAD_ZOMBIE_INFO = 2;
    private const int INDEX_TUTORIAL_SPREAD_ZOMBIE_INFO2 = 3;
    private const int INDEX_TUTORIAL_WAIT_ITEM = 4;
    private const int INDEX_TUTORIAL_ITEM = 5;
    private const int INDEX_TUTORIAL_ITEM2 = 6;
    private const int INDEX_TUTORIAL_WAIT_ZOMBIE = 7;
    private const int INDEX_TUTORIAL_ZOMBIE = 8;
    private const int INDEX_TUTORIAL_ZOMBIE2 = 9;
    private const int INDEX_TUTORIAL_MOVE = 10;
    private const int INDEX_TUTORIAL_ZOOM = 11;
    private const int INDEX_TUTORIAL_END_TEXT = 12;
    private const int INDEX_TUTORIAL_END = 13;

    /// <summary>
    /// Sum of absolute camera movement during the move step; moving back and forth still counts.
    /// </summary>
    private float cameraTotalMove;
    private float cameraTotalZoom;
    /// <summary>
    /// Time spent in the current wait step, reset on every step change.
    /// </summary>
    private float tutorialTimer;

    [Header("UI Tutorial")]
    [SerializeField]
    private Button btnSkipTutorial;
    [SerializeField]
    private GameObject tutorialClickImage;
    [SerializeField]
    private GameObject tutorialClickSupportItemImage;

    /// <summary>
    /// Common-zombie counter saved before Init forces it to 1, restored in QuitIngame.
    /// </summary>
    private int starterZombieCommon;
    [Space(3)]
    [Header("Click Animation Setting")]
    [SerializeField] private float fadeInTime = 0.7f;
    /// <summary>
    /// Dialog lines stored in reverse order; GetTutorialContent pops from the end.
    /// </summary>
    private System.Collections.Generic.List<string> listDialog = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Hides the support UI and the hint images, then shows step 0 before base.Init. Localized
    /// dialog loads last, which step 0 can tolerate because it shows no text.
    /// </summary>
    protected override void Init() {
        // The skip button advances exactly one step per press and becomes visible at the
        // camera-move step.
        btnSkipTutorial.onClick.AddListener(() => { NextTutorial(); });
        btnSkipTutorial.gameObject.SetActive(false);

        tutorialClickSupportItemImage.SetActive(false);
        tutorialClickImage.SetActive(false);

        ui.supportItemUI.gameObject.SetActive(false);
        ui.supportZombieUI.gameObject.SetActive(false);
        ui.inGameUI.virusButton.gameObject.SetActive(false);

        UpdateTutorial();

        // Gives the player exactly one grenade in slot 0 and one Common zombie in slot 0 for the
        // tutorial.
        TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade].counter = 1;
        TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade].equipSlot = 0;
        starterZombieCommon = TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter;
        TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter = 1;
        TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].equipSlot = 0;
        base.Init();

        ui.ShowMainMissionOverlay("TUTORIAL");

        // Game-over checks stay off until the final step turns them back on.
        readyToCheckGameover = false;
        ui.UpdateCloseButtonVisibility(false);
        showCancelButton = true;

        InitLocalization();
    }
    /// <summary>
    /// Collects tutorial dialog in the given language, or the current one when empty, and restores
    /// the previous language at the end. Categories under the main tutorial category become keys.
    /// Each term is filed under the first matching category, scanned from the end. A term that
    /// matches no kept category but still starts with the main category becomes its own key.
    /// </summary>
    public void InitLocalization(string language = "") {
        int i = 0;
        string temp_language = I2.Loc.LocalizationManager.CurrentLanguage;
        if (language != string.Empty) {
            I2.Loc.LocalizationManager.CurrentLanguage = language;
        }

        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> dict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();

        //Get Categories
        System.Collections.Generic.List<string> _categories = I2.Loc.LocalizationManager.GetCategories();
        string categoryHeader = TG_TextTag.Tutorial.MAIN_CATEGORY + "/";

        // Iterates backwards so RemoveAt does not shift entries still to be visited; after the
        // loop only tutorial categories remain.
        for (i = _categories.Count - 1; i >= 0; i--) {
            string category = _categories[i];
            if (category.StartsWith(categoryHeader)) {
                dict.Add(category, new System.Collections.Generic.List<string>());
            }
            else {
                _categories.RemoveAt(i);
            }
        }

        //Get All terms in category
        System.Collections.Generic.List<string> _terms = I2.Loc.LocalizationManager.GetTermsList();

        // Terms are walked from last to first, so each list holds its terms reversed. For terms A,
        // B and C the list is C, B, A, and popping from the end returns A, B, then C in their
        // original order.
        for (i = _terms.Count - 1; i >= 0; i--) {
            string term = _terms[i];
            int j;
            for (j = _categories.Count - 1; j >= 0; j--) {
                string category = _categories[j];
                if (term.StartsWith(category)) {
                    dict[category].Add(I2.Loc.ScriptLocalization.Get(term));
                    break;
                }
            }
            // j below zero means the inner loop found no matching category.
            if (j < 0 && term.StartsWith(TG_TextTag.Tutorial.MAIN_CATEGORY)) {
                dict.Add(term, new System.Collections.Generic.List<string>());
                dict[term].Add(I2.Loc.ScriptLocalization.Get(term));
            }
        }
        string key = TG_TextTag.Tutorial.CATEGORY_GAME;
        // Throws KeyNotFoundException if no collected key equals the game category.
        listDialog = dict[key];

        I2.Loc.LocalizationManager.CurrentLanguage = temp_language;
    }

    /// <summary>
    /// Pops the last entry, so each call consumes one dialog line. It returns an empty string when
    /// none are left, which makes UpdateTutorial fall back to built-in English text.
    /// </summary>
    private string GetTutorialContent() {
        if (listDialog != null && listDialog.Count > 0) {
            int lastIndex = listDialog.Count - 1;

            string returnContent = listDialog[lastIndex];
            listDialog.RemoveAt(lastIndex);

            return returnContent;
        }
        return string.Empty;
    }


    /// <summary>
    /// Only counts during the move step. Deltas of 1.5, -2 and 0.6 add up to 4.1, which reaches the
    /// threshold of 4.
    /// </summary>
    public override void CameraMove(float deltaSize) {
        if (indexTutorial == INDEX_TUTORIAL_MOVE) {
            cameraTotalMove += Mathf.Abs(deltaSize);

            if (cameraTotalMove >= 4)
                NextTutorial();
        }
    }

    /// <summary>
    /// Only counts during the zoom step; absolute zoom changes must add up to at least 1.
    /// </summary>
    public override void CameraZoom(float deltaSize) {
        if (indexTutorial == INDEX_TUTORIAL_ZOOM) {
            cameraTotalZoom += Mathf.Abs(deltaSize);

            if (cameraTotalZoom >= 1)
                NextTutorial();
        }
    }

    /// <summary>
    /// Clicks are ignored and the base input is never called during step 0, because of the
    /// short-circuit. From the spread step onward, a click handled by the base advances the spread,
    /// item-use and zombie-summon steps, and returns true in every case.
    /// </summary>
    protected override bool CheckClickInput() {
        if (indexTutorial >= INDEX_TUTORIAL_SPREAD_ZOMBIE && base.CheckClickInput()) {
            if (indexTutorial == INDEX_TUTORIAL_SPREAD_ZOMBIE) {
                NextTutorial();
            }
            else if (indexTutorial == INDEX_TUTORIAL_ITEM2 || indexTutorial == INDEX_TUTORIAL_ZOMBIE2) {
                NextTutorial();
            }

            return true;
        }

        return false;
    }

    protected override bool UpdateGame(float elapsedTime) {
        tutorialText.text = tutorialText.text; //in case overwriten

        // The item and zombie steps advance as soon as a button is selected. The three wait steps
        // advance once more than 0.3 seconds have passed since entry.
        if (indexTutorial == INDEX_TUTORIAL_ITEM && ui.supportItemUI.currentButton != null)
            NextTutorial();
        else if (indexTutorial == INDEX_TUTORIAL_ZOMBIE && ui.supportZombieUI.currentButton != null)
            NextTutorial();    
        else if (indexTutorial == INDEX_TUTORIAL_WAIT_MOVE || indexTutorial == INDEX_TUTORIAL_WAIT_ZOMBIE || indexTutorial == INDEX_TUTORIAL_WAIT_ITEM) {
            tutorialTimer += elapsedTime;
            if (tutorialTimer > 0.3f)
                NextTutorial();
        }

        // The two info texts and the closing text advance on any left mouse press.
        if (indexTutorial == INDEX_TUTORIAL_SPREAD_ZOMBIE_INFO || indexTutorial == INDEX_TUTORIAL_SPREAD_ZOMBIE_INFO2 || indexTutorial == INDEX_TUTORIAL_END_TEXT)
            if (Input.GetMouseButtonDown(0))
                NextTutorial();

        return base.UpdateGame(elapsedTime);
    }

    /// <summary>
    /// Queues an event that adds 3 police after a delay of 2 with isGlobal set. It is added to the
    /// in-game event list, which the base game processes.
    /// </summary>
    private void SpawnTutorialEnemy() {
        var soEvent = ScriptableObject.CreateInstance<TG_SO_EventAddHuman>();
        soEvent.delay = 2;
        soEvent.humanType = TG_CharacterHumanType.Police;
        soEvent.quantity = 3;
        soEvent.isGlobal = true;
        listIngameEvent.Add(soEvent);
    }

    private void SetIndexTutorial(int target) {
        indexTutorial = target;
    }

    /// <summary>
    /// The only path that changes the step; the timer reset lets each wait step measure from its
    /// own start.
    /// </summary>
    private int NextTutorial() {
        indexTutorial++;

        tutorialTimer = 0;

        UpdateTutorial();

        return indexTutorial;
    }

    /// <summary>
    /// Item pickup is allowed only during the item step, and allowing it also advances the
    /// tutorial; at every other time it is refused.
    /// </summary>
    public override bool CanPickItem(string name) {
        if (indexTutorial == INDEX_TUTORIAL_ITEM) {
            NextTutorial();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the UI for the current step. Each text step consumes one dialog line in step order, so
    /// the order of localization terms must match the step order.
    /// </summary>
    private void UpdateTutorial() {
        switch (indexTutorial) {
        case INDEX_TUTORIAL_WAIT_MOVE:
            tutorialText.text = string.Empty;
            tutorialText.transform.parent.gameObject.SetActive(false);
            break;
        case INDEX_TUTORIAL_SPREAD_ZOMBIE:
            tutorialText.transform.parent.gameObject.SetActive(true);

            string content1 = GetTutorialContent();
            if (content1 == string.Empty) {
                if (TG_Static.inputType == TG_InputType.MOUSE_KEYBOARD) {
                    tutorialText.text = "Left Click anywhere to spread virus, \ninfect as many as possible!";
                }
                else {
                    tutorialText.text = "Tap anywhere to spread virus, \ninfect as many as possible!";
                }
            }
            else { tutorialText.text = content1; }

            DoFadeIn(tutorialClickImage);
            tutorialClickImage.SetActive(true);
            tutorialClickSupportItemImage.SetActive(false);
            break;
        case INDEX_TUTORIAL_SPREAD_ZOMBIE_INFO:
            tutorialClickImage.SetActive(false);
            tutorialClickSupportItemImage.SetActive(false);
            tutorialText.transform.parent.gameObject.SetActive(true);

            string content2 = GetTutorialContent();
            if (content2 == string.Empty) {
                tutorialText.text = "Anyone hit by the virus will turn \ninto a zombie!";
            }
            else { tutorialText.text = content2; }
            break;
        case INDEX_TUTORIAL_SPREAD_ZOMBIE_INFO2:
            string content3 = GetTutorialContent();
            if (content3 == string.Empty) {
                if (TG_Static.inputType == TG_InputType.MOUSE_KEYBOARD) {
                    tutorialText.text = "Collect coins by hovering over them \ninto a zombie!";
                }
                else {
                    tutorialText.text = "Collect coins by hovering over them \ninto a zombie!";
                }
            }
            else { tutorialText.text = content3; }
            break;
        case INDEX_TUTORIAL_WAIT_ITEM:
            tutorialText.text = string.Empty;
            tutorialText.transform.parent.gameObject.SetActive(false);
            // The support item, support zombie and virus buttons hidden in Init appear from here
            // on.
            ui.supportItemUI.gameObject.SetActive(true);
            ui.supportZombieUI.gameObject.SetActive(true);
            ui.inGameUI.virusButton.gameObject.SetActive(true);
            break;
        case INDEX_TUTORIAL_ITEM:
            tutorialText.transform.parent.gameObject.SetActive(true);
            tutorialClickSupportItemImage.SetActive(true);

            SpawnTutorialEnemy();

            string content4 = GetTutorialContent();
            if (content4 == string.Empty) {
                if (TG_Static.inputType == TG_InputType.MOUSE_KEYBOARD) {
                    tutorialText.text = "Use support items such as the Grenade! \nClick Support Item to Select it";
                }
                else {
                    tutorialText.text = "Use support items such as the Grenade! \nTap Support Item to Select it";
                }
            }
            else { tutorialText.text = content4; }

            // Moves the hint horizontally over the first support item button and keeps its own y
            // and z.
            Vector3 pos = ui.supportItemUI.buttonScripts[0].transform.position;
            Vector3 posClick = tutorialClickSupportItemImage.transform.position;
            tutorialClickSupportItemImage.transform.position = new Vector3(pos.x, posClick.y, posClick.z);
            DoFadeIn(tutorialClickSupportItemImage);
            // Keeps the first zombie button unusable while the grenade is taught; the zombie step
            // re-enables it.
            ui.supportZombieUI.buttonScripts[0].DisableButton(3);
            break;
        case INDEX_TUTORIAL_ITEM2:
            string content5 = GetTutorialContent();
            if (content5 == string.Empty) {
                if (TG_Static.inputType == TG_InputType.MOUSE_KEYBOARD) {
                    tutorialText.text = "Now, click on the map to Use it";
                }
                else {
                    tutorialText.text = "Now, tap on the map to Use it";
                }
            }
            else { tutorialText.text = content5; }

            DoFadeIn(tutorialClickImage);
            tutorialClickImage.SetActive(true);
            tutorialClickSupportItemImage.SetActive(false);
            break;
        case INDEX_TUTORIAL_WAIT_ZOMBIE:
            tutorialText.text = string.Empty;
            tutorialText.transform.parent.gameObject.SetActive(false);
            tutorialClickImage.SetActive(false);

            // Repositions the hint over the first zombie button while it is hidden, ready for the
            // zombie step's fade-in.
            Vector3 posZombie = ui.supportZombieUI.buttonScripts[0].transform.position;
            Vector3 posClickZombie = tutorialClickSupportItemImage.transform.position;
            tutorialClickSupportItemImage.transform.position = new Vector3(posZombie.x, posClickZombie.y, posClickZombie.z);
            break;
        case INDEX_TUTORIAL_ZOMBIE:
            tutorialText.transform.parent.gameObject.SetActive(true);

            ui.supportZombieUI.buttonScripts[0].EnableButton();

            string content6 = GetTutorialContent();
            if (content6 == string.Empty) {
                if (TG_Static.inputType == TG_InputType.MOUSE_KEYBOARD) {
                    tutorialText.text = "You can also summon your zombie horde, \nclick on the zombie icon to select it";
                }
                else {
                    tutorialText.text = "You can also summon your zombie horde, \ntap on the zombie icon to select it";
                }
            }
            else { tutorialText.text = content6; }

            DoFadeIn(tutorialClickSupportItemImage);
            tutorialClickSupportItemImage.SetActive(true);
            break;
        case INDEX_TUTORIAL_ZOMBIE2:
            string content7 = GetTutorialContent();
            if (content7 == string.Empty) {
                if (TG_Static.inputType == TG_InputType.MOUSE_KEYBOARD) {
                    tutorialText.text = "Click anywhere on the floor to summon";
                }
                else {
                    tutorialText.text = "Tap anywhere on the floor to summon";
                }
            }
            else { tutorialText.text = content7; }

            DoFadeIn(tutorialClickImage);
            tutorialClickImage.SetActive(true);
            tutorialClickSupportItemImage.SetActive(false);
            break;
        case INDEX_TUTORIAL_MOVE:
            tutorialText.transform.parent.gameObject.SetActive(true);
            tutorialClickImage.SetActive(false);
            btnSkipTutorial.gameObject.SetActive(true);

            string content8 = GetTutorialContent();
            if (content8 == string.Empty) {
                if (TG_Static.inputType == TG_InputType.MOUSE_KEYBOARD) {
                    tutorialText.text = "Click and Drag to \nmove the camera view";
                }
                else {
                    tutorialText.text = "Tap and Drag to \nmove the camera view";
                }
            }
            else { tutorialText.text = content8; }

            tutorialText.transform.parent.gameObject.SetActive(true);
            break;
        case INDEX_TUTORIAL_ZOOM:
            string content9 = GetTutorialContent();
            if (content9 == string.Empty) {
                if (TG_Static.inputType == TG_InputType.MOUSE_KEYBOARD) {
                    tutorialText.text = "To Zoom In/Out the camera \nuse your Mouse Wheel";
                }
                else {
                    tutorialText.text = "To Zoom In/Out the camera \npinch the screen";
                }
            }
            else { tutorialText.text = content9; }
            break;
        case INDEX_TUTORIAL_END_TEXT:
            string content10 = GetTutorialContent();
            if (content10 == string.Empty) {
                tutorialText.text = "Now that you've learned the basics, \nyou are ready to destroy the world. \nGo start infecting!";
            }
            else { tutorialText.text = content10; }
            break;
        case INDEX_TUTORIAL_END:
            // Final step: stops the hint animations and enables game-over checks; nothing advances
            // past here.
            DoKillClickAnimation();
            readyToCheckGameover = true;
            tutorialText.transform.parent.gameObject.SetActive(false);
            break;
        default:
            tutorialText.transform.parent.gameObject.SetActive(false);
            break;
        }

        // Toggling the fitter and marking both rects for rebuild resizes the text panel to the new
        // text; 20 units of width are then added to the text rect.
        tutorialText.GetComponent<ContentSizeFitter>().enabled = false;
        tutorialText.GetComponent<ContentSizeFitter>().enabled = true;
        UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(tutorialText.transform as RectTransform);
        UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(tutorialText.transform.parent as RectTransform);

        Vector2 sizeDelta = tutorialText.rectTransform.sizeDelta;
        sizeDelta.x = sizeDelta.x + 20;
        tutorialText.rectTransform.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// Restores the Common-zombie counter saved in Init, zeroes and unequips the grenade, then
    /// changes to the world map scene.
    /// </summary>
    protected override void QuitIngame() {
        TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter = starterZombieCommon;
        TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade].counter = 0;
        TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade].Unequip();

        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_WorldMapScene", true, true);
    }

    /// <summary>
    /// Requires a CanvasGroup on the object; it snaps alpha to 0 and tweens it to 1 over fadeInTime
    /// seconds.
    /// </summary>
    public void DoFadeIn(GameObject go) {
        CanvasGroup cg = go.GetComponent<CanvasGroup>();
        
        cg.alpha = 0;
        cg.DOFade(1, fadeInTime);
    }

    /// <summary>
    /// Kills tweens on the first two Image components, inactive ones included, under each hint
    /// object, so each needs at least two.
    /// </summary>
    public void DoKillClickAnimation() {
        tutorialClickImage.GetComponentsInChildren<Image>(true)[0].DOKill();
        tutorialClickSupportItemImage.GetComponentsInChildren<Image>(true)[0].DOKill();
        tutorialClickImage.GetComponentsInChildren<Image>(true)[1].DOKill();
        tutorialClickSupportItemImage.GetComponentsInChildren<Image>(true)[1].DOKill();
    }
}
