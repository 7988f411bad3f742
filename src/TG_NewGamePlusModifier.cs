/// <summary>
/// Fixed New Game Plus tuning constants, grouped by name into zombie, human, starting money, cure
/// progress and random event values. Ten are fractions such as 0.25 or -0.25 and three are whole
/// numbers; the class holds no state.
/// </summary>
public class TG_NewGamePlusModifier
{
    public const float ZOMBIE_HEALTH_MODIFIER = 0.25f;
    public const float ZOMBIE_ATTACK_MODIFIER = 0.25f;
    public const float ZOMBIE_LIFESPAN_MODIFIER = 0.25f;
    public const float ZOMBIE_SPEED_MODIFIER = 0.5f;
    public const float ZOMBIE_INFECTION_MODIFIER = 0.1f;
    public const float ZOMBIE_VIEWDISTANCE_MODIFIER = 0.5f;
    public const int ZOMBIE_MUTATION_MODIFER = 10;

    public const float HUMAN_HEALTH_MODIFIER = 0.5f;
    public const float HUMAN_WEAPON_MODIFIER = 0.5f;
    public const float HUMAN_SPEED_MODIFIER = -0.25f;

    public const int MONEY_STARTER_MODIFIER = 10000;
    
    public const float CURE_PROGRESS_MODIFIER = 0.5f;

    public const int RANDOMEVENT_FREQ_MODIFIER = 14;
}
