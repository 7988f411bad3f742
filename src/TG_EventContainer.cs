/*
 * Asset created from the editor menu. It holds a news dialog, a result string, an image, a global
 * flag, a duration in days and an array of event assets.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "TG_EventContainer", menuName = "Event/TG_EventContainer", order = 1)]
public class TG_EventContainer : ScriptableObject
{
    [SerializeField, TextArea(3, 10)] public string newsDialog;
    [SerializeField] public string newsResult;
    [SerializeField] public Sprite image;
    public bool isGlobalEvent;
    public int eventDuration;
    public TG_SO_Event[] events;
}
