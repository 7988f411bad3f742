/// <summary>
/// Level object tags numbered from NONE = 0 through DESTRUCTABLE = 2.
/// </summary>
public enum TG_LevelObjectTagEnum{

    NONE = 0,
    vendingMachine,
    DESTRUCTABLE
}
