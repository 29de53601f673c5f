using System.Collections.Generic;

/// <summary>
/// List helpers. Kept in the global namespace so every script sees them without a using.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// True for a null list and for a list with no elements.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this List<T> list)
    {
        return list == null || list.Count == 0;
    }

    /// <summary>
    /// Returns a random element without removing it, or default(T) for a null or empty list.
    /// </summary>
    public static T PeekRandomItem<T>(this List<T> list)
    {
        if (list.IsNullOrEmpty())
            return default(T);

        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
