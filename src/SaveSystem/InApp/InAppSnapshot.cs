using System;

namespace SaveSystem.InApp
{
    /// <summary>
    /// Whether one single-purchase shop entry is owned. A struct, so looking up an entry that is
    /// not there reads as not purchased.
    /// </summary>
    [Serializable]
    public struct InAppSnapshot
    {
        public int InAppItemID;
        public bool IsPurchased;
    }
}
