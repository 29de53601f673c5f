using GameEvents;
using GameItems;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The fast (quick-use) slots of the HUD. An item goes in through EventManager.AddFastSlot (the
/// "quick slot" buttons); each slot shows the item's unlocked count from the inventory, and a slot
/// whose item is used up is emptied on refresh. With every slot taken, the oldest item leaves.
/// </summary>
public class FSManager : Singleton<FSManager>
{
    [Tooltip("The fast slot views (tagged \"fastSlot\"), in order.")]
    [SerializeField] private InventorySlot[] _slots = new InventorySlot[0];

    private int[] _ids;

    private int[] Ids
    {
        get
        {
            if (_ids == null || _ids.Length != _slots.Length)
                _ids = new int[_slots.Length];
            return _ids;
        }
    }

    void OnEnable()
    {
        EventManager.Instance.addFastSlot += OnAddFastSlot;
    }

    void OnDisable()
    {
        EventManager.Instance.addFastSlot -= OnAddFastSlot;
    }

    public bool InFastSlots(int id)
    {
        return id != 0 && System.Array.IndexOf(Ids, id) >= 0;
    }

    private void OnAddFastSlot(ItemData item)
    {
        if (item == null || item.id == 0 || InFastSlots(item.id) || Ids.Length == 0)
            return;

        var free = System.Array.IndexOf(Ids, 0);
        if (free < 0)
        {
            // All taken: shift left, dropping the first (oldest) item.
            System.Array.Copy(Ids, 1, Ids, 0, Ids.Length - 1);
            free = Ids.Length - 1;
        }
        Ids[free] = item.id;
        RefreshFastSlots();
    }

    /// <summary>
    /// Redraws every slot from the inventory; an item with no unlocked count left is removed.
    /// </summary>
    public void RefreshFastSlots()
    {
        for (var i = 0; i < Ids.Length; i++)
        {
            var slot = _slots[i];
            var id = Ids[i];
            var record = id != 0 ? InventoryDB.inventoryDB.GetRecord(id) : null;
            var count = record != null ? record.count - record.LockCount : 0;

            if (count <= 0)
            {
                Ids[i] = 0;
                if (slot != null)
                    slot.SetEmpty(true);
                continue;
            }

            if (slot == null)
                continue;
            slot.InitializeSlot(id, count);

            var lockItem = InventoryDB.Instance.GetLockItemByID(id);
            if (lockItem != null)
                lockItem.CurrentFastSlot = slot;
        }
    }
}
