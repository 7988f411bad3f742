/*
 * Base for placeable map-editor objects. It holds the object kind, tile coordinates and drag
 * bookkeeping. Init sizes the BoxCollider2D to the renderer bounds, and SetColor tints the object
 * through the renderer's material.
 */
using System;
using UnityEngine;

public class ME_ObjectController : MonoBehaviour {
    public enum Type {
        Ground,
        Wall,
        Object,
        Spawn,
        Human
    }

    public Type type;

    public bool isUI;
    public bool isFromUI;
    public bool alreadyOnMap;

    public int tileY;
    public int tileX;
    public int distTileToMouseX;
    public int distTileToMouseY;
    public Vector3 distToMouse;
    public bool onSelectionDrag;

    public virtual void Init (bool isUI) {
        this.onSelectionDrag = false;
        this.isUI = isUI;
        this.GetComponent<BoxCollider2D> ().size = this.GetComponent<Renderer> ().bounds.size;
    }

    /// <summary>
    /// The row comes first: the arguments are (tileY, tileX).
    /// </summary>
    public void SetTilePos (int tileY, int tileX) {
        this.tileY = tileY;
        this.tileX = tileX;
    }

    public void SetColor (Color color) {
        this.GetComponent<Renderer> ().material.color = color;
    }
}
