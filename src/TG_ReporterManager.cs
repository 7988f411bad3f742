/*
 * Drives the reporter character shown in dialogs and the horizontal wheel used to pick one.
 * Reporter definitions come from TG_Static.reporterList and per-type unlock state from
 * TG_Static.mainData.reporterSaveDataList, while mainData.lastReporterIndex records the chosen
 * reporter for both views. CreateReporterWheel builds the wheel once; the prev and next buttons
 * then shift the highlighted index, rescale the old and new reporters, slide the wheel with a
 * coroutine and recolor neighbours. Selecting an unlocked reporter rebuilds the dialog reporter
 * through ChangeReporter and closes the wheel. The shared targetReporterScale ties positions,
 * spacing and focus size to the scale passed in by the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class TG_ReporterManager : MonoBehaviour
{
    /// <summary>
    /// Dialog-side reporter instance, created lazily by ShowReporter or replaced by ChangeReporter;
    /// ScaleReporter and HideReporter use it directly, so one of those two must have run first.
    /// </summary>
    private GameObject ReporterObject;

    //Button references
    public Button                   prevButton;
    public Button                   nextButton;
    public Button                   selectButton;
    public Button                   backButton;

    public Transform                reporterWheel;
    public GameObject               reporterWheelCanvas;
    public GameObject               BackgroundCanvas;

    public Text                     wheelReporterNameText;
    public Text                     wheelReporterInfoText;
    public GameObject               wheelReporterCheckmark;

    //Target reporter that appears in dialogs
    public GameObject               targetReporterObject;
    /// <summary>
    /// Base scale for every reporter: wheel positions, spacing, the male child offset and the 1.2x
    /// focused size are all derived from it, so ScaleReporter or CreateReporterWheel must set it
    /// before ChangeReporter or any wheel movement.
    /// </summary>
    private Vector3                 targetReporterScale;

    //Index of the highlighted reporter in the wheel
    private int                     highlightedReporterIndex;

    //Wheel vars
    private bool                    wheelIsInstantiated;


    /// <summary>
    /// Wheel instances in the same order as TG_Static.reporterList, so an index into one is valid
    /// for the other.
    /// </summary>
    private List<GameObject>        reporterObjectList;
    public Color                    normalColor;
    public Color                    semiUnfocusColor;
    public Color                    unfocusColor;
    public Color                    lockedColor;

    /// <summary>
    /// Spacing at a scale.x of 3; it is multiplied by scale.x / 3, so with the default 5 a scale.x
    /// of 6 doubles the gap to 10.
    /// </summary>
    public float                    movementLength = 5f;
    

    //Move coroutine to stop
    private Coroutine               moveCoroutine;

    /// <summary>
    /// True while the chain of unlock pop-ups is on screen; it blocks Escape from closing the wheel
    /// underneath and is cleared by the last pop-up's callback.
    /// </summary>
    private bool                    isShowingReporterPopUp;

    /// <summary>
    /// The prev, next and select handlers index reporterObjectList, which CreateReporterWheel fills
    /// the first time the wheel is shown.
    /// </summary>
    public void Awake()
    {
        prevButton.onClick.AddListener(_ShowPrevReporter);
        nextButton.onClick.AddListener(_ShowNextReporter);
        selectButton.onClick.AddListener(_SelectCurrentReporter);
        backButton.onClick.AddListener(_HideReporterWheel);
    }

    public void Update()
    {
        // Escape acts like the back button, but only while this object is active in the hierarchy
        // and no unlock pop-up is pending.
        if(!isShowingReporterPopUp && Input.GetKeyDown(KeyCode.Escape) && gameObject.activeInHierarchy)
        {
            backButton.onClick.Invoke();
        }
    }

    //Public method to scale the reporter
    public void ScaleReporter(Vector3 scale)
    {
        // The scale is also stored so a later ChangeReporter keeps the same size.
        ReporterObject.transform.localScale = scale;
        targetReporterScale = scale;

        // Gender is read from the saved selection index rather than from the object itself; male
        // prefabs get their children shifted by RepositionMaleReporter.
        if (TG_Static.reporterList[TG_Static.mainData.lastReporterIndex].gender == TG_Static.Gender.MALE)
        {
            RepositionMaleReporter(ReporterObject.transform);
        }
    }

    //Public method to hide current reporter
    public void HideReporter()
    {
        ReporterObject.SetActive(false);
    }

    //Public method to show current reporter
    public void ShowReporter()
    {
        int targetReporterIndex = TG_Static.mainData.lastReporterIndex;

        // The first call instantiates the prefab for the saved index under targetReporterObject
        // and starts its normal animation; later calls only reactivate it, so switching reporters
        // has to go through ChangeReporter.
        if(ReporterObject == null)
        {
            ReporterObject = Instantiate(TG_Static.reporterList[targetReporterIndex].ReporterPrefab, targetReporterObject.transform);

            ReporterObject.GetComponent<TG_ReporterAnim>().PlaySequenceRandomly(TG_ReporterAnim.Sequence.normal);
        }

        else
        {
            ReporterObject.SetActive(true);
        }
        
    }

    public void ChangeReporter(int newReporterIndex)
    {
        // Saves the index, destroys any existing dialog reporter and instantiates the new prefab,
        // reapplying targetReporterScale and the male offset so the replacement matches the
        // previous size.
        TG_Static.mainData.lastReporterIndex = newReporterIndex;

        if (ReporterObject != null)
        {
            Destroy(ReporterObject);
        }

        ReporterObject = Instantiate(TG_Static.reporterList[newReporterIndex].ReporterPrefab, targetReporterObject.transform);

        ReporterObject.GetComponent<TG_ReporterAnim>().PlaySequenceRandomly(TG_ReporterAnim.Sequence.normal);

        ReporterObject.transform.localScale = targetReporterScale;

        if (TG_Static.reporterList[newReporterIndex].gender == TG_Static.Gender.MALE)
        {
            RepositionMaleReporter(ReporterObject.transform);
        }
    }

    //Show the Reporter Selection Wheel Object
    public void ShowReporterWheel(Vector3 scale)
    {
        // The scale argument only matters on the first call; later calls reuse the wheel built
        // then and re-center it on the highlighted reporter without animation.
        reporterWheel.gameObject.SetActive(true);
        reporterWheelCanvas.SetActive(true);
        BackgroundCanvas.SetActive(true);

        // Only create reporter once, else, move to current reporter
        if (wheelIsInstantiated)
        {
            MoveToReporterInWheel(highlightedReporterIndex);
        }

        else
        {
            wheelIsInstantiated = true;
            CreateReporterWheel(scale);
        }

        // The news canvas stays hidden while the wheel is open and is restored by
        // _HideReporterWheel.
        newsCanvas.gameObject.SetActive(false);
    }

    //Hide the Reporter Selection Wheel Object
    public void _HideReporterWheel()
    {
        // Reverses the visibility changes of ShowReporterWheel; the wheel objects are deactivated,
        // not destroyed, so they can be shown again.
        reporterWheel.gameObject.SetActive(false);
        reporterWheelCanvas.SetActive(false);
        BackgroundCanvas.SetActive(false);
        newsCanvas.gameObject.SetActive(true);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    //Instantiate all reporters in the Reporter Selection Wheel Object
    public void CreateReporterWheel(Vector3 scale)
    {
        //Initialize a new list of reporter objects
        reporterObjectList = new List<GameObject>();

        //Assign our target scale (from the dialog prefab)!
        //This is important because the reporter objects must be positioned relatively to their sizes
        targetReporterScale = scale;
        // Browsing starts on the saved reporter; highlightedReporterIndex then moves on its own
        // until an unlocked reporter is selected.
        highlightedReporterIndex = TG_Static.mainData.lastReporterIndex;

        //Multipliying this constants by scale result in a reporter leaning next to the cameraman
        float firstOffset = (-0.7f * (scale.x / 3));
        // With a scale.x of 3 the factor scale.x / 3 is 1, giving firstOffset -0.7 and moveY
        // -1.05; with the default movementLength, reporter i is placed at x = -0.7 + 5i, so
        // reporter 2 sits at 9.3.
        float moveY = -1.05f * (scale.x / 3);

        // One wheel instance per reporter definition, created in list order, locked reporters
        // included.
        for (int i = 0; i < TG_Static.reporterList.Count; i++)
        {
            //Create the reporters from the list of reporters in TG_Static
            GameObject go = Instantiate(TG_Static.reporterList[i].ReporterPrefab, reporterWheel.transform);
            go.transform.localScale = scale;

            //Movement length define the spacing between reporters in the wheel
            go.transform.localPosition = new Vector3(firstOffset + (movementLength * i * (scale.x / 3)), moveY, 1);

            foreach (Transform child in go.transform)
            {
                if (TG_Static.reporterList[i].gender == TG_Static.Gender.MALE)
                {
                    // The scale factor appears in both numerator and denominator and cancels, so
                    // for any nonzero scale.x each male child gets x = 0.7 / 6, about 0.117.
                    child.transform.localPosition = new Vector3(-firstOffset / (6 * (scale.x / 3)), child.transform.localPosition.y, child.transform.localPosition.z);
                }

                //This for loop is needed to have the reporters in front of the Dialog Canvas
                if (child.GetComponent<SpriteRenderer>() != null)
                    child.GetComponent<SpriteRenderer>().sortingOrder = child.GetComponent<SpriteRenderer>().sortingOrder + 4;

                // Only one nested level below each direct child is raised; ChangeReporterFocus and
                // ChangeReporterFocusColor walk the same two levels.
                if (child.transform.childCount > 0)
                {
                    foreach (Transform child2 in child)
                        child2.GetComponent<SpriteRenderer>().sortingOrder = child2.GetComponent<SpriteRenderer>().sortingOrder + 4;
                }
            }

            // Wheel reporters play the idle sequence, while the dialog reporter plays the normal
            // one.
            go.GetComponent<TG_ReporterAnim>().PlaySequenceRandomly(TG_ReporterAnim.Sequence.idle);

            //Add reporters to the list of reporter objects
            reporterObjectList.Add(go);

            
            // A reporter that is unlocked but never announced is queued for a pop-up and marked
            // shown at once, so each unlock is announced a single time; CheckMainDataReporterData
            // creates initially unlocked reporters already shown.
            if (TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[i].reporterType].isUnlocked == true
                && TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[i].reporterType].isShown == false)
            {
                TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[i].reporterType].isShown = true;

                string popUpTitle = TG_Static.localizer.DirectLocalization("generalUI/reporterUnlocked");
                string popUpSubtitle = TG_Static.reporterList[i].localizationTextTag;
                popUpSubtitle = TG_Static.localizer.ReporterLocalization(popUpSubtitle);
                // The Locked tag holds the unlock condition text, reused here as the pop-up
                // description.
                string popUpDescription = TG_Static.localizer.ReporterLocalization(TG_Static.reporterList[i].localizationTextTag + "Locked");

                TG_PopUpManager.PopupData p = new TG_PopUpManager.PopupData(popUpTitle, TG_Static.reporterList[i].reporterPopUpSprite, popUpSubtitle, popUpDescription);

                listPopUpData.Add(p);
            }
        }

        // Pop-ups are collected over the whole loop and then shown one after another; Escape
        // handling is suspended until the last one is dismissed.
        if(listPopUpData.Count > 0)
        {
            isShowingReporterPopUp = true;
            ShowPopUp(listPopUpData);
        }

        // Only the highlighted reporter gets the enlarged scale and raised sorting order; the rest
        // keep the plain scale.
        ChangeReporterFocus(reporterObjectList[highlightedReporterIndex].transform, true);

        // Unanimated jump to the highlighted reporter, which also sets the name text, checkmark
        // and neighbour colors.
        MoveToReporterInWheel(highlightedReporterIndex);
    }

    /// <summary>
    /// Pending unlock pop-ups, filled by CreateReporterWheel and cleared once the last entry has
    /// been handed to the pop-up manager.
    /// </summary>
    private List<TG_PopUpManager.PopupData> listPopUpData = new List<TG_PopUpManager.PopupData>();

    [SerializeField]
    private Canvas newsCanvas;

    /// <summary>
    /// Shows the entry at currentIndex with a callback that shows the next one, so pop-ups appear
    /// in sequence rather than all at once. With two entries, entry 0 gets a callback calling
    /// ShowPopUp with index 1, and entry 1 gets a callback that hides the pop-up manager and clears
    /// isShowingReporterPopUp. An index past the end does nothing.
    /// </summary>
    private void ShowPopUp(List<TG_PopUpManager.PopupData> popUpList, int currentIndex = 0)
    {
        if(currentIndex < popUpList.Count)
        {
            Action a;

            if (currentIndex + 1 >= popUpList.Count)
            {
                a = delegate
                {
                    TG_GenericSingleton<TG_PopUpManager>.Instance.Hide();
                };
                a += delegate
                {
                    isShowingReporterPopUp = false;
                };
            }
            else
            {
                a = delegate
                {
                    ShowPopUp(popUpList, currentIndex + 1);
                };
            }

            
            TG_GenericSingleton<TG_PopUpManager>.Instance.ShowPopUpReporter(popUpList[currentIndex], a);

            // Each earlier entry's callback has already fired to reach this call, so emptying the
            // shared queue here leaves no pending callback depending on it.
            if (currentIndex + 1 >= popUpList.Count)
            {
                listPopUpData.Clear();
            }
        }
        
    }

    //Move to a specific reporter in the Reporter Selection Wheel Object
    //Also changes the focus state of the reporter objects
    public void MoveToReporterInWheel(int targetIndex, bool moveAnim = false)
    {
        int currentReporterIndex = TG_Static.mainData.lastReporterIndex;

        // The checkmark marks the reporter that is actually selected, not merely the highlighted
        // one.
        if (currentReporterIndex == targetIndex)
        {
            wheelReporterCheckmark.SetActive(true);
        }
        else
        {
            wheelReporterCheckmark.SetActive(false);
        }

        //Multiplying by the scale allows the reporter to be in the right place when changing resolutions
        float targetPos = targetIndex * (movementLength * (targetReporterScale.x / 3));

        // A moveAnim of false gives a zero duration, and the coroutine then places the wheel at
        // the target through its final assignment.
        float moveTime = 0.5f;

        if (moveAnim == false)
        {
            moveTime = 0f;
        }

        //Stop any running wheel movement before starting a new one
        if(moveCoroutine != null)
            StopCoroutine(moveCoroutine);

        moveCoroutine = StartCoroutine(MoveReporterWheelSequence(targetPos, moveTime));

        // Unlocked reporters show their localized name and hide the info text; locked ones show a
        // generic locked label plus their unlock condition.
        if(TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[targetIndex].reporterType].isUnlocked == true)
        {
            //Target reporter is unlocked

            //Sets the reporter text
            string locTag = TG_Static.reporterList[targetIndex].localizationTextTag;
            string nameText = TG_Static.localizer.ReporterLocalization(locTag);
            // Falls back to the raw reporterName when the localizer returns an empty string.
            if (nameText == string.Empty)
                nameText = TG_Static.reporterList[targetIndex].reporterName;
            wheelReporterNameText.text = nameText;

            wheelReporterInfoText.gameObject.SetActive(false);
        }
        else
        {
            //Target reporter is not unlocked
            //Say the unlock condition
            string locTag = TG_Static.reporterList[targetIndex].localizationTextTag + "Locked";
            string locInfoText = TG_Static.localizer.ReporterLocalization(locTag);
            
            wheelReporterInfoText.text = locInfoText;

            wheelReporterNameText.text = TG_Static.localizer.DirectLocalization("generalUI/locked");

            wheelReporterInfoText.gameObject.SetActive(true);
        }

        // Recolors the target and up to two neighbours on each side; scale is left alone here
        // because the callers handle focus scale.
        UpdateReportersFocusColor(targetIndex, moveAnim);
        
    }

    /// <summary>
    /// Update reporters focus color
    /// </summary>
    /// <param name="targetIndex">Target reporter index.</param>
    /// <param name="moveAnim">Whether the color change is animated.</param>
    public void UpdateReportersFocusColor(int targetIndex, bool moveAnim)
    {
        // The target gets normalColor, reporters at distance 1 get semiUnfocusColor and those at
        // distance 2 get unfocusColor, with lockedColor replacing any of these for a locked
        // reporter. Neighbours outside the list are skipped without wrapping, so with targetIndex
        // 0 only indices 1 and 2 are recolored, and reporters further away keep the color they
        // were last given.
        Color targetColor = new Color(0,0,0);

        //Reporter in the middle is the most focused and lightly colored
        if (TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[targetIndex].reporterType].isUnlocked == true)
        {
            targetColor = normalColor;
        }
        else
        {
            targetColor = lockedColor;
        }

        ChangeReporterFocusColor(reporterObjectList[targetIndex].transform, targetColor, moveAnim);

        //Change the focus color of the surrounding reporters
        int surroundingIndex = targetIndex;

        // i == 1
        surroundingIndex--;
        if (surroundingIndex >= 0)
        {
            if (TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[surroundingIndex].reporterType].isUnlocked == true)
            {
                targetColor = semiUnfocusColor;
            }
            else
            {
                targetColor = lockedColor;
            }

            ChangeReporterFocusColor(reporterObjectList[surroundingIndex].transform, targetColor, moveAnim);

        }

        // i == 2
        surroundingIndex--;
        if (surroundingIndex >= 0)
        {
            if (TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[surroundingIndex].reporterType].isUnlocked == true)
            {
                targetColor = unfocusColor;
            }
            else
            {
                targetColor = lockedColor;
            }

            ChangeReporterFocusColor(reporterObjectList[surroundingIndex].transform, targetColor, moveAnim);
        }

        // i == 1
        surroundingIndex = targetIndex;
        surroundingIndex++;
        // The right side is bounded by the list count, mirroring the >= 0 check on the left.
        if (surroundingIndex < TG_Static.reporterList.Count)
        {
            if (TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[surroundingIndex].reporterType].isUnlocked == true)
            {
                targetColor = semiUnfocusColor;
            }
            else
            {
                targetColor = lockedColor;
            }

            ChangeReporterFocusColor(reporterObjectList[surroundingIndex].transform, targetColor, moveAnim);
        }

        // i == 2
        surroundingIndex++;
        if (surroundingIndex < TG_Static.reporterList.Count)
        {
            if (TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[surroundingIndex].reporterType].isUnlocked == true)
            {
                targetColor = unfocusColor;
            }
            else
            {
                targetColor = lockedColor;
            }

            ChangeReporterFocusColor(reporterObjectList[surroundingIndex].transform, targetColor, moveAnim);
        }
    }

    /// <summary>
    /// Changes the reporter color
    /// </summary>
    /// <param name="reporterObjectTransform">Reporter object transform.</param>
    /// <param name="targetColor">Target color</param>
    public void ChangeReporterFocusColor(Transform reporterObjectTransform, Color targetColor, bool colorAnim = false)
    {
        // Tweens the SpriteRenderers on the direct children and on their children with DOTween's
        // DOColor; a zero duration applies the color immediately.
        float colorChangeTime = 0.5f;

        if (colorAnim == false)
        {
            colorChangeTime = 0f;
        }

        foreach (Transform child in reporterObjectTransform.transform)
        {
            if (child.GetComponent<SpriteRenderer>() != null)
            {
                child.GetComponent<SpriteRenderer>().DOColor(targetColor, colorChangeTime);
            }

            if (child.transform.childCount > 0)
            {
                foreach (Transform child2 in child)
                {
                    child2.GetComponent<SpriteRenderer>().DOColor(targetColor, colorChangeTime);
                }
            }
        }
    }

    /// <summary>
    /// When focused, the reporter grows to 1.2 times targetReporterScale, so (3, 3, 1) becomes
    /// (3.6, 3.6, 1.2), and each sprite's sortingOrder rises by one; unfocusing undoes both. The
    /// sorting change is relative, so focus and unfocus calls must stay paired for a reporter to
    /// return to its original order.
    /// </summary>
    public void ChangeReporterFocus(Transform reporterObjectTransform, bool focused, bool scaleAnim = false)
    {
        float scaleChangeTime = 0.5f;

        if(scaleAnim == false)
        {
            scaleChangeTime = 0f;
        }

        if (focused)
        {
            reporterObjectTransform.DOScale((targetReporterScale + (targetReporterScale * 0.2f)), scaleChangeTime);

            //This for loop is needed to have the reporters in front of the Dialog Canvas
            foreach (Transform child in reporterObjectTransform.transform)
            {
                if (child.GetComponent<SpriteRenderer>() != null)
                    child.GetComponent<SpriteRenderer>().sortingOrder = child.GetComponent<SpriteRenderer>().sortingOrder + 1;

                if (child.transform.childCount > 0)
                {
                    foreach (Transform child2 in child)
                        child2.GetComponent<SpriteRenderer>().sortingOrder = child2.GetComponent<SpriteRenderer>().sortingOrder + 1;
                }
            }

        }

        else
        {
            reporterObjectTransform.DOScale((targetReporterScale), scaleChangeTime);

            foreach (Transform child in reporterObjectTransform.transform)
            {
                if (child.GetComponent<SpriteRenderer>() != null)
                    child.GetComponent<SpriteRenderer>().sortingOrder = child.GetComponent<SpriteRenderer>().sortingOrder - 1;

                if (child.transform.childCount > 0)
                {
                    foreach (Transform child2 in child)
                        child2.GetComponent<SpriteRenderer>().sortingOrder = child2.GetComponent<SpriteRenderer>().sortingOrder - 1;
                }
            }
        }
    }

    /// <summary>
    /// Nexts the reporter button.
    /// </summary>
    public void _ShowNextReporter()
    {
        // The current reporter is unfocused before the index moves, keeping the relative sorting
        // offsets balanced.
        ChangeReporterFocus(reporterObjectList[highlightedReporterIndex].transform, false, true);

        highlightedReporterIndex++;

        // Wraps from the last reporter back to the first; with 4 reporters, index 3 becomes 0.
        if (highlightedReporterIndex >= (TG_Static.reporterList.Count))
        {
            highlightedReporterIndex = 0;
        }

        ChangeReporterFocus(reporterObjectList[highlightedReporterIndex].transform, true, true);
      

        MoveToReporterInWheel(highlightedReporterIndex, true);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        
    }

    /// <summary>
    /// Prevs the reporter button.
    /// </summary>
    public void _ShowPrevReporter()
    {
        ChangeReporterFocus(reporterObjectList[highlightedReporterIndex].transform, false, true);

        highlightedReporterIndex--;

        // Wraps from the first reporter to the last; with 4 reporters, -1 becomes 3.
        if (highlightedReporterIndex < 0)
        {
            highlightedReporterIndex = TG_Static.reporterList.Count - 1;
        }

        ChangeReporterFocus(reporterObjectList[highlightedReporterIndex].transform, true, true);

        MoveToReporterInWheel(highlightedReporterIndex, true);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

    }

    /// <summary>
    /// Changes the target reporter button.
    /// </summary>
    public void _SelectCurrentReporter()
    {
        // Pressing select on a locked reporter does nothing and leaves the wheel open.
        if (TG_Static.mainData.reporterSaveDataList[TG_Static.reporterList[highlightedReporterIndex].reporterType].isUnlocked)
        {
            TG_Static.mainData.lastReporterIndex = highlightedReporterIndex;

            wheelReporterCheckmark.SetActive(true);

            ChangeReporter(highlightedReporterIndex);

            string reporterType = TG_Static.reporterList[highlightedReporterIndex].reporterType.ToString();

            TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterReporterChoosen(reporterType);

            // Hiding the wheel also plays the button sound, so this path does not play it
            // separately.
            _HideReporterWheel();
        }
    }

    // This is used to vertically reposition male reporters so their height match female
    public void RepositionMaleReporter(Transform reporterObjectTransform)
    {
        //Multipliying this constants by scale result in a reporter leaning next to the cameraman
        float firstOffset = (-0.7f * (targetReporterScale.x / 3));

        foreach (Transform child in reporterObjectTransform.transform)
        {
            // Only the x of each direct child is set, and y and z are kept; as in
            // CreateReporterWheel, the value works out to 0.7 / 6 for any nonzero scale.
            child.transform.localPosition = new Vector3(-firstOffset / (6 * (targetReporterScale.x / 3)), child.transform.localPosition.y, child.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Moves the wheel's local x from its current value to -targetXPosition over animTime seconds,
    /// one step per frame, keeping y and setting z to 0.
    /// </summary>
    public IEnumerator MoveReporterWheelSequence(float targetXPosition, float animTime)
    {
        float currentTime = 0;

        Vector3 reporterWheelPos = reporterWheel.localPosition;

        //We dinamically pick the y position of the reporter wheel because the reporters
        //In the reporter wheel initiate at different heights depending on the resolution
        Vector3 originalVector = new Vector3(reporterWheelPos.x, reporterWheel.transform.localPosition.y, 0);
        // With scale.x 3 and target index 2, targetXPosition is 10, so the wheel goes to x -10 and
        // reporter 2, created at 9.3, lands at -0.7 relative to the wheel's parent.
        Vector3 targetVector = new Vector3(-targetXPosition, reporterWheel.transform.localPosition.y, 0);

        while (currentTime <= animTime)
        {
            currentTime += Time.deltaTime;

            // Vector3.Slerp interpolates direction and magnitude rather than a straight line; the
            // fraction currentTime / animTime reaches 1 once the duration has elapsed.
            Vector3 currentVector = Vector3.Slerp(originalVector, targetVector, currentTime / animTime);

            reporterWheel.localPosition = currentVector;

            yield return null;
        }

        //Force the reporter wheel position to be the target if the movement has narrow deviations
        reporterWheel.localPosition = new Vector3(-targetXPosition, reporterWheel.localPosition.y, 0);

        yield return null;
    }

    /// <summary>
    /// Makes the save data cover the current reporter list: a missing dictionary is created with
    /// the selected index reset to 0, and each reporter type not yet present gets a fresh entry
    /// while existing entries stay untouched. Reporters flagged initialUnlock start unlocked and
    /// already shown, so they never trigger an unlock pop-up. Achievement-based unlocks run last,
    /// against the completed dictionary.
    /// </summary>
    public static void CheckMainDataReporterData()
    {
        List<TG_ReporterData> currentReporterList = TG_Static.reporterList;

        if (TG_Static.mainData.reporterSaveDataList == null)
        {
            TG_Static.mainData.reporterSaveDataList = new TG_Dictionary_TG_ReporterType_TG_ReporterSaveData();
            TG_Static.mainData.lastReporterIndex = 0;
        }

        for (int i = 0; i < currentReporterList.Count; i++)
        {
            if (!TG_Static.mainData.reporterSaveDataList.ContainsKey(currentReporterList[i].reporterType))
            {
                TG_ReporterSaveData s = new TG_ReporterSaveData();

                if (currentReporterList[i].initialUnlock == true)
                {
                    s.isUnlocked = true;
                    s.isShown = true;
                }

                TG_Static.mainData.reporterSaveDataList.Add(currentReporterList[i].reporterType, s);
            }
        }

        TG_AchievementManager.UnlockReporterByAchievement();
    }
}
