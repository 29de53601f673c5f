using System.Collections.Generic;
using System.Linq;

namespace GameItems
{
    /// <summary>
    /// The ingredient checks behind CraftItem and CookButton.
    /// </summary>
    public partial class CraftManager
    {
        /// <summary>
        /// Decides whether multiplier crafts of item id can start and, when they can, records in
        /// _craftTableInv and _crafTableChest how much of each ingredient SetCraft takes from the
        /// inventory and from the chests (the inventory first). Items locked in slots past the
        /// bag's capacity (LockCount) cannot be used.
        /// CanNotCraft: no recipe, a craft already running, the player's level more than one below
        /// the recipe's, or no enabled workbench of the recipe's type and level.
        /// BuyIngredients: inventory and chests together hold too few of an ingredient.
        /// UnlockInventorySlot: enough is held only when the locked items are counted.
        /// </summary>
        public CraftItemMessages CheckIngridients(int id, TableQuery<CraftRecord> table, int multiplier)
        {
            _craftTableInv.Clear();
            _crafTableChest.Clear();

            List<CraftRecord> records = table.Where(x => x.item_id == id).ToList();
            if (records.Count == 0 || crafting != null)
                return CraftItemMessages.CanNotCraft;
            if (records[0].player_level > PlayerStats.GetCurrentLevel() + 1 || !HasWorkbench(records[0].item_group, records[0].group_level))
                return CraftItemMessages.CanNotCraft;

            bool missing = false;
            bool locked = false;
            foreach (CraftRecord record in records)
            {
                int need = record.res_count * multiplier;
                InventoryDB_Record item = InventoryDB.inventoryDB.GetRecord(record.res_id);
                int held = item == null ? 0 : item.count;
                int usable = item == null ? 0 : System.Math.Max(0, item.count - item.LockCount);
                int inChests = InventoryDB.inventoryDB.GetItemInChests(record.res_id);

                if (held + inChests < need)
                {
                    missing = true;
                    continue;
                }
                if (usable + inChests < need)
                {
                    locked = true;
                    continue;
                }
                int fromInventory = System.Math.Min(need, usable);
                AddAmount(_craftTableInv, record.res_id, fromInventory);
                AddAmount(_crafTableChest, record.res_id, need - fromInventory);
            }

            if (missing)
                return CraftItemMessages.BuyIngredients;
            if (locked)
                return CraftItemMessages.UnlockInventorySlot;
            return CraftItemMessages.CanCraft;
        }

        /// <summary>
        /// Cooking check: item id has a recipe, the usable inventory (chests are not used) holds
        /// multiplier times every ingredient, and the nearest pot is warm enough for the item's
        /// craftTime, which CookButton then takes from its warmth.
        /// </summary>
        public bool CheckCraftIngridients(int id, TableQuery<CraftRecord> table, int multiplier)
        {
            List<CraftRecord> records = table.Where(x => x.item_id == id).ToList();
            if (records.Count == 0 || nearestPot == null)
                return false;

            ItemData itemData = BalanceManager.GetItemData(id);
            if (itemData == null || nearestPot.Warm.CurrentValue < itemData.craftTime)
                return false;

            foreach (CraftRecord record in records)
            {
                InventoryDB_Record item = InventoryDB.inventoryDB.GetRecord(record.res_id);
                if (item == null || item.count - item.LockCount < record.res_count * multiplier)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Type 0 needs no workbench; otherwise an enabled one of that type at the level or higher.
        /// </summary>
        private bool HasWorkbench(int type, int level)
        {
            return type == 0 || EnabledWorkbenches.Any(state => (int)state.Type == type && state.Level >= level);
        }

        private static void AddAmount(Dictionary<int, int> amounts, int itemID, int count)
        {
            if (count <= 0)
                return;
            int current;
            amounts.TryGetValue(itemID, out current);
            amounts[itemID] = current + count;
        }
    }
}
