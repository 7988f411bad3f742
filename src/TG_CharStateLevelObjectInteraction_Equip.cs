/*
 * Lets a human character take a weapon from an equip object within a single update. It equips the
 * object's weapon if the character has none, removes the object from the map when configured to,
 * then switches to the move state.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateLevelObjectInteraction_Equip", order = 1)]
public class TG_CharStateLevelObjectInteraction_Equip : TG_CharStateLevelObjectInteraction
{
    public int stareTimer;
    public string dialog;
    public Sprite[] sprites;


    public override void StartState(TG_CharacterBase chara)
    {
        InitStateInteraction(chara, chara.NearestTargetLevelObject.gameObject.name, 50);
        levelObjectInteraction.CharacterStartInteraction();
    }

    public override void UpdateState(float elapsedTime)
    {
        if (levelObjectInteraction != null)
        {
            // Both casts throw unless the character is a TG_CharacterHumanCommon and the
            // interaction is a TG_LevelObjectInteractionEquip.
            var humanCharacter = (TG_CharacterHumanCommon)character;
            var equipObject = (TG_LevelObjectInteractionEquip)levelObjectInteraction;
            if (humanCharacter.weapon == null)
            {
                humanCharacter.EquipWeapon(equipObject.weapon);
            }

            if (equipObject.destroyObjectAfterEquip)
            {
                TG_GenericSingleton<TG_GameManager>.Instance.mapManager.RemoveLevelObject(character.NearestTargetLevelObject);
            }
        }
        character.ChangeState(character.characterData.GetMoveState, false, true);
    }
}
