/// <summary>
/// Localization key paths for tutorial text, each category built on the shared "tutorial" root,
/// such as "tutorial/game".
/// </summary>
public static class TG_TextTag
{
    public static class Tutorial
    {
        public const string MAIN_CATEGORY = "tutorial";
        public const string CATEGORY_GAME = MAIN_CATEGORY + "/game";
        public const string CATEGORY_STAT = MAIN_CATEGORY + "/stat";
        public const string CATEGORY_ZOMBIE = MAIN_CATEGORY + "/zombie";
        public const string CATEGORY_ITEM = MAIN_CATEGORY + "/item";
        public const string CATEGORY_DNA = MAIN_CATEGORY + "/dna";
    }
}
