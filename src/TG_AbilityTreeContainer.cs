/*
 * Holds scene references to an ability tree's starting node and starting slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_AbilityTreeContainer : MonoBehaviour {
    public TG_AbilityTreeNode firstNode;
    public TG_AbilityTreeSlot firstSlot;
}
