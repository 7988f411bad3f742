/*
 * Runs a boss dialogue popup. Init sets the boss name and portrait and clears the text.
 * AnimateContainer tweens the portrait and dialogue box with DOTween. ShowDialogue types out the
 * stored line one character at a time. HideDialogue snaps both containers back to the positions
 * recorded in Start. Init must run before ShowDialogue, because the typing coroutine reads the
 * string that Init stored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_BossDialogueUI : MonoBehaviour
{
	// ===================================== PUBLIC FIELD
	public GameObject bossImageContainer, dialogueContainer;
	public Image bossImage;
	public Text bossNameText;
	public Text dialogueText;
	public GameObject clickToContinueText;

	public float charDelay = 0.04f;
	private string dialogueString;
	public bool canSkip, showClickToContinue;

	public Vector3 originalBossImagePosition, originalDialogueBoxPosition;

	// ===========================================================
	// ENGINE METHODS
	// ===========================================================
	public void Start()
	{
		// These positions are cached here so that HideDialogue can put the containers back after
		// the tweens have moved them.
		originalBossImagePosition = bossImageContainer.transform.position;
		originalDialogueBoxPosition = dialogueContainer.transform.position;
	}

	public void Init(Sprite bossImageSprite, bool clickToContinue, string bossName = "BOSS", string bossDialogue = "")
	{
		dialogueString = bossDialogue;

		// Separate boss name if it's Camelcase by adding space. e.g. TomLinson -> Tom Linson
		string bossNameCamelcasSeparated = Regex.Replace(bossName, "([a-z])([A-Z])", "$1 $2");
		// Upper-casing comes after the split on purpose: "TomLinson" becomes "Tom Linson" and then
		// "TOM LINSON". Upper-casing first would leave no lowercase-uppercase pair for the regex
		// to find.
		bossNameText.text = bossNameCamelcasSeparated.ToUpper();

		dialogueText.text = "";
		bossImage.sprite = bossImageSprite;
		// This resizes the Image to the new sprite's pixel size, so portraits of different sizes
		// keep their proportions.
		bossImage.SetNativeSize();
		showClickToContinue = clickToContinue;
		// The prompt stays hidden while typing; DoAnimateDialogue turns it on at the end only when
		// showClickToContinue is set.
		clickToContinueText.SetActive(false);
	}

	public void AnimateContainer() =>
		StartCoroutine(DoAnimateContainers());

	public void ShowDialogue() =>
		StartCoroutine(DoAnimateDialogue());

	public IEnumerator DoAnimateContainers()
	{
		bossImageContainer.transform.DOMoveX(Screen.width, 0.4f);
		// Negating the current y mirrors the box across world y zero, e.g. y = -200 tweens to 200.
		// The tweens run on their own, and this coroutine ends after one frame without waiting for
		// them.
		dialogueContainer.transform.DOMoveY(-dialogueContainer.transform.position.y, 0.4f);
		yield return null;
	}

	public IEnumerator DoAnimateDialogue()
	{
		canSkip = true;
		foreach (char c in dialogueString)
		{
			dialogueText.text += c;
			// A realtime wait keeps typing while Time.timeScale is 0. At 0.04 s per character, a
			// 50-character line takes about 2 s.
			yield return new WaitForSecondsRealtime(charDelay);
		}
		if(showClickToContinue)
			clickToContinueText.SetActive(true);

		yield return null;
	}

	public void HideDialogue()
	{
		bossImageContainer.transform.position = originalBossImagePosition;
		dialogueContainer.transform.position = originalDialogueBoxPosition;
	}
}
