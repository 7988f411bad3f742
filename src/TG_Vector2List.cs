/*
 * A serializable class that wraps a list of Vector2, created empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TG_Vector2List
{
    public List<Vector2> list;
    public TG_Vector2List()
    {
        list = new List<Vector2>();
    }
}
