using UnityEngine;

public class TG_BuffControllerAttackUp : TG_BuffController {

    private int buffValue;
    public float attackMultiplier = 0.3f; //bonus attack dalah 30%

    protected override void StartBuff()
    {
        buffValue = (int)(character.AttackDamage * attackMultiplier);
        character.AddAttackDamage(buffValue);
    }

    public override void EndBuff()
    {
        //kembalikan value attacknya ke nilai semula (hilangkan buffnya)
        character.AddAttackDamage(-buffValue);
    }
}
