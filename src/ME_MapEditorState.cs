/*
 * Plain holder of the map editor's current mode, action, drawing tool and input flags. The
 * constructor starts it in Edit with the Brush tool.
 */
using System;
using UnityEngine;

public class ME_MapEditorState {
    public enum EditorMode {
        Tile,
        AI
    }

    public enum ActionState {
        Edit,
        Resize,
        Help,
    }

    public enum DrawingType {
        Pick,
        Brush,
        Fill,
        Erase,
        Rect
    }

    public EditorMode editorMode;
    public ActionState actionState;
    public DrawingType drawingType;

    public ME_ObjectController.Type currentObjectType;

    public bool canPutObject = false;
    public int tileEditorLayerIndex = 0;
    public int aiEditorLayerIndex = 0;

    public bool isPan = false;
    public bool isErase = false;
    public bool isSelectDrag = false;

    public bool readyToPaint = false;

    /// <summary>
    /// Both arrays are fixed at four slots; layerLastDrawingType entries start as Pick, the first
    /// enum value, until written.
    /// </summary>
    public bool[] lockUI = new bool[4];
    public DrawingType[] layerLastDrawingType = new DrawingType[4];

    public ME_MapEditorState () {
        this.actionState = ActionState.Edit;
        this.drawingType = DrawingType.Brush;
    }
}
