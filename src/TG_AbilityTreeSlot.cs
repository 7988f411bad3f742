/*
 * Links a slot to its ability nodes and to the next slot, and in the editor draws gizmo lines from
 * the slot to each node and to next when set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_AbilityTreeSlot : MonoBehaviour {
    public TG_AbilityTreeSlot next;
    public TG_AbilityTreeNode[] nodes;

    private void OnDrawGizmos() {
        for (int i = nodes.Length - 1; i >= 0; i--) {
            Gizmos.DrawLine(transform.position,nodes[i].transform.position);
        }

        if(next!=null) Gizmos.DrawLine(transform.position, next.transform.position);
    }
}
