 

/// <summary>
/// Lists three resource kinds: Money (0), DNA (1) and Zombie (2).
/// </summary>
public enum TG_ResourceType
{
    Money,
    DNA,
    Zombie
}
