/*
 * Adds MoveSpeed times speedMultiplier at start and removes that stored amount in EndBuff. With
 * the default of 1, a speed of 2 becomes 4.
 */
using UnityEngine;

public class TG_BuffControllerSpeedUp : TG_BuffController
{
    public float buffValue;
    public float speedMultiplier = 1f;

    protected override void StartBuff()
    {
        buffValue = character.MoveSpeed * speedMultiplier;
        character.AddMoveSpeed(buffValue);
    }

    public override void EndBuff()
    {
        //kembalikan value speednya ke nilai semula (hilangkan buffnya)
        character.AddMoveSpeed(-buffValue);
    }
}
