/// <summary>
/// Global tag strings, matching the values in GameItems.Tags.
/// </summary>
public static class Tags {
    public const string FIRE_PLACE = "FirePlace";

    public const string PLAYER = "Player";

    public const string TERRAIN = "Terrain";
}
