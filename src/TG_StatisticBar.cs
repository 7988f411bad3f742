/*
 * Shows one statistic as a name and a value; SetText overwrites both labels on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_StatisticBar : MonoBehaviour 
{
	// ===========================================================
	// INSPECTOR FIELD
	// ===========================================================
	public Text nameText;
	public Text valueText;

	// ===========================================================
	// FUNCTIONS
	// ===========================================================
	public void SetText(string nameText, string valueText)
	{
		// this. is required because the parameters shadow the fields of the same names.
		this.nameText.text = nameText;
		this.valueText.text = valueText;
	}
}
