/*
 * Builds a static table of display names for KeyCode values, filled at most once. Every KeyCode
 * first gets its enum name, then the digit keys get plain digits and Escape and Mouse1 get short
 * labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class TG_HotkeyNameLibrary : MonoBehaviour {
	#region STATIC DATA
	public static Dictionary<KeyCode, string> keyNames = new Dictionary<KeyCode, string>();
	#endregion STATIC DATA

	#region INIT DATA
	public static void Init() {
		// avoid multiple initiations
		if(keyNames.Count > 0)
			return;

		// init dictionary with all known key codes
		foreach(KeyCode key in System.Enum.GetValues(typeof( KeyCode ))) {
			keyNames[key] = key.ToString();
		}

		// Alpha0–Alpha9 and Keypad0–Keypad9 are consecutive enum values, so i = 3 reaches Alpha3
		// and Keypad3, and both show "3".
		for(int i = 0; i < 10; i++) {
			keyNames[(KeyCode)((int)KeyCode.Alpha0 + i)] = i.ToString();
			keyNames[(KeyCode)((int)KeyCode.Keypad0 + i)] = i.ToString();
		}
		keyNames[KeyCode.Escape] = "ESC";
		keyNames[KeyCode.Mouse1] = "RMB";
	}
	#endregion INIT DATA
}
