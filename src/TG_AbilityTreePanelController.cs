/*
 * Wires each tab button to show its matching panel at full scale while every other panel is hidden
 * and shrunk to 0.8, and Awake opens panel 0 first. Buttons and panels pair by array index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_AbilityTreePanelController : MonoBehaviour {
    public Button[] buttonPanels;
    public GameObject[] panels;
    void Awake()
    {
        for (int i = buttonPanels.Length - 1; i >= 0; i--)
        {
            // Copying i gives each listener its own index, because a for loop shares one loop
            // variable across all lambdas.
            int index = i;
            buttonPanels[i].onClick.AddListener(() => ButtonPanelDown(index));
        }

        ButtonPanelDown(0);
    }

    void ButtonPanelDown(int index)
    {
        for (int i = panels.Length -1; i>=0; i--)
        {
            panels[i].SetActive(false);
            panels[i].transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }

        Debug.Log(index);
        panels[index].SetActive(true);
        panels[index].transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
