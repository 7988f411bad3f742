/*
 * Shows localized speech balloons above human characters, using a fixed pool of balloon objects
 * created once in Init. Init also loads every "humanChat" term in a requested language into lists
 * keyed by category, so it must run before UpdateDefault or any Show call. Each frame
 * UpdateDefault counts down to the next idle line and gives it to a random human without a
 * balloon, then repositions, ages or hides the shown balloons. Balloons move between
 * listChatBallon (free) and listChatBallonActive (shown), and numChatBallonActive counts the shown
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using System.Text.RegularExpressions;

public class TG_ChatManager : MonoBehaviour {
    public enum EmoticonType { Curious, Panic }


    public GameObject chatBallonPrefab;
    public Sprite curiousSprite;
    public Sprite panicSprite;

    /// <summary>
    /// Pool size: Init creates this many balloons, so no more than six can be shown at once.
    /// </summary>
    int numChatBallon = 6;
    int numChatBallonActive;

    [HideInInspector]
    public List<TG_ChatBallonController> listChatBallon;
    [HideInInspector]
    public List<TG_ChatBallonController> listChatBallonActive;

    /// <summary>
    /// Maps a category such as "humanChat/random" to its localized lines, or a lone "humanChat"
    /// term to its single line.
    /// </summary>
    Dictionary<string, List<string>> dialogs;
    /// <summary>
    /// Seconds until the next idle line; the first wait is 10 seconds and later waits are reset to
    /// 7 in UpdateDefault.
    /// </summary>
    float timerNextDialog = 10f;
    float timerToSearchHumanToChatWithEachOther;

    #region UPDATE FUNCTIONS

    /// <summary>
    /// Builds the balloon pool and the dialog table, reading terms in languageCode and then
    /// restoring the previous current language so the rest of the UI keeps its language.
    /// </summary>
    public void Init(string languageCode) {
        // create list of chatBallon
        listChatBallon = new List<TG_ChatBallonController>();
        listChatBallonActive = new List<TG_ChatBallonController>();
        TG_ChatBallonController chatBallon;
        for (int i = 0; i < numChatBallon; i++) {
            chatBallon = Instantiate(chatBallonPrefab, transform).GetComponent<TG_ChatBallonController>();
            chatBallon.gameObject.SetActive(false);
            listChatBallon.Add(chatBallon);
        }
        numChatBallonActive = 0;

        // backup language
        string languageCodeBackup = LocalizationManager.CurrentLanguageCode;
        LocalizationManager.CurrentLanguageCode = languageCode;

        // init dialogs
        dialogs = new Dictionary<string, List<string>>();
        List<string> categories = LocalizationManager.GetCategories();
        string tagPrefix = "humanChat/";
        // Walks backwards so RemoveAt does not shift entries still to be visited; afterwards
        // categories holds only the "humanChat/" ones, each with an empty list in dialogs.
        for (int i = categories.Count - 1; i >= 0; i--) {
            string category = categories[i];
            if (category.StartsWith(tagPrefix)) {
                dialogs.Add(category, new List<string>());
            } else {
                categories.RemoveAt(i);
            }
        }

        List<string> termList = LocalizationManager.GetTermsList();
        for (int a = termList.Count - 1; a >= 0; a--) {
            string termKey = termList[a];
            int b;
            // The term goes to the first matching category found from the end; break leaves b at
            // zero or above, which marks the term as placed.
            for (b = categories.Count - 1; b >= 0; b--) {
                string category = categories[b];
                if (termKey.StartsWith(category)) {
                    // 'parse' to arabic (add rtl chars)
                    string value = ScriptLocalization.Get(termKey); ;
                    // Lines with characters in the Arabic block U+0600 to U+06FF are passed
                    // through the right-to-left fix before storing.
                    Regex regex = new Regex(@"[\u0600-\u06FF]");
                    if (regex.IsMatch(value))
                    {
                        value = LocalizationManager.ApplyRTLfix(value);
                    }
                    dialogs[category].Add(value);
                    break;
                } 
            }

            // A "humanChat" term that matched no category becomes its own key holding one line;
            // this path does not apply the right-to-left fix.
            if (b < 0 && termKey.StartsWith("humanChat")) {
                dialogs.Add(termKey, new List<string>());
                dialogs[termKey].Add(ScriptLocalization.Get(termKey));
            }
        }

        // restore language
        LocalizationManager.CurrentLanguageCode = languageCodeBackup;
    }

    /// <summary>
    /// Moves the last free balloon into the active list and returns it, or returns null when all
    /// are in use. It does not show the balloon or attach a character; the caller must do that.
    /// </summary>
    public TG_ChatBallonController GetChatBallon()
    {
        // get chatballon
        int index = listChatBallon.Count - 1;
        if (index < 0) return null;

        TG_ChatBallonController chatBallon = listChatBallon[index];
        listChatBallon.RemoveAt(index);
        numChatBallonActive++;
        listChatBallonActive.Add(chatBallon);

        return chatBallon;
    }

    public void UpdateDefault(float elapsedTime) {
        // timer for next dialog
        timerNextDialog -= elapsedTime;
        if (timerNextDialog <= 0f) {

            // get a human
            int humanCount = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList.Count;
            if (humanCount > 0) {
                TG_CharacterBase humanCharacter = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList[Random.Range(0, humanCount)];
                // Only humans without a balloon are picked, so an idle line never replaces one
                // that is already shown.
                if (humanCharacter.chatBallon == null) {

                    if (!humanCharacter.IsPanic) {
                        ShowDialogByTerm(humanCharacter, "humanChat/random");
                    } else if (humanCharacter.IsPanic) {
                        ShowDialogByTerm(humanCharacter, "humanChat/panic");
                    }
                }
            }

            timerNextDialog = 7f;
        }
        

        // update all chatBallon
        for (int i = listChatBallonActive.Count - 1; i >= 0; i--) {
            TG_ChatBallonController chatBallon = listChatBallonActive[i];

            // remove the ballon if its character is dead
            if (chatBallon.character.IsDead) {
                HideChatBallon(chatBallon);
                continue;
            }

            // update pos
            chatBallon.UpdatePos();

            // timer for member
            if (chatBallon.timer > 0f) {
                chatBallon.timer -= elapsedTime;
                if (chatBallon.timer <= 0f) {
                    HideChatBallon(chatBallon);
                }
            }
        }
    }

    /// <summary>
    /// Shows a random line from the dialogTag list; Random.Range with int arguments excludes the
    /// upper bound, so for a list of 3 the index is 0, 1 or 2.
    /// </summary>
    public void ShowDialogByTerm(TG_CharacterBase character, string dialogTag, float timerDialog = 5f) {
        // get the term
        if (!dialogs.ContainsKey(dialogTag)) {
            Debug.LogError("Tag " + dialogTag + " is missing");
        }

        List<string> possibleDialogs = dialogs[dialogTag];
        int randomIndex = Random.Range(0, possibleDialogs.Count);
        string dialog = possibleDialogs[randomIndex];
        if (dialog == "#ERROR" || dialog == null) {
            Debug.LogError("Tag " + dialogTag + " has errors");
            Debug.Log("Tag " + dialogTag + " has errors");
        }

        ShowDialog(character, dialog, timerDialog);
    }

    /// <summary>
    /// Does nothing for a dead character, and drops the line when no free balloon is left. The new
    /// balloon is taken before the character's old one is hidden, so the old one goes back to the
    /// pool and the character ends up with only the new one.
    /// </summary>
    public void ShowDialog(TG_CharacterBase character, string dialog, float timerDialog = 5f) {
        if (character.IsDead) return;

        // get chatballon
        int index = listChatBallon.Count - 1;
        if (index >= 0) {
            TG_ChatBallonController chatBallon = listChatBallon[index];
            listChatBallon.RemoveAt(index);
            numChatBallonActive++;
            listChatBallonActive.Add(chatBallon);

            // remove the old one
            if (character.chatBallon != null) {
                HideChatBallon(character.chatBallon);
            }

            // show it
            chatBallon.Show(character, dialog, timerDialog);
        }
    }

    /// <summary>
    /// Null is ignored. Otherwise the balloon is hidden and moved from the active list back to the
    /// free list.
    /// </summary>
    public void HideChatBallon(TG_ChatBallonController chatBallon) {
        if (chatBallon == null) return;

        // reset chatballon
        chatBallon.Hide();

        // put chatballon to available
        listChatBallonActive.Remove(chatBallon);
        listChatBallon.Add(chatBallon);
        numChatBallonActive--;
    }

    /// <summary>
    /// Sets the sprite for the emoticon type, then restarts the pop-up: the position is reset to
    /// emoticonInitPos first, so repeated calls do not add up offsets, and then it tweens 0.1 units
    /// up over 0.3 seconds with an overshooting OutBack ease.
    /// </summary>
    public void ShowEmoticon(TG_CharacterBase character, EmoticonType emoticon) {
        switch (emoticon) {
            case EmoticonType.Curious:
                character.emoticon.sprite = curiousSprite;
                break;
            case EmoticonType.Panic:
                character.emoticon.sprite = panicSprite;
                break;
        }

        character.emoticon.gameObject.SetActive(true);
        character.emoticon.transform.localPosition = character.emoticonInitPos;
        character.emoticon.transform.DOLocalMoveY(character.emoticonInitPos.y + 0.1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void SearchHumanToChatWithEachOther() {
        // find human
        for (int i = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList.Count - 1; i >= 0; i--) {
            TG_CharacterBase human = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList[i];
            if (!human.IsPanic && !human.hasNotSeenViolence && !human.IsDead) {
            }
        }
    }

    #endregion
}
