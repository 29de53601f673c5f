/*
 * One inventory stack of an item, with its count and a flag for whether it can be locked.
 */
using UnityEngine;

namespace GameItems
{
    [System.Serializable]
    public class InventoryStack
    {
        public bool IsBlockable = true; 
        public int ItemID { get; set; }

        public int StackCount { get; set; }

        /// <summary>
        /// Stacks at index InventoryCapacity or above are locked when blockable, e.g. capacity 20
        /// locks stack 20 but not 19. RupertCoconut and items whose name contains Chest are never
        /// locked. Reads the given stack's ItemID but this instance's IsBlockable.
        /// </summary>
        public bool IsLocked(InventoryStack stack, int stackID)
        {
            if ((BalanceManager.IdToName(stack.ItemID) != "RupertCoconut") && !BalanceManager.IdToName(stack.ItemID).Contains("Chest"))
            {
                return (stackID >= InventoryDB.InventoryCapacity) && IsBlockable;
            }
            return false;
        }

        public bool isShouldBeLocked()
        {
            return !IsBlockable; 
        }
    }
}
