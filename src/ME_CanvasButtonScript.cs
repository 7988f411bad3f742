/*
 * Marks a canvas button with a Type: ground, wall, levelObject or spawn.
 */
using UnityEngine;
using DG.Tweening;

public class ME_CanvasButtonScript : MonoBehaviour {
	public enum Type{
		ground, wall, levelObject, spawn
	}

	public Type type;
}
