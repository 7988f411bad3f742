/*
 * Exposes an empty _GoToMainMenu handler, so calling it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_EndExpoUI : MonoBehaviour {
    public void _GoToMainMenu()
    {
    }
}
