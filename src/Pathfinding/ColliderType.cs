/*
 * Lists three collider shapes: Sphere, Capsule and Ray, numbered from zero.
 */
using UnityEngine;


namespace Pathfinding
{
	public enum ColliderType {
		Sphere,
		Capsule,
		Ray
	}
}
