/*
 * Spawn state that flashes the global light twice with a DOTween sequence, then immediately hands
 * the character to idle; the sequence keeps running after the state change.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateSpwan_Flash", order = 1)]
public class TG_CharStateSpawn_Flash : TG_CharStateBaseScriptableObject
{
    [SerializeField]
    private float fadeOutToMinIntensityTime = 0.1f;
    [SerializeField]
    private float fadeInToMaxIntensityTime = 0.2f;
    [SerializeField]
    private float fadeOutToDefaultIntensityTime = 0.2f;

    private float lightIntensity;
    private Light globalLight;
    public sealed override void StartState(TG_CharacterBase character)
    {
        base.StartState(character);

        globalLight = TG_GenericSingleton<TG_GameManager>.Instance.globalLight;
        // Finishes any earlier tween on the light first, so the intensity saved below is its
        // resting value rather than a mid-flash one. SetTarget lets the next flash find this
        // sequence the same way. With the default times the flash lasts 0.1 + 0.2 + 0.1 + 0.2 +
        // 0.2 = 0.8 s.
        DOTween.Complete(globalLight);
        lightIntensity = globalLight.intensity;
        Sequence flashSequence = DOTween.Sequence();
        flashSequence
            .Append(globalLight.DOIntensity(0, fadeOutToMinIntensityTime))
                .Append(globalLight.DOIntensity(8, fadeInToMaxIntensityTime))
            .Append(globalLight.DOIntensity(0, fadeOutToMinIntensityTime))
                .Append(globalLight.DOIntensity(8, fadeInToMaxIntensityTime))
            .Append(globalLight.DOIntensity(lightIntensity, fadeOutToDefaultIntensityTime))
            .SetTarget(globalLight);

        character.ChangeState(character.characterData.GetIdleState, false, true);
    }    
}
