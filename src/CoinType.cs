/// <summary>
/// Enumerates four coin sizes, from Small (0) through ExtraLarge (3).
/// </summary>
public enum CoinType
{
    Small,
    Medium,
    Large,
    ExtraLarge
}
