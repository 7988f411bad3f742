/*
 * Weapon kinds, with None as the zero value followed by the regular and boss weapons.
 */
using UnityEngine;

public enum TG_WeaponType{

  None,
  AssaultRifle,
  Grenade,
  Pistol,
  Shotgun,
  Wrench,
  Dildo,
  FryingPan,
  Machete,
  PantyGrenade,
  SquirtGun,
  SubmachineGun,
  Suitcase,
  TonfaBaton,
  PlasmaRifle,
  BossHandgun,
  BossRifle,
  BossShotgun
}
