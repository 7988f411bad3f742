/*
 * Runs the laboratory's four step-by-step tutorials (stat upgrades, special zombie equip, support
 * items, DNA upgrades) on top of the lab UI. Init looks up the lab's panels and buttons, loads the
 * localized tutorial lines into one stack per category and starts whichever tutorial is due. Each
 * tutorial is a coroutine that switches on tutorialSteps to build one step. A step either shows
 * the big box and advances on any click, or highlights a target, sets isWaiting and advances only
 * when that target's click, mouse-down or panel event fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class TG_TutorialLabManager : MonoBehaviour
{
    /// <summary>
    /// Alpha 0 hides the tutorial box image and text while a step repositions them;
    /// CheckTutorialBoxSize fades both back to full alpha once layout has settled.
    /// </summary>
    private Color transparent = new Color(255, 255, 255, 0);
    /// <summary>
    /// Objects that HighlightObject has pulled out of their parents, each with what is needed to
    /// put it back; ReturnAllObjectToOriginalTransform empties it.
    /// </summary>
    private List<OriginalTransform> transformList;

    public Text tutorialText;
    public Text tutorialBigText;
    public Text continueTutorialText;
    public RectTransform tutorialBox;
    public RectTransform tutorialBigBox;
    public RectTransform tutorialDarkPanel;
    public RectTransform pointerFinger;
    public GameObject tutorialLightPanelPrefab;

    /// <summary>
    /// Pool of light panel instances. List index 0 backs light panel number 1, and panels are
    /// reused across steps rather than destroyed.
    /// </summary>
    List<GameObject> tutorialLightPanelList = new List<GameObject>();

    private Button buttonStatsUpgrade;
    private Button buttonSpecialZombie;
    private Button buttonSupportItem;
    private Button buttonDNAUpgrade;

    private Button buttonPlusSymbol;
    private Button buttonBuy;
    private Button buttonEquip;
    private Button buttonReshuffle;
    private Button buttonDNADrawn;

    private GameObject zombieObject;

    private GameObject equipZombieSlot;

    private GameObject itemObject;
    private GameObject itemSlot;

    TG_StatsUpgradePanel statUpgradePanel;
    TG_SpecialZombiePanel specialZombiePanel;
    TG_SupportItemPanel supportItemPanel;
    TG_DnaUpgradePanel dnaUpgradePanel;
    TG_InfoPanelController infoPanelController;

    TG_LabUIManager labUIManager;

    bool tutorialStatUpgradeDone = false;
    bool tutorialZombieEquipDone = false;
    bool tutorialDNADone = false;
    bool tutorialSupportDone = false;

    /// <summary>
    /// Current step of the active sequence. Each Start method sets it to 1 and every advance adds
    /// 1; a value with no matching case reaches the default branch, which ends the tutorial.
    /// </summary>
    int tutorialSteps = 0;

    /// <summary>
    /// Selects the sequence UpdateTutorial runs; NONE means no tutorial is active and Update
    /// ignores clicks. It is kept apart from TG_Static.tutorialState, which Init and the default
    /// branches read and write.
    /// </summary>
    private TG_Static.TutorialState tutorialState = TG_Static.TutorialState.NONE;

    /// <summary>
    /// True while a step needs a specific target. Update then stops advancing on plain clicks and
    /// only forwards clicks that reach a highlighted button through CheckRaycast.
    /// </summary>
    bool isWaiting = false;

    /// <summary>
    /// The listener HighlightButton adds (always onClickTargetButton), kept so the same delegate
    /// can be removed from the buttons afterwards.
    /// </summary>
    UnityEngine.Events.UnityAction lastButtonAction;

    /// <summary>
    /// Handler attached to the chubby zombie card's mouse-down in equip step 6, kept so
    /// onEquipZombie can detach it.
    /// </summary>
    TG_SpecialZombieUI.OnMouseDown lastDragZombieAction;

    // Start is called before the first frame update
    void Start()
    {
        transformList = new List<OriginalTransform>();
        targetButtonList = new List<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        // Clicks are ignored entirely unless a tutorial sequence is active.
        if (tutorialState != TG_Static.TutorialState.NONE)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // With no pending target any left click advances one step; with one, the click is
                // only tested against the highlighted buttons.
                if (!isWaiting)
                {
                    ContinueTutorial();                    
                }
                else
                {
                    CheckRaycast();
                }
            }
        }
    }

    public void CheckRaycast()
    {
        // Builds a pointer event at the current mouse position so RaycastAll can list every UI
        // raycast target under the click, not only the topmost one.
        PointerEventData m_PointerEventData = new PointerEventData(EventSystem.current);
        //Set the Pointer Event Position to that of the mouse position
        m_PointerEventData.position = Input.mousePosition;
        //Create a list of Raycast Results
        List<RaycastResult> results = new List<RaycastResult>();

        //Raycast using the Graphics Raycaster and mouse click position
        EventSystem.current.RaycastAll(m_PointerEventData, results);

        // A target fires only if the same click also hit an object tagged mask; intersectMask
        // records that.
        bool intersectMask = false;
        Button targetButton = null;

        for (int i = 0; i < results.Count; i++)
        {
            RaycastResult hitResult = results[i];

            if (hitResult.gameObject.tag == "mask")
            {
                intersectMask = true;
            }

            // Any hit that is one of the highlighted buttons becomes the target; if several match,
            // the last one in the results list wins.
            foreach (Button btn in targetButtonList)
            {
                if (btn.gameObject == results[i].gameObject)
                {
                    targetButton = btn;
                }
            }
        }

        if (intersectMask && targetButton != null)
        {
            // Invoking onClick runs every listener on the button, including onClickTargetButton
            // when HighlightButton added it, which advances the tutorial.
            targetButton.onClick.Invoke();
        }
    }

    /// <summary>
    /// Entry point that receives the lab UI: resets state, wires up lab controls, loads tutorial
    /// text and starts a tutorial if one is due. The optional language is used only while loading
    /// dialog text.
    /// </summary>
    public void Init(TG_LabUIManager otherLabUIManager, string language = "")
    {
        // CloseTutorial first refreshes the four seen flags from saved data; if all are seen it
        // destroys this GameObject, which Unity carries out after the current update, so the rest
        // of Init still runs.
        CloseTutorial();

        labUIManager = otherLabUIManager;

        int idx = 0;
        // Navigation buttons and panels are found by GameObject name; an object with a different
        // name leaves its field unassigned.
        for (idx = 0; idx < labUIManager.navigationButtons.Length; idx++)
        {
            if (labUIManager.navigationButtons[idx].name == "NavSpecialZombieButton")
            {
                buttonSpecialZombie = labUIManager.navigationButtons[idx].gameObject.GetComponent<Button>();
            }
            if (labUIManager.navigationButtons[idx].name == "NavSupportItemButton")
            {
                buttonSupportItem = labUIManager.navigationButtons[idx].gameObject.GetComponent<Button>();
            }
            if (labUIManager.navigationButtons[idx].name == "NavDnaUpgradeButton")
            {
                buttonDNAUpgrade = labUIManager.navigationButtons[idx].gameObject.GetComponent<Button>();
            }
        }
        for (idx = 0; idx < labUIManager.labPanels.Length; idx++)
        {
            if (labUIManager.labPanels[idx].name == "StatsUpgradePanel")
            {
                // The cast requires the object named StatsUpgradePanel to be a
                // TG_StatsUpgradePanel; the same holds for the other three panel casts.
                statUpgradePanel = (TG_StatsUpgradePanel)labUIManager.labPanels[idx];
            }
            if (labUIManager.labPanels[idx].name == "SpecialZombiePanel")
            {
                specialZombiePanel = (TG_SpecialZombiePanel)labUIManager.labPanels[idx];
            }
            if (labUIManager.labPanels[idx].name == "SupportItemPanel")
            {
                supportItemPanel = (TG_SupportItemPanel)labUIManager.labPanels[idx];
            }
            if (labUIManager.labPanels[idx].name == "DnaUpgradePanel")
            {
                dnaUpgradePanel = (TG_DnaUpgradePanel)labUIManager.labPanels[idx];
            }
        }

        buttonBuy = labUIManager.infoPanel.buyButton;
        buttonEquip = labUIManager.infoPanel.equipButton;
        // Relies on the DNA panel having been found in the loop above.
        buttonReshuffle = dnaUpgradePanel.shuffleDnaButton;
        infoPanelController = labUIManager.infoPanel;
        
        InitLocalization(language);

        // The stats tutorial starts at once if unseen and writes the shared state first, so in
        // that case the zombie and DNA checks below see TUTORIAL_STATS_UPGRADE and do not start.
        if (!tutorialStatUpgradeDone)
        {
            TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE;
            StartStatUpgradeTutorial();
        }
        if (!tutorialSupportDone)
        {
            // The support tutorial waits for the support item navigation button;
            // StartSupportItemTutorial removes this listener, so the tutorial starts only once per
            // Init.
            buttonSupportItem.onClick.AddListener(StartSupportItemTutorial);
        }
        if (!tutorialZombieEquipDone)
        {
            // The zombie and DNA tutorials start only when the shared state already names them,
            // and they first set labUnlockList entry 2 (zombie) or 1 (DNA) to true.
            if (TG_Static.tutorialState == TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
            {
                TG_Static.gameData.labUnlockList[2] = true;
                StartZombieEquipTutorial();
            }
        }
        if (!tutorialDNADone)
        {
            if (TG_Static.tutorialState == TG_Static.TutorialState.TUTORIAL_DNA)
            {
                TG_Static.gameData.labUnlockList[1] = true;
                StartDnaUpgradeTutorial();
            }
        }

        // Lower-cased localized prompt shown in the continue text.
        continueTutorialText.text = TG_Static.localizer.DirectLocalization("generalUI/clickToContinue").ToLower();
    }

    /// <summary>
    /// Rebuilds dialogs: one list of localized lines per tutorial sub-category, stored in reverse
    /// term order so GetTutorialContent can pop from the end.
    /// </summary>
    public void InitLocalization(string language = "")
    {
        int i = 0;
        // The current language is saved and restored at the end, so a language argument only
        // affects the strings loaded here.
        string tempCurrentLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
        if (language != string.Empty)
        {
            I2.Loc.LocalizationManager.CurrentLanguage = language;
        }

        dialogs = new Dictionary<string, List<string>>();
        
        List<string> categoryList = I2.Loc.LocalizationManager.GetCategories();
        string prefixTutorialCategory = TG_TextTag.Tutorial.MAIN_CATEGORY + "/";
        // Walks backward so RemoveAt keeps the remaining indices valid; afterwards categoryList
        // holds only the categories under the tutorial main category plus a slash, each mapped to
        // an empty list.
        for (i = categoryList.Count - 1; i >= 0; i--)
        {
            string category = categoryList[i];
            if (category.StartsWith(prefixTutorialCategory))
            {
                dialogs.Add(category, new List<string>());
            }
            else
            {
                categoryList.RemoveAt(i);
            }
        }

        List<string> keyList = I2.Loc.LocalizationManager.GetTermsList();
        // Terms are read last to first and appended, so each list ends up reversed. Example: terms
        // a1, a2, a3 in one category give [a3, a2, a1], and popping from the end yields a1, then
        // a2, then a3.
        for (i = keyList.Count - 1; i >= 0; i--)
        {
            string key = keyList[i];
            int categoryIdx = categoryList.Count - 1;
            for (; categoryIdx >= 0; categoryIdx--)
            {
                string category = categoryList[categoryIdx];
                // A term goes to the first category, scanning from the end of the filtered list,
                // whose name it starts with.
                if (key.StartsWith(category))
                {
                    dialogs[category].Add(I2.Loc.ScriptLocalization.Get(key));
                    break;
                }
            }
            // A tutorial term with no matching sub-category gets its own one-line entry keyed by
            // the term itself.
            if (categoryIdx < 0)
            {
                if (key.StartsWith(TG_TextTag.Tutorial.MAIN_CATEGORY))
                {
                    dialogs.Add(key, new List<string>());
                    dialogs[key].Add(I2.Loc.ScriptLocalization.Get(key));
                }
            }
        }

        I2.Loc.LocalizationManager.CurrentLanguage = tempCurrentLanguage;
    }

    /********** Tutorial function **********/
    private string GetTutorialContent()
    {
        // Pops the next line for the running tutorial; returns empty when nothing is left, and
        // each step then falls back to its built-in text.
        if (listDialog != null && listDialog.Count > 0)
        {
            int lastIdx = listDialog.Count - 1;
            string content = listDialog[lastIdx];
            listDialog.RemoveAt(lastIdx);
            return content;
        }

        return string.Empty;
    }

    /// <summary>
    /// Shows light panel number lightPanelIndex (1-based) at the given size and world position. A
    /// number above the pool size appends one new panel, so a new number must be exactly one more
    /// than the pool size to land at its own list index.
    /// </summary>
    public void AssignLightPanel(int lightPanelIndex, Vector2 size, Vector3 pos)
    {
        // pooling
        GameObject lightPanelGO;
        if (lightPanelIndex > tutorialLightPanelList.Count)
        {
            lightPanelGO = Instantiate(tutorialLightPanelPrefab, this.transform);
            // As first sibling the panel is drawn behind this object's other children.
            lightPanelGO.transform.SetAsFirstSibling();
            tutorialLightPanelList.Add(lightPanelGO);
        }
        else
        {
            lightPanelGO = tutorialLightPanelList[lightPanelIndex - 1];
            lightPanelGO.SetActive(true);
        }

        lightPanelGO.GetComponent<RectTransform>().sizeDelta = size;
        lightPanelGO.GetComponent<RectTransform>().position = pos;

        // Remembers the last number assigned; CleanLightPanel keeps panels up to it and hides the
        // rest. The steps assign their numbers in increasing order, so this is the highest.
        usedLightPanel = lightPanelIndex;
    }

    /// <summary>
    /// Waits until end of frame so the target's position reflects this frame's layout, then moves
    /// the finger to its x and y, raises it above this object's other children and flags it so
    /// CleanPointerFinger leaves it visible.
    /// </summary>
    private IEnumerator AssignPointerFinger(RectTransform targetTransform)
    {
        yield return new WaitForEndOfFrame();
        
        pointerFinger.position = new Vector3(targetTransform.position.x, targetTransform.position.y, 0);
        pointerFinger.SetAsLastSibling();
        pointerFinger.gameObject.SetActive(true);
        showFinger = true;
    }

    /// <summary>
    /// Ends the active tutorial: re-reads the seen flags, hides the boxes, dark panel, finger and
    /// every pooled light panel, and sets tutorialState to NONE.
    /// </summary>
    public void CloseTutorial()
    {
        tutorialStatUpgradeDone = TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE);
        tutorialZombieEquipDone = TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP);
        tutorialDNADone = TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_DNA);
        tutorialSupportDone = TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_SUPPORT);
        // When all four tutorials are recorded as seen, the manager's GameObject is destroyed.
        if (tutorialStatUpgradeDone && tutorialZombieEquipDone && tutorialDNADone && tutorialSupportDone)
        {
            Destroy(this.gameObject);
        }

        tutorialBox.gameObject.SetActive(false);
        tutorialBigBox.gameObject.SetActive(false);
        tutorialDarkPanel.gameObject.SetActive(false);
        pointerFinger.gameObject.SetActive(false);
        foreach (GameObject obj in tutorialLightPanelList)
        {
            obj.SetActive(false);
        }

        tutorialState = TG_Static.TutorialState.NONE;
    }

    /// <summary>
    /// Runs the current step of the active sequence as a coroutine. Box sizing is reset first
    /// because CheckTutorialBoxSize may have set the fitter to unconstrained on the previous step.
    /// </summary>
    public void UpdateTutorial()
    {
        RefreshTutorialBoxSizeFitter();

        if (tutorialState == TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE)
        {
            StartCoroutine(TutorialSequenceStatsUpgrade(tutorialSteps));
        }
        else if (tutorialState == TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
        {
            StartCoroutine(TutorialSequenceEquipZombie(tutorialSteps));
        }
        else if (tutorialState == TG_Static.TutorialState.TUTORIAL_SUPPORT)
        {
            StartCoroutine(TutorialSequenceSupportItem(tutorialSteps));
        }
        else if (tutorialState == TG_Static.TutorialState.TUTORIAL_DNA)
        {
            StartCoroutine(TutorialSequenceDnaUpgrade(tutorialSteps));
        }
    }

    public void RefreshTutorialBoxSizeFitter()
    {
        // Restores preferred-width fitting so the box resizes to the next step's text.
        tutorialBox.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
    }

    /// <summary>
    /// One frame after a step has placed the box, shifts it by half its width left or right, or by
    /// its full height up or down, once its size for the new text is known. Rect sizes are local,
    /// so they are multiplied by the lab UI's local scale to match world positions; for example,
    /// scale 0.5 and width 400 shift x by 100.
    /// </summary>
    IEnumerator UpdateTutorialBoxPosition(bool left, bool right, bool up, bool down)
    {
        yield return new WaitForEndOfFrame();

        if (left)
        {
            tutorialBox.position = new Vector3(tutorialBox.position.x - (tutorialBox.rect.width / 2 * labUIManager.GetComponent<RectTransform>().localScale.x), tutorialBox.position.y, 0);
        }
        if (right)
        {
            tutorialBox.position = new Vector3(tutorialBox.position.x + (tutorialBox.rect.width / 2 * labUIManager.GetComponent<RectTransform>().localScale.x), tutorialBox.position.y, 0);
        }
        if (up)
        {
            tutorialBox.position = new Vector3(tutorialBox.position.x, tutorialBox.position.y + (tutorialBox.rect.height * labUIManager.GetComponent<RectTransform>().localScale.y), 0);
        }
        if (down)
        {
            tutorialBox.position = new Vector3(tutorialBox.position.x, tutorialBox.position.y - (tutorialBox.rect.height * labUIManager.GetComponent<RectTransform>().localScale.y), 0);
        }
        
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// One frame after the text is set, clamps the box to its anchors: if the right offset is
    /// positive or the left offset negative, preferred fitting is turned off and that edge offset
    /// is set back to zero. Each change waits a frame so layout can apply it.
    /// </summary>
    IEnumerator CheckTutorialBoxSize()
    {
        yield return new WaitForEndOfFrame();

        Vector2 offsetMax = tutorialBox.GetComponent<RectTransform>().offsetMax;
        if (offsetMax.x > 0)
        {
            Debug.Log("yes");
            tutorialBox.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            yield return new WaitForEndOfFrame();
            tutorialBox.GetComponent<RectTransform>().offsetMax = new Vector2(0, tutorialBox.GetComponent<RectTransform>().offsetMax.y);
            yield return new WaitForEndOfFrame();
        }

        Vector2 offsetMin = tutorialBox.GetComponent<RectTransform>().offsetMin;
        if (offsetMin.x < 0)
        {
            Debug.Log("yesh");
            tutorialBox.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            yield return new WaitForEndOfFrame();
            tutorialBox.GetComponent<RectTransform>().offsetMin = new Vector2(0, tutorialBox.GetComponent<RectTransform>().offsetMin.y);
            yield return new WaitForEndOfFrame();
        }

        // DOFade with a duration of 0 sets full alpha at once, making the box and text visible
        // again after being made transparent during positioning.
        tutorialBox.gameObject.GetComponent<Image>().DOFade(1f, 0);
        tutorialText.DOFade(1f, 0);

    }

    /// <summary>
    /// Stats upgrade sequence: steps 1, 2, 4, 5, 7 and 8 show only the big box and advance on any
    /// click; step 3 waits for the buy button and step 6 for the plus button of upgrade bar 1.
    /// </summary>
    public IEnumerator TutorialSequenceStatsUpgrade(int stepNum)
    {
        string tutorialBoxContent = string.Empty;
        string tutorialBigBoxContent = string.Empty;
        switch (stepNum)
        {
            case 1:
                // The dark panel is shown at step 1 and stays on until CloseTutorial.
                tutorialDarkPanel.gameObject.SetActive(true);
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Welcome to the Laborator! \n\nThis is where you upgrade your zombies and make them stronger";
                }
                break;

            case 2:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "We will give you money to start with. \nLet's start upgrading!";
                }
                
                // Grants 400 money through the lab UI each time step 2 is shown.
                labUIManager.AddMoney(400);
                break;

            case 3:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "Click here \nto buy Lifespan upgrade";
                }
                // HighlightButton makes buy the click target and sets isWaiting, so only a click
                // that reaches it through the mask advances to step 4.
                StartCoroutine(HighlightButton(buttonBuy));
                AssignLightPanel(1, buttonBuy.GetComponent<RectTransform>().sizeDelta, buttonBuy.GetComponent<RectTransform>().position);
                StartCoroutine(AssignPointerFinger(buttonBuy.GetComponent<RectTransform>()));

                // The box stays invisible until CheckTutorialBoxSize fades it in after placement.
                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                // Places the box at the buy button's right edge; UpdateTutorialBoxPosition then
                // moves it right by half its own width. Example at scale 1: button x 500, width
                // 100 and box width 200 give 550, then 650.
                tutorialBox.position = new Vector3(
                    buttonBuy.GetComponent<RectTransform>().position.x + (buttonBuy.GetComponent<RectTransform>().rect.width / 2 * labUIManager.GetComponent<RectTransform>().localScale.x),
                    buttonBuy.GetComponent<RectTransform>().position.y,
                    0);

                StartCoroutine(UpdateTutorialBoxPosition(false, true, false, false));
                break;

            case 4:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Great! Now your zombies will rot slower!";
                }
                break;

            case 5:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Let's improve your zombie's walking speed. \n\nYou can also tap on the '+' button to buy upgrades";
                }
                break;

            case 6:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "Click here \nto buy Speed upgrade";
                }

                tutorialText.text = tutorialBoxContent;
                
                // Uses the plus button of upgrade bar 1, which the default text calls the speed
                // upgrade; the bar list needs at least two entries.
                buttonPlusSymbol = statUpgradePanel.upgradeBars[1].upgradeButton;
                StartCoroutine(HighlightButton(buttonPlusSymbol));

                // The light panel takes the button's rect size rather than sizeDelta, so it
                // matches the drawn size even when anchors stretch the button.
                Rect rect = buttonPlusSymbol.GetComponent<RectTransform>().rect;
                Vector2 panelSize = new Vector2(rect.width, buttonPlusSymbol.GetComponent<RectTransform>().rect.height);

                AssignLightPanel(1, panelSize, buttonPlusSymbol.GetComponent<RectTransform>().position);

                StartCoroutine(AssignPointerFinger(buttonPlusSymbol.GetComponent<RectTransform>()));

                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                // Mirror of step 3: placed at the button's left edge, then moved left by half the
                // box width.
                tutorialBox.position = new Vector3(buttonPlusSymbol.GetComponent<RectTransform>().position.x - (buttonPlusSymbol.GetComponent<RectTransform>().rect.width / 2 * labUIManager.GetComponent<RectTransform>().localScale.x), buttonPlusSymbol.GetComponent<RectTransform>().position.y, 0);
                StartCoroutine(UpdateTutorialBoxPosition(true, false, false, false));
                break;

            case 7:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Nice work, in time your zombies will run like a brain-eating olympic athlete";
                }
                break;

            case 8:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Now you have all the basics, you will be able to dominate the world!";
                }
                break;

            // Past step 8: marks the stats tutorial seen, clears the shared state and closes;
            // CloseTutorial sets tutorialState to NONE, so the RefreshInterface call below is
            // skipped.
            default:
                TG_Static.gameData.SetSeenTutorial(tutorialState);
                TG_Static.tutorialState = TG_Static.TutorialState.NONE;
                CloseTutorial();
                break;
        }
        
        // Refreshes only while this sequence is still active; after the default branch everything
        // is already hidden.
        if (tutorialState == TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE)
        {
            RefreshInterface(tutorialBoxContent, tutorialBigBoxContent);
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Zombie equip sequence. Step 2 waits for the special zombie navigation button, steps 4 and 8
    /// for a mouse-down on a zombie card, step 5 for buy, step 6 for an equip event, step 9 for
    /// level-up and step 10 for the level-up popup to continue; the rest advance on any click.
    /// </summary>
    public IEnumerator TutorialSequenceEquipZombie(int stepNum)
    {
        string tutorialBoxContent = string.Empty;
        string tutorialBigBoxContent = string.Empty;
        switch (stepNum)
        {
            case 1:
                tutorialDarkPanel.gameObject.SetActive(true);
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Looks like you got a zombie!\nLet's try making new zombie from that!";
                }
                break;

            case 2:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "Click the SPECIAL ZOMBIES \nbutton to start making zombies.";
                }
                tutorialText.text = tutorialBoxContent;

                StartCoroutine(HighlightButton(buttonSpecialZombie));
                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                // Placed below the navigation button's centre by half its height, then moved down
                // by the box's full height.
                tutorialBox.position = new Vector3(buttonSpecialZombie.GetComponent<RectTransform>().position.x, buttonSpecialZombie.GetComponent<RectTransform>().position.y - ((buttonSpecialZombie.GetComponent<RectTransform>().sizeDelta.y / 2) * labUIManager.GetComponent<RectTransform>().localScale.y), 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, false, false, true));

                StartCoroutine(AssignPointerFinger(buttonSpecialZombie.GetComponent<RectTransform>()));

                AssignLightPanel(1, buttonSpecialZombie.GetComponent<RectTransform>().sizeDelta, buttonSpecialZombie.GetComponent<RectTransform>().position);
                break;

            case 3:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "This is the zombie chop shop!\nHere we create zombies, frankenstyle!";
                }
                break;

            case 4:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "Let's create a zombie, \nClick on the head to select";
                }
                tutorialText.text = tutorialBoxContent;

                // Finds the card of the chubby zombie type; if several match, the last one is
                // used.
                foreach (TG_SpecialZombieUI zombieUI in specialZombiePanel.spawnedSpecialZombieUiList)
                {
                    if (zombieUI.zombieSO.zombieType == TG_CharacterZombieType.Chubby)
                    {
                        zombieObject = zombieUI.gameObject;
                    }
                }

                HighlightObject(zombieObject);

                // A mouse-down on the card advances to step 5, which removes this handler.
                zombieObject.GetComponent<TG_SpecialZombieUI>().onMouseDown += ContinueTutorial;
                StartCoroutine(AssignPointerFinger(zombieObject.GetComponent<RectTransform>()));
                isWaiting = true;

                AssignLightPanel(1, zombieObject.GetComponent<RectTransform>().sizeDelta, zombieObject.GetComponent<RectTransform>().position);

                // Freezes the zombie list layout while the card is reparented to this object, so
                // the other cards are not rearranged; steps 7 and 11 turn it back on.
                specialZombiePanel.zombieListPanel.GetComponent<ContentSizeFitter>().enabled = false;
                specialZombiePanel.zombieListPanel.GetComponent<GridLayoutGroup>().enabled = false;

                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                tutorialBox.position = new Vector3(zombieObject.GetComponent<RectTransform>().position.x + (zombieObject.GetComponent<RectTransform>().sizeDelta.x / 2 * labUIManager.GetComponent<RectTransform>().localScale.x), zombieObject.GetComponent<RectTransform>().position.y, 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, true, false, false));
                break;

            case 5:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "For this experiment we need 2 zombies. \nClick here to create zombie";
                }
                tutorialText.text = tutorialBoxContent;

                foreach (TG_SpecialZombieUI zombieUI in specialZombiePanel.spawnedSpecialZombieUiList)
                {
                    if (zombieUI.zombieSO.zombieType == TG_CharacterZombieType.Common)
                    {
                        // Adds two to the saved common zombie count and redraws that card before
                        // the buy step.
                        TG_ZombieSaveData zombieSavedata = TG_Static.gameData.GetZombieSaveData(zombieUI.zombieSO.zombieType);
                        zombieSavedata.counter = zombieSavedata.counter + 2;

                        specialZombiePanel.UpdateZombieUI(zombieUI);
                    }
                }
                // Detaches the step 4 handler so later mouse-downs on this card do not advance the
                // tutorial again.
                zombieObject.GetComponent<TG_SpecialZombieUI>().onMouseDown -= ContinueTutorial;
                specialZombiePanel.zombieListPanel.GetComponent<ContentSizeFitter>().enabled = false;
                specialZombiePanel.zombieListPanel.GetComponent<GridLayoutGroup>().enabled = false;

                StartCoroutine(HighlightButton(buttonBuy));
                StartCoroutine(AssignPointerFinger(buttonBuy.GetComponent<RectTransform>()));

                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                tutorialBox.position = new Vector3(buttonBuy.GetComponent<RectTransform>().position.x + buttonBuy.GetComponent<RectTransform>().sizeDelta.x / 2 * labUIManager.GetComponent<RectTransform>().localScale.x, buttonBuy.GetComponent<RectTransform>().position.y, 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, true, false, false));

                // Waits for the info panel's buy and equip buttons to become active, then covers
                // the buy button and the area above it with light panel 1.
                StartCoroutine(HighlightBuyButtonForZombieEquip());
                break;

            case 6:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "Great, now you have your zombie. \nDon't forget to equip it. \nClick the equip button, \nor drag the zombie to the zombie slot";
                }
                tutorialText.text = tutorialBoxContent;

                // The equip button is only reparented, not made a click target; this step advances
                // through the panel's onEquip event, handled by onEquipZombie.
                HighlightObject(buttonEquip.gameObject);

                AssignLightPanel(1, buttonEquip.GetComponent<RectTransform>().sizeDelta, buttonEquip.GetComponent<RectTransform>().position);

                StartCoroutine(AssignPointerFinger(buttonEquip.GetComponent<RectTransform>()));

                foreach (TG_SpecialZombieUI zombieUI in specialZombiePanel.spawnedSpecialZombieUiList)
                {
                    if (zombieUI.zombieSO.zombieType == TG_CharacterZombieType.Chubby)
                    {
                        zombieObject = zombieUI.gameObject;
                        // While subscribed, pressing the chubby card moves the panel's drag object
                        // under this object, like the other highlighted objects.
                        lastDragZombieAction = onClickSpecialZombie;
                        zombieUI.onMouseDown += lastDragZombieAction;
                    }
                }

                HighlightObject(zombieObject);
                AssignLightPanel(2, zombieObject.GetComponent<RectTransform>().sizeDelta, zombieObject.GetComponent<RectTransform>().position);

                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                tutorialBox.position = new Vector3(zombieObject.GetComponent<RectTransform>().position.x + zombieObject.GetComponent<RectTransform>().rect.width / 2 * labUIManager.GetComponent<RectTransform>().localScale.x, zombieObject.GetComponent<RectTransform>().position.y, 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, true, false, false));

                // Holder 1 of the equipped zombie list is highlighted as a drop target, with its
                // row layout turned off while it is reparented.
                equipZombieSlot = specialZombiePanel.equipedZombieHolderUiList[1].gameObject;
                specialZombiePanel.equipedZombiePanel.GetComponent<HorizontalLayoutGroup>().enabled = false;
                HighlightObject(equipZombieSlot);
                AssignLightPanel(3, equipZombieSlot.GetComponent<RectTransform>().sizeDelta, equipZombieSlot.GetComponent<RectTransform>().position);

                specialZombiePanel.zombieListPanel.GetComponent<ContentSizeFitter>().enabled = false;
                specialZombiePanel.zombieListPanel.GetComponent<GridLayoutGroup>().enabled = false;

                // onEquipZombie advances to step 7 and undoes this step's highlights; step 7
                // removes both subscriptions.
                specialZombiePanel.onDragDropZombie += onDragDropObject;
                specialZombiePanel.onEquip += onEquipZombie;
                break;

            case 7:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "You can also upgrade your zombie \nby giving it other same zombies! \nWe will give you 10 common zombies, \nlet's try this now!";
                }
                // Undoes the layout freezes from steps 4 to 6 and detaches the equip handlers.
                specialZombiePanel.equipedZombiePanel.GetComponent<HorizontalLayoutGroup>().enabled = true;
                specialZombiePanel.zombieListPanel.GetComponent<ContentSizeFitter>().enabled = true;
                specialZombiePanel.zombieListPanel.GetComponent<GridLayoutGroup>().enabled = true;
                buttonEquip.onClick.RemoveListener(lastButtonAction);
                specialZombiePanel.onDragDropZombie -= onDragDropObject;
                specialZombiePanel.onEquip -= onEquipZombie;

                break;

            case 8:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "Click on the common zombie.";
                }
                tutorialText.text = tutorialBoxContent;

                foreach (TG_SpecialZombieUI zombieUI in specialZombiePanel.spawnedSpecialZombieUiList)
                {
                    if (zombieUI.zombieSO.zombieType == TG_CharacterZombieType.Common)
                    {
                        zombieObject = zombieUI.gameObject;

                        // Adds ten to the saved common zombie count and redraws the card for the
                        // level-up demonstration.
                        TG_ZombieSaveData zombieSavedata = TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Common);
                        zombieSavedata.counter = zombieSavedata.counter + 10;

                        specialZombiePanel.UpdateZombieUI(zombieUI);
                    }
                }

                HighlightObject(zombieObject);

                // As in step 4, a mouse-down on the common card advances, here to step 9.
                zombieObject.GetComponent<TG_SpecialZombieUI>().onMouseDown += ContinueTutorial;
                StartCoroutine(AssignPointerFinger(zombieObject.GetComponent<RectTransform>()));
                isWaiting = true;

                AssignLightPanel(1, zombieObject.GetComponent<RectTransform>().sizeDelta, zombieObject.GetComponent<RectTransform>().position);

                specialZombiePanel.zombieListPanel.GetComponent<ContentSizeFitter>().enabled = false;
                specialZombiePanel.zombieListPanel.GetComponent<GridLayoutGroup>().enabled = false;

                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                tutorialBox.position = new Vector3(zombieObject.GetComponent<RectTransform>().position.x + zombieObject.GetComponent<RectTransform>().sizeDelta.x / 2 * labUIManager.GetComponent<RectTransform>().localScale.x, zombieObject.GetComponent<RectTransform>().position.y, 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, true, false, false));
                break;

            case 9:
                // Puts the common card, and anything else reparented, back under its original
                // parent before the level-up controls are highlighted.
                ReturnAllObjectToOriginalTransform();

                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "The progress bar shows how much \nzombies you need to level up. \nYou have 10 zombies now, click level up.";
                }
                tutorialText.text = tutorialBoxContent;
                zombieObject.GetComponent<TG_SpecialZombieUI>().onMouseDown -= ContinueTutorial;

                Button levelUpButton = labUIManager.infoPanel.zombieLevelupUI.levelUpButton;
                GameObject levelUpPanel = labUIManager.infoPanel.zombieLevelupUI.gameObject;

                // Light panel 1 covers the level-up button and 2 the whole level-up panel, both
                // sized by rect size.
                AssignLightPanel(1, levelUpButton.GetComponent<RectTransform>().rect.size, levelUpButton.GetComponent<RectTransform>().position);
                AssignLightPanel(2, levelUpPanel.GetComponent<RectTransform>().rect.size, levelUpPanel.GetComponent<RectTransform>().position);

                StartCoroutine(AssignPointerFinger(levelUpButton.GetComponent<RectTransform>()));
                StartCoroutine(HighlightButton(levelUpButton));

                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                tutorialBox.position = new Vector3(levelUpButton.GetComponent<RectTransform>().position.x + levelUpButton.GetComponent<RectTransform>().rect.width / 2 * labUIManager.GetComponent<RectTransform>().localScale.x, levelUpButton.GetComponent<RectTransform>().position.y, 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, true, false, false));
                break;

            // No text is set, so RefreshInterface hides both boxes, every light panel and the
            // finger while the popup is open; its continue event calls onZombieFinishedPopup,
            // which clears isWaiting and advances.
            case 10:
                isWaiting = true;
                infoPanelController.levelUpPopup.onContinue += onZombieFinishedPopup;
                break;

            case 11:
                // Detaches the popup continue handlers so later popups do not advance the sequence
                // again.
                infoPanelController.levelUpPopup.onContinue -= ContinueTutorial;
                infoPanelController.levelUpPopup.onContinue -= onZombieFinishedPopup;

                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Soon you'll have your zombie army, \nand the world will be on the palm of your hand!";
                }
                buttonEquip.onClick.RemoveListener(lastButtonAction);
                specialZombiePanel.onDragDropZombie -= onDragDropObject;
                specialZombiePanel.zombieListPanel.GetComponent<ContentSizeFitter>().enabled = true;
                specialZombiePanel.zombieListPanel.GetComponent<GridLayoutGroup>().enabled = true;

                break;

            // Past step 11: records the tutorial as seen and closes; CloseTutorial reads only
            // saved data, so clearing the shared state after it changes nothing there.
            default:
                TG_Static.gameData.SetSeenTutorial(tutorialState);
                CloseTutorial();
                TG_Static.tutorialState = TG_Static.TutorialState.NONE;
                break;
        }

        if (tutorialState == TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
        {
            RefreshInterface(tutorialBoxContent, tutorialBigBoxContent);
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Support item sequence, started from the support navigation button or onClickUnlockLab. Only
    /// step 3 waits, on the buy button; the other steps advance on any click.
    /// </summary>
    public IEnumerator TutorialSequenceSupportItem(int stepNum)
    {
        string tutorialBoxContent = string.Empty;
        string tutorialBigBoxContent = string.Empty;
        switch (stepNum)
        {
            case 1:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "This is the support item shop!\nYou can buy items here!";
                }
                tutorialDarkPanel.gameObject.SetActive(true);
                break;

            case 2:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "We will give you 200 coins to \nhelp you get started! Let's shop!";
                }
                
                // Grants 200 money through the lab UI each time step 2 is shown.
                labUIManager.AddMoney(200);
                break;

            case 3:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "To buy an item, you must first unlock it.\nClick on the unlock button";
                }

                // Forces the buy button interactable before it is made the click target.
                buttonBuy.interactable = true;

                tutorialText.text = tutorialBoxContent;

                StartCoroutine(HighlightButton(buttonBuy));
                AssignLightPanel(1, buttonBuy.GetComponent<RectTransform>().sizeDelta, buttonBuy.GetComponent<RectTransform>().position);
                StartCoroutine(AssignPointerFinger(buttonBuy.GetComponent<RectTransform>()));
                
                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                tutorialBox.position = new Vector3(buttonBuy.GetComponent<RectTransform>().position.x + (buttonBuy.GetComponent<RectTransform>().sizeDelta.x / 2 * labUIManager.GetComponent<RectTransform>().localScale.x), buttonBuy.GetComponent<RectTransform>().position.y, 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, true, false, false));
                break;

            case 4:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Great, now you have a Grenade! \nYou can equip an item by clicking \nequip button or draging it to item slot.";
                }
                // Turns layout back on for the equipped-item panel and the item list; step 5 does
                // the same.
                supportItemPanel.equipedItemPanel.GetComponent<HorizontalLayoutGroup>().enabled = true;
                supportItemPanel.itemListPanel.GetComponent<ContentSizeFitter>().enabled = true;
                supportItemPanel.itemListPanel.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;

            case 5:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Grenades can blow up walls and objects, \nthese items can help you turn the tide \nwhen you are cornered!";
                }
                supportItemPanel.equipedItemPanel.GetComponent<HorizontalLayoutGroup>().enabled = true;
                supportItemPanel.itemListPanel.GetComponent<ContentSizeFitter>().enabled = true;
                supportItemPanel.itemListPanel.GetComponent<HorizontalLayoutGroup>().enabled = true;
                // Removes the target-button handler from equip and detaches onEquipItem from the
                // support panel; removing a listener or handler that is not attached does nothing.
                buttonEquip.onClick.RemoveListener(lastButtonAction);
                supportItemPanel.onEquipItem -= onEquipItem;

                break;

            case 6:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "You can buy as many items as you want, \nbut remember you can only carry 5 items per slot at a time.";
                }
                break;

            // Past step 6: marks the support tutorial seen, clears the shared state and closes.
            default:
                TG_Static.gameData.SetSeenTutorial(tutorialState);
                TG_Static.tutorialState = TG_Static.TutorialState.NONE;
                CloseTutorial();
                break;
        }        

        if (tutorialState == TG_Static.TutorialState.TUTORIAL_SUPPORT)
        {
            RefreshInterface(tutorialBoxContent, tutorialBigBoxContent);
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// DNA upgrade sequence. Step 2 waits for the DNA navigation button, step 5 for buy and step 6
    /// for the panel's finished-popups event; the other steps advance on any click.
    /// </summary>
    public IEnumerator TutorialSequenceDnaUpgrade(int stepNum)
    {
        string tutorialBoxContent = string.Empty;
        string tutorialBigBoxContent = string.Empty;
        switch (stepNum)
        {
            case 1:
                tutorialDarkPanel.gameObject.SetActive(true);
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Looks like you got some DNA!\nLet's try upgrading a zombie!";
                }
                break;

            case 2:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "Click the DNA UPGRADE button \nto start upgrading zombies.";
                }
                tutorialText.text = tutorialBoxContent;

                StartCoroutine(HighlightButton(buttonDNAUpgrade));
                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                tutorialBox.position = new Vector3(buttonDNAUpgrade.GetComponent<RectTransform>().position.x, buttonDNAUpgrade.GetComponent<RectTransform>().position.y - (buttonDNAUpgrade.GetComponent<RectTransform>().rect.height * labUIManager.GetComponent<RectTransform>().localScale.y), 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, false, false, true));

                StartCoroutine(AssignPointerFinger(buttonDNAUpgrade.GetComponent<RectTransform>()));
                AssignLightPanel(1, buttonDNAUpgrade.GetComponent<RectTransform>().sizeDelta, buttonDNAUpgrade.GetComponent<RectTransform>().position);
                break;

            case 3:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Welcome to the DNA Laboratory!\nHere you can splice DNA and unlock new behaviours!";
                }
                tutorialDarkPanel.gameObject.SetActive(true);
                break;

            case 4:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "We will give you some DNA to start \nLet's create a new mutation!";
                }
                
                // Grants 1 DNA through the lab UI each time step 4 is shown.
                labUIManager.AddDNA(1);
                break;

            case 5:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "Select one of these DNA sequences. \nsome DNA can unlock a new zombie mutation, \nwhile others can increase your zombie stats. \nWhen you've made your decision, press BUY";
                }
                
                // Drawn DNA entry 1 anchors light panel 2 and the box, so at least two entries
                // must be drawn.
                buttonDNADrawn = dnaUpgradePanel.drawnDnaUIList[1].dnaButton;
                // Every drawn DNA button becomes clickable through the mask without advancing the
                // step (updateStep false), so one can be picked before pressing buy.
                for (int i = 0; i < dnaUpgradePanel.drawnDnaUIList.Count; i++)
                {
                    StartCoroutine(HighlightButton(dnaUpgradePanel.drawnDnaUIList[i].dnaButton, false));
                }
                StartCoroutine(HighlightButton(buttonBuy));

                AssignLightPanel(1, buttonBuy.GetComponent<RectTransform>().sizeDelta, buttonBuy.GetComponent<RectTransform>().position);
                
                Rect rect = buttonDNADrawn.GetComponent<RectTransform>().rect;
                // Light panel 2 is centred on entry 1 and sized to 3.3 times its width and 1.1
                // times its height; a 100×80 entry gives 330×88, spanning past the entry on both
                // sides.
                Vector2 lightPanelSize = new Vector2(rect.width * 3.3f, buttonDNADrawn.GetComponent<RectTransform>().rect.height * 1.1f);

                AssignLightPanel(2, lightPanelSize, buttonDNADrawn.GetComponent<RectTransform>().position);

                StartCoroutine(AssignPointerFinger(buttonBuy.GetComponent<RectTransform>()));

                lightPanelSize = new Vector2(infoPanelController.infoPanelObject.GetComponent<RectTransform>().rect.width, infoPanelController.infoPanelObject.GetComponent<RectTransform>().rect.height);
                AssignLightPanel(3, lightPanelSize, infoPanelController.infoPanelObject.GetComponent<RectTransform>().position);
                // The drawn DNA row's layout is turned off for this step and back on in step 6.
                dnaUpgradePanel.drawnDnaHolderTrans.GetComponent<HorizontalLayoutGroup>().enabled = false;

                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                tutorialBox.position = new Vector3(buttonDNADrawn.GetComponent<RectTransform>().position.x, buttonDNADrawn.GetComponent<RectTransform>().position.y - buttonDNADrawn.GetComponent<RectTransform>().rect.height / 2 * labUIManager.GetComponent<RectTransform>().localScale.y, 0);
                StartCoroutine(UpdateTutorialBoxPosition(false, false, false, true));
                break;

            case 6:
                dnaUpgradePanel.drawnDnaHolderTrans.GetComponent<HorizontalLayoutGroup>().enabled = true;
                isWaiting = true;
                // Waits for the DNA panel's finished-popups event; onZombieFinishedPopup then
                // clears isWaiting and advances to step 7.
                dnaUpgradePanel.onFinishedZombiePopups += onZombieFinishedPopup;
                break;

            case 7:
                tutorialBoxContent = GetTutorialContent();
                if (tutorialBoxContent == string.Empty)
                {
                    tutorialBoxContent = "If you are not satisfied with the DNA selection,\nyou can choose to reshuffle it \nby clicking this button.";
                }
                // This small-box step advances on a plain click, so the localized
                // click-to-continue prompt is appended in rich text.
                tutorialBoxContent += "\n\n<size=13><color=#FFCC00FF>" + TG_Static.localizer.DirectLocalization("generalUI/clickToContinue").ToLower() + "</color></size>";
                // The reshuffle button is lit at 1.1 times its rect size but is not made a click
                // target.
                AssignLightPanel(1, buttonReshuffle.GetComponent<RectTransform>().rect.size * 1.1f, buttonReshuffle.GetComponent<RectTransform>().position);

                tutorialBox.gameObject.GetComponent<Image>().color = transparent;
                tutorialText.color = transparent;
                yield return new WaitForEndOfFrame();
                // Placed one button width left of the reshuffle button and half its height lower,
                // then moved left by half the box width.
                tutorialBox.position = new Vector3(buttonReshuffle.GetComponent<RectTransform>().position.x - buttonReshuffle.GetComponent<RectTransform>().rect.width * labUIManager.GetComponent<RectTransform>().localScale.x, buttonReshuffle.GetComponent<RectTransform>().position.y - (buttonReshuffle.GetComponent<RectTransform>().rect.height / 2 * labUIManager.GetComponent<RectTransform>().localScale.y), 0);
                StartCoroutine(UpdateTutorialBoxPosition(true, false, false, false));

                // Detaches the step 6 handler now that it has fired.
                dnaUpgradePanel.onFinishedZombiePopups -= onZombieFinishedPopup;
                break;

            case 8:
                tutorialBigBoxContent = GetTutorialContent();
                if (tutorialBigBoxContent == string.Empty)
                {
                    tutorialBigBoxContent = "Now that you have learn how to splice DNA, \nunlock as many zombie mutations as possible!";
                }
                break;

            default:
                TG_Static.gameData.SetSeenTutorial(tutorialState);
                TG_Static.tutorialState = TG_Static.TutorialState.NONE;
                CloseTutorial();
                break;
        }

        if (tutorialState == TG_Static.TutorialState.TUTORIAL_DNA)
        {
            RefreshInterface(tutorialBoxContent, tutorialBigBoxContent);
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Shows each box only when its text is not empty, then starts the end-of-frame clean-up, so
    /// light panels and the finger that this step did not assign are hidden.
    /// </summary>
    public void RefreshInterface(string tutorialBoxString, string tutorialBigBoxString)
    {
        if (tutorialBoxString == string.Empty)
        {
            tutorialBox.gameObject.SetActive(false);
        }
        else
        {
            tutorialBox.gameObject.SetActive(true);
            tutorialText.text = tutorialBoxString;
            // CheckTutorialBoxSize clamps the small box and fades it in once its new size has been
            // laid out.
            StartCoroutine(CheckTutorialBoxSize());
        }

        if (tutorialBigBoxString == string.Empty)
        {
            tutorialBigBox.gameObject.SetActive(false);
        }
        else
        {
            tutorialBigBox.gameObject.SetActive(true);
            tutorialBigText.text = tutorialBigBoxString;
        }

        StartCoroutine(CleanLightPanel());
        StartCoroutine(CleanPointerFinger());
    }

    /// <summary>
    /// Set by AssignPointerFinger and cleared by CleanPointerFinger: each assignment lets the
    /// finger survive one refresh.
    /// </summary>
    bool showFinger = false;
    private IEnumerator CleanPointerFinger()
    {
        yield return new WaitForEndOfFrame();

        if (showFinger)
        {
            showFinger = false;
        }
        else
        {
            pointerFinger.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Highest light panel number assigned since the last clean-up; zero means none.
    /// </summary>
    int usedLightPanel = 0;
    private IEnumerator CleanLightPanel()
    {
        yield return new WaitForEndOfFrame();

        // Hides pooled panels from list index usedLightPanel upwards. Example: with four pooled
        // and usedLightPanel 2, indices 3 and 2 are hidden and 0 and 1 stay; with 0, all four are
        // hidden.
        for (int i = tutorialLightPanelList.Count - 1; i >= usedLightPanel; i--)
        {
            tutorialLightPanelList[i].SetActive(false);
        }
        usedLightPanel = 0;
    }

    /// <summary>
    /// Buttons whose clicks CheckRaycast passes through the mask; HighlightButton fills it and
    /// onClickTargetButton clears it.
    /// </summary>
    List<Button> targetButtonList;

    /// <summary>
    /// Localized tutorial lines per category, or per lone term, built by InitLocalization.
    /// </summary>
    private Dictionary<string, List<string>> dialogs = new Dictionary<string, List<string>>();
    /// <summary>
    /// Remaining lines for the running tutorial. It refers to the list stored in dialogs, so
    /// popping empties that entry until InitLocalization rebuilds it.
    /// </summary>
    private List<string> listDialog;

    /// <summary>
    /// Dialog category key of the running tutorial, used by the Start methods to pick listDialog.
    /// </summary>
    private string tutorialStateTag;

    /// <summary>
    /// After end of frame, adds the button to the targets. With updateStep it also attaches
    /// onClickTargetButton and sets isWaiting, so clicking it advances the step; without it, the
    /// button is only made clickable through the mask.
    /// </summary>
    private IEnumerator HighlightButton(Button target, bool updateStep = true)
    {
        yield return new WaitForEndOfFrame();

        if (updateStep)
        {
            lastButtonAction = onClickTargetButton;
            target.onClick.AddListener(lastButtonAction);
            isWaiting = true;
        }
        targetButtonList.Add(target);
    }

    /// <summary>
    /// Moves a GameObject under this object, keeping its world position, and records its old parent
    /// and sibling index for ReturnAllObjectToOriginalTransform. Also sets isWaiting, so plain
    /// clicks stop advancing.
    /// </summary>
    public void HighlightObject(GameObject target)
    {
        Transform originalTransform = target.transform.parent.transform;
        int lastSiblingIndex = target.transform.GetSiblingIndex();
        transformList.Add(new OriginalTransform(originalTransform, target.gameObject, lastSiblingIndex));

        target.transform.SetParent(this.gameObject.transform, true);

        isWaiting = true;
    }

    public void StartStatUpgradeTutorial()
    {
        tutorialState = TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE;
        tutorialStateTag = TG_TextTag.Tutorial.CATEGORY_STAT;

        // Indexing dialogs requires this category key to exist, which InitLocalization provides
        // when the localization data has that category.
        if (dialogs[tutorialStateTag] != null)
        {
            listDialog = dialogs[tutorialStateTag];
        }

        tutorialSteps = 1;
        UpdateTutorial();
    }

    public void StartZombieEquipTutorial()
    {
        tutorialState = TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP;
        tutorialStateTag = TG_TextTag.Tutorial.CATEGORY_ZOMBIE;

        if (dialogs[tutorialStateTag] != null)
        {
            listDialog = dialogs[tutorialStateTag];
        }

        tutorialSteps = 1;
        UpdateTutorial();
    }

    public void StartSupportItemTutorial()
    {
        // Detaches itself from the navigation button first so repeated clicks do not restart the
        // tutorial. It also sets the shared state, which the other Start methods do not.
        buttonSupportItem.onClick.RemoveListener(StartSupportItemTutorial);
        TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_SUPPORT;
        tutorialState = TG_Static.TutorialState.TUTORIAL_SUPPORT;
        tutorialStateTag = TG_TextTag.Tutorial.CATEGORY_ITEM;

        if (dialogs[tutorialStateTag] != null)
        {
            listDialog = dialogs[tutorialStateTag];
        }

        tutorialSteps = 1;
        UpdateTutorial();
    }

    public void StartDnaUpgradeTutorial()
    {
        tutorialState = TG_Static.TutorialState.TUTORIAL_DNA;
        tutorialStateTag = TG_TextTag.Tutorial.CATEGORY_DNA;

        if (dialogs[tutorialStateTag] != null)
        {
            listDialog = dialogs[tutorialStateTag];
        }

        tutorialSteps = 1;
        UpdateTutorial();
    }

    /********** UNITY ACTION **********/
    public void onClickUnlockLab()
    {
        // Starts the tutorial matching the lab panel just unlocked: panel index 1 for DNA, 3 for
        // support items.
        if(labUIManager.currentLabPanelIndex == 1)
        {
            StartDnaUpgradeTutorial();
        }
        else if (labUIManager.currentLabPanelIndex == 3)
        {
            StartSupportItemTutorial();
        }
    }

    /// <summary>
    /// Handler added by HighlightButton: removes itself from all target buttons, restores
    /// reparented objects, clears waiting and the targets, then advances one step.
    /// </summary>
    public void onClickTargetButton()
    {
        foreach (Button btn in targetButtonList)
        {
            btn.onClick.RemoveListener(lastButtonAction);
        }
        ReturnAllObjectToOriginalTransform();
        isWaiting = false;
        targetButtonList.Clear();
        tutorialSteps++;
        UpdateTutorial();
    }

    /// <summary>
    /// Called by the special zombie panel's onEquip while subscribed: advances to step 7, detaches
    /// the chubby card's drag handler and restores the equip button, card and slot.
    /// ContinueTutorial runs first, so step 7's work up to its first yield happens before the
    /// objects are returned.
    /// </summary>
    public void onEquipZombie(TG_SpecialZombieUI zombieUI, int slot)
    {
        if (tutorialState != TG_Static.TutorialState.NONE)
        {
            ContinueTutorial();

            foreach (TG_SpecialZombieUI z in specialZombiePanel.spawnedSpecialZombieUiList)
            {
                if (z.zombieSO.zombieType == TG_CharacterZombieType.Chubby)
                {
                    z.onMouseDown -= lastDragZombieAction;
                }
            }
            ReturnAllObjectToOriginalTransform();
            isWaiting = false;
        }
    }

    /// <summary>
    /// Does nothing; zombie steps 6, 7 and 11 attach and detach it on onDragDropZombie.
    /// </summary>
    public void onDragDropObject()
    {
    }

    public void onDragDropItem()
    {
    }

    /// <summary>
    /// Same pattern as onEquipZombie for support items: advances one step, restores reparented
    /// objects and clears isWaiting.
    /// </summary>
    public void onEquipItem(TG_SupportItemUI supportItemUI, int slot)
    {
        if (tutorialState != TG_Static.TutorialState.NONE)
        {
            ContinueTutorial();
            ReturnAllObjectToOriginalTransform();
            isWaiting = false;
        }
    }

    public void onClickSpecialZombie()
    {
        // Keeps the dragged zombie's world position while moving it under this object.
        specialZombiePanel.dragObject.transform.SetParent(this.gameObject.transform, true);

    }

    public void onClickSupportItem()
    {
        supportItemPanel.dragObject.transform.SetParent(this.gameObject.transform, true);
    }

    /// <summary>
    /// Called by the level-up and DNA popup events. It clears isWaiting before advancing, so the
    /// next step accepts plain clicks unless it sets waiting again.
    /// </summary>
    public void onZombieFinishedPopup()
    {
        isWaiting = false;
        ContinueTutorial();
    }

    /// <summary>
    /// Shared advance path for plain clicks and events: bumps the step, runs it and plays the
    /// button sound.
    /// </summary>
    public void ContinueTutorial()
    {
        tutorialSteps++;
        UpdateTutorial();
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    /// <summary>
    /// Restores every recorded object in the order it was moved, then forgets them all.
    /// </summary>
    public void ReturnAllObjectToOriginalTransform()
    {
        foreach (OriginalTransform t in transformList)
        {
            t.returnToOriginalTransform();
        }
        transformList.Clear();
    }
    /// <summary>
    /// Polls once per frame until both info panel buttons are active, then waits one more end of
    /// frame for layout. Light panel 1 becomes three buy-button heights tall and is raised by one
    /// height; a 160×40 button at y 300 and scale 1 gives 160×120 at y 340.
    /// </summary>
    private IEnumerator HighlightBuyButtonForZombieEquip()
    {
        while (!buttonBuy.gameObject.activeInHierarchy || !buttonEquip.gameObject.activeInHierarchy)
            yield return null;

        yield return new WaitForEndOfFrame();

        Vector2 panelSizeDelta = buttonBuy.GetComponent<RectTransform>().sizeDelta;
        Vector2 lightPanelSize = new Vector2(panelSizeDelta.x, buttonBuy.GetComponent<RectTransform>().sizeDelta.y * 3);
        Vector3 position = buttonBuy.GetComponent<RectTransform>().position;
        Vector2 lightPanelPosition = new Vector2(position.x, buttonBuy.GetComponent<RectTransform>().position.y + buttonBuy.GetComponent<RectTransform>().sizeDelta.y * labUIManager.GetComponent<RectTransform>().localScale.y);

        AssignLightPanel(1, lightPanelSize, lightPanelPosition);

        yield return null;
    }

    /// <summary>
    /// Record of an object's parent and sibling index before HighlightObject moved it.
    /// </summary>
    public class OriginalTransform
    {
        private Transform t;
        private GameObject g;
        private int siblingIndex;
        public OriginalTransform(Transform newTransform, GameObject newObject, int newSiblingIndex)
        {
            t = newTransform;
            g = newObject;
            siblingIndex = newSiblingIndex;
        }

        public void returnToOriginalTransform()
        {
            // Reparents while keeping the world position, then restores the sibling index, which
            // also restores the draw order among the siblings.
            g.transform.SetParent(t, true);
            g.transform.SetSiblingIndex(siblingIndex);
        }
    }
}
