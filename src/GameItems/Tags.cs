/*
 * Same tag strings as the global Tags class; inside GameItems, the name Tags resolves to this
 * class.
 */
namespace GameItems
{
    public static class Tags
    {
        public const string firePlaceTag = "FirePlace";

        public const string playerTag = "Player";

        public const string terrainTag = "Terrain";

    }
}
