/*
 * Keeps the big boss human behaviour unchanged, adding no members of its own.
 */
using DG.Tweening;
using UnityEngine;

public class TG_CharacterHumanHarambe : TG_CharacterHumanBigBoss
{
}
