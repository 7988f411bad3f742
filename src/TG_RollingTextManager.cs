/*
 * Scrolls a row of text elements leftward across a bar as a news ticker. Start and OnEnable fill
 * every element with random text, then lay the first three end to end. Each frame all elements
 * move left. Once one passes the bar's left edge, the first element gets new text and is moved to
 * the back of the list, after the last one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TG_RollingTextManager : MonoBehaviour {
	public RectTransform rollingBarTransform;
	public List<RectTransform> rollingTextTransformList;
	
	/// <summary>
	/// Index of the last item picked from TG_Static.randomNewsList; -1 means none has been picked
	/// yet.
	/// </summary>
	int lastNewsRandomIndex = -1;

	string[] textList = { "The development of the game is currently in full of excitement", "Infectonator 3 is currently being developed until it is finished!", "It is developed by bunch of cool guys!", "Don't forget to check this game out when released" };
	// Use this for initialization
	void Start () {
		ChangeAllRandomNewsText();
		StartCoroutine(ResetRollingTextPositions());
	}

	void OnEnable()
	{
		ChangeAllRandomNewsText();
		StartCoroutine(ResetRollingTextPositions());
	}

	IEnumerator ResetRollingTextPositions()
	{
		// Widths are read only after the frame ends, following the text set just before this
		// coroutine starts.
		yield return new WaitForEndOfFrame();
		rollingTextTransformList [0].localPosition = new Vector3 (rollingBarTransform.rect.width / 2, rollingTextTransformList [0].localPosition.y);
		rollingTextTransformList [1].localPosition = new Vector3 (rollingTextTransformList [0].localPosition.x + rollingTextTransformList [0].rect.width, rollingTextTransformList [1].localPosition.y);
		rollingTextTransformList [2].localPosition = new Vector3 (rollingTextTransformList [1].localPosition.x + rollingTextTransformList [1].rect.width, rollingTextTransformList [2].localPosition.y);
	}

	void ShiftListOrderLeft()
	{
		RectTransform tempRect = rollingTextTransformList [0];
		rollingTextTransformList.RemoveAt (0);
		rollingTextTransformList.Add (tempRect);
		// Chains the moved element right after the new second-to-last one; e.g. one at x 300 with
		// width 200 puts it at 500.
		rollingTextTransformList [rollingTextTransformList.Count - 1].localPosition = new Vector3 (rollingTextTransformList [rollingTextTransformList.Count - 2].localPosition.x + rollingTextTransformList [rollingTextTransformList.Count - 2].rect.width, rollingTextTransformList [rollingTextTransformList.Count - 1].localPosition.y);
	}

	void Update () {
		for (int i = 0; i < rollingTextTransformList.Count; i ++) {
			// Moves one unit per frame, so scroll speed follows the frame rate.
			rollingTextTransformList [i].localPosition = new Vector3 (rollingTextTransformList [i].localPosition.x - 1, rollingTextTransformList [i].localPosition.y);
			if(rollingTextTransformList[i].localPosition.x+rollingTextTransformList[i].rect.width<-rollingBarTransform.rect.width/2)
			{
				ChangeRandomNewsText(0);
				ShiftListOrderLeft();
			}
		}
	}

	void ChangeAllRandomNewsText()
	{
		for (int i = 0; i < rollingTextTransformList.Count; i++)
			ChangeRandomNewsText (i);
	}

	void ChangeRandomNewsText(int index)
	{
		if (TG_Static.randomNewsList != null && TG_Static.randomNewsList.Count > 0) {
			int randomNumb = Random.Range (0, TG_Static.randomNewsList.Count);
			// Avoids repeating the last pick: with 3 items and last pick 2, a roll of 2 becomes 3
			// and wraps to 0.
			if (randomNumb == lastNewsRandomIndex) {
				randomNumb ++;
				if(randomNumb>TG_Static.randomNewsList.Count-1)
					randomNumb=0;
			}
			lastNewsRandomIndex=randomNumb;
			string newString = TG_Static.randomNewsList [randomNumb] + "      |       ";
			rollingTextTransformList [index].gameObject.GetComponent<Text> ().text = newString;
		} else
		{
			// Used when there is no shared news; built-in lines get no separator and no repeat
			// check.
			int randomNumb = Random.Range (0, textList.Length);
			rollingTextTransformList [index].gameObject.GetComponent<Text> ().text = textList [randomNumb];
		}
	}
}
