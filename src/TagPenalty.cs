/// <summary>
/// Two values in declaration order: Basic is 0 and Violence is 1.
/// </summary>
public enum TagPenalty
{
    Basic,
    Violence
}
