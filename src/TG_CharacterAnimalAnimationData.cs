/*
 * Serializable pairing of an animal animation enum with its sprite frames.
 */
using UnityEngine;

[System.Serializable]
public class TG_CharacterAnimalAnimationData
{
	[SerializeField] public TG_CharacterAnimalAnimationEnum animationEnum;
	[SerializeField] public Sprite[] sprites;
}
