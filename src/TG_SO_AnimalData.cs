/*
 * Asset, made from the Character/Animal menu, holding an animal's array of animation data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "newAnimal", menuName = "Character/Animal", order = 1)]
public class TG_SO_AnimalData : ScriptableObject {
    
    [SerializeField] public TG_CharacterAnimalAnimationData[] animations;
}
