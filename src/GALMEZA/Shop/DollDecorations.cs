namespace GALMEZA.Shop
{
    /// <summary>
    /// Decorations the paper doll shows in its ring and amulet places.
    /// </summary>
    public enum DollDecorations
    {
        None = 0,
        Ring = 1,
        Amulet = 2
    }
}
