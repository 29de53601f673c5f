/*
 * An SQLite row for one item kind in the player's inventory, keyed by item id. It holds count,
 * durability, recovery time, stack info and a locked count. Records with the same id merge with +,
 * and any record converts explicitly to an ItemPerson.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

namespace GameItems
{
    [Serializable]
    public class InventoryDB_Record
    {
        [PrimaryKey]
        public int id { get; set; }

        public string name { get; set; }

        public int count { get; set; }

        public int durability { get; set; }

        public bool pickuped { get; set; }

        public System.DateTime RecoveryTime { get; set; }

        public string StackInfo { get; set; }
        public int LockCount { get; set; }

        public string GetName() { return name.Replace(" ", ""); }

        public override string ToString()
        {
            return string.Format("[InventoryDB_Record: ItemID={0}, name={1},  count={2}, durability={3}",
            id, name, count, durability);
        }

        public static explicit operator ItemPerson(InventoryDB_Record rec)
        {
            var item = new ItemPerson();

            item.itemID = rec.id;
            item.slotID = (int)BalanceManager.GetItemData(rec.id).equip;
            
            return item;
        }

        /// <summary>
        /// Changes rec1 in place and returns it: count and durability add, pickuped is OR-ed, and
        /// an empty name is taken from rec2. For example, counts 3 and 4 give 7. Different ids
        /// throw. RecoveryTime, StackInfo and LockCount keep rec1's values.
        /// </summary>
        public static InventoryDB_Record operator +(InventoryDB_Record rec1, InventoryDB_Record rec2)
        {
            if (rec1.id != rec2.id)
                throw new Exception("Cant add Records with defferent id");

            rec1.count += rec2.count;

            rec1.durability += rec2.durability;

            rec1.pickuped |= rec2.pickuped;

            if (string.IsNullOrEmpty(rec1.name))
                rec1.name = rec2.name;

            return rec1;
        }
    }
}
