/*
 * On each bounce, drops one blood decal at the bounce point, but only when blood effects are on
 * and the chosen colour is the human blood colour. It uses human sprites when the first enemy tag
 * is "human" and zombie sprites otherwise.
 */
using UnityEngine;

public class TG_BulletControllerDebrisBlood : TG_BulletControllerDebris
{
    protected override void OnBounce()
    {
        base.OnBounce();

        if (TG_Static.bloodEffect && TG_SettingMenu.avaiableBloodColorList[TG_Static.bloodColorIndex] == TG_Static.humanBloodColor)
        {
            Sprite[] bloodSprite = enemyTag[0] == "human" ? TG_Static.defaultHumanBloodSprites : TG_Static.defaultZombieBloodSprites;
            TG_GenericSingleton<TG_GameManager>.Instance.mapManager.SpawnGroundDebris(transform.position, 1, 1, bloodSprite);
        }
    }
}
