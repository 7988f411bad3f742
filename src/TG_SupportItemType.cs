/// <summary>
/// Numbers nine support item kinds from Grenade (0) to Airstrike (8).
/// </summary>
public enum TG_SupportItemType : int {
    Grenade,
    LandMine,
    Goo,
    Canister,
    Burger,
    Tokai,
    Flashbang,
    Steroid,
    Airstrike
}
