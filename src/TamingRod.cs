using GameEvents;
using GameItems;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using UnityEngine;

/// <summary>
/// The taming rod (item RupertCoconut). Its durability lives here rather than in item data: each
/// taming blow wears it, and when it is used up EquipSystem locks it for the recovery time; once
/// recovered and held again it comes back at full durability. The current durability is stored in
/// the rod's inventory record, so it survives a save.
/// </summary>
public class TamingRod : Singleton<TamingRod>
{
    public const int DEFAULT_MAX_DURABILITY = 100;

    [SerializeField]
    private RangedFloatValue _durability = new RangedFloatValue(0, DEFAULT_MAX_DURABILITY, DEFAULT_MAX_DURABILITY);

    public RangedFloatValue Durability
    {
        get { return _durability; }
    }

    public static int RodID
    {
        get { return (int)AllItems.RupertCoconut; }
    }

    /// <summary>
    /// Full durability, written to the rod's record.
    /// </summary>
    public void SetTameRodDefaultState()
    {
        SetTameRodDurability(Durability.MaxValue);
    }

    public void SetTameRodDurability(float durability)
    {
        Durability.CurrentValue = durability;
        var record = InventoryDB.inventoryDB.GetRecord(RodID);
        if (record != null)
            InventoryDB.inventoryDB.SetDurability(RodID, (int)Durability.CurrentValue);
    }

    /// <summary>
    /// Takes the durability from the rod's record in the loaded save; a rod that has no record
    /// yet or was never worn (0, as a fresh item) starts at full durability.
    /// </summary>
    public void SetTameRodLoadState()
    {
        var record = InventoryDB.inventoryDB.GetRecord(RodID);
        if (record == null || record.durability <= 0)
            Durability.CurrentValue = Durability.MaxValue;
        else
            Durability.CurrentValue = record.durability;
    }

    /// <summary>
    /// True when the item is the rod and it is still locked for recovery; then the player is told
    /// that the rod is broken (EventManager.SelectBrokenTameRod) and the caller should stop.
    /// </summary>
    public bool CheckTameRodInLockedItems(int id)
    {
        if (id != RodID || !InventoryDB.Instance.CheckInLockedItems(id))
            return false;

        EventManager.Instance.SelectBrokenTameRod();
        return true;
    }
}
