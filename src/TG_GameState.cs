/// <summary>
/// Gives the name READY to the GameState value GAMESTART.
/// </summary>
public static class TG_GameState
{
    public const GameState READY = GameState.GAMESTART;
}
