/*
 * Adds a lock icon and a notification icon to a lab navigation button.
 */
using UnityEngine;
using UnityEngine.UI;

//Lab UI
public class TG_LabNavigationButton : TG_Button
{
    public Image lockIcon;
	public Image notifIcon;
}
