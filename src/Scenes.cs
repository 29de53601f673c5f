/// <summary>
/// Scene name strings, plus SILENCE_LAYER 13, the same value as Layers.SILENCE_LAYER, so changing
/// only one leaves the two unequal.
/// </summary>
public static class Scenes
{

    public const string BANNER_SCENE = "Banner";

    public const string BUILD_MENU = "BuildMenu";

    public const string MAIN_MENU = "MainMenu";

    public const string LOADING_SCENE = "loadingScene";

    public const string GAME_SCENE = "GameScene";

    public const string ISLAND_SCENE = "island_1000";

    public const int SILENCE_LAYER = 13;
}
