/// <summary>
/// Lists the two animal animation states, idle (0) and walk (1).
/// </summary>
public enum TG_CharacterAnimalAnimationEnum
{
  idle,
  walk,
}
