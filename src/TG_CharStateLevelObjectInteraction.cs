/*
 * Abstract base for states where a character uses its nearest level object, which must be set
 * before StartState. InitStateInteraction registers a timer under the object's name and turns the
 * character toward the object. The sealed EndState stops the interaction, runs the subclass hook,
 * then clears the target, so the hook can still read it.
 */
using UnityEngine;

public abstract class TG_CharStateLevelObjectInteraction : TG_CharStateBaseScriptableObject
{
    public TG_LevelObjectInteraction levelObjectInteraction;

    protected void InitStateInteraction(TG_CharacterBase chara, string levelObjectName, float timer = 50)
    {
        base.StartState(chara);
        character.AddLevelObjectInteractionTimer(character.NearestTargetLevelObject.gameObject.name, timer);
        
        // This is an unnormalised offset, used as both the move and the aim direction.
        var direction = character.NearestTargetLevelObject.transform.position - character.transform.position;
        character.moveDirection = direction;
        character.aimDirection = direction;
    }

    public sealed override void EndState()
    {
        levelObjectInteraction.CharacterStopInteraction();
        EndStateInteraction();
        character.ResetNearestTargetLevelObject();
    }
    protected virtual void EndStateInteraction() { }
}
