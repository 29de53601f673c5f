using System;

/// <summary>
/// An item entry in server craft messages (BreakCraftView) and in the items returned when a craft
/// is cancelled.
/// </summary>
[Serializable]
public class ItemDataInfo
{
    public int itemId;
}
