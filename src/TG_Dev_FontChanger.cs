/*
 * Editor helper whose context-menu command appends every active scene Text to texts; running it
 * again appends duplicates.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TG_Dev_FontChanger : MonoBehaviour
{
    public List<Text> texts;
    public Font headerFont;
    public Font commonFont;

    [ContextMenu("GetAllText()")]
    public void GetAllText()
    {
        Text[] t = FindObjectsOfType<Text>();
        texts.AddRange(t);
    }
}
