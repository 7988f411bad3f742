/*
 * Death variant that also slides the character by the given x and y offset over half of dieTime,
 * easing out. Init sets the offset and the asset's name.
 */
using DG.Tweening;
using UnityEngine;

public class TG_CharStateDie_HumanThrown : TG_CharStateDie
{
    [SerializeField] private Vector3 distance;

    public void Init(Vector3 distance)
    {
        this.distance = distance;
        name = "TG_CharStateDie_HumanThrown";
    }

    public override void StartState(TG_CharacterBase character)
    {
        base.StartState(character);
        Vector3 target = character.transform.position + new Vector3(distance.x, distance.y, 0f);
        character.transform.DOMove(target, dieTime * 0.5f).SetEase(Ease.OutQuad);
    }
}
