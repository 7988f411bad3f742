using UnityEngine;

/// <summary>
/// This class is user to set current state of autopause. Works as flipflop.
/// </summary>
public class TG_AutopauseButton : MonoBehaviour
{
    private bool isOn;
    public int OFF_POSITION_X = 1;
    public int ON_POSITION_X = 29;
    void Awake()
    {
        isOn = true;
    }

    public bool checkToggle()
    {
        return isOn;
    }

    public void toggleButton()
    {
        isOn = !isOn;
    }
}
