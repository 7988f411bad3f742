/*
 * Creatable asset holding an animator controller and a list of animation clips.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "BaseAnimationData", menuName = "BaseAnimationData")]
public class TG_Dev_BaseAnimationData : ScriptableObject 
{
	public RuntimeAnimatorController characterAnimatorController;
	public List<AnimationClip> characterClips;
}
