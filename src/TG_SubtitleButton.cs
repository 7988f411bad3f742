/*
 * Holds an on/off flag for a subtitle button, starting off in Awake. toggleButton flips the flag
 * and checkToggle returns it.
 */
using UnityEngine;

public class TG_SubtitleButton : MonoBehaviour
{
	// ===================================== PRIVATE MEMBERS
	private bool isOn;

	public int OFF_POSITION_X = 1;
	public int ON_POSITION_X = 29;

	// ===========================================================
	// ENGINE METHODS
	// ===========================================================
	void Awake()
	{
		isOn = false;
	}

	// ===========================================================
	// FUNCTIONS
	// ===========================================================
	public bool checkToggle()
    {
		return isOn;
    }

	public void toggleButton()
	{
		// No visuals change here; callers read the new state through checkToggle.
		isOn = !isOn;
	}
}
