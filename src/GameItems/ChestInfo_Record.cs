/*
 * An SQLite row describing a chest type, keyed by item id, with its name, capacity and durability.
 * It converts explicitly to an ItemPerson whose slot is the item's equip value from
 * BalanceManager.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

namespace GameItems
{
    [Serializable]
    public class ChestInfo_Record
    {
        [PrimaryKey]
        public int id { get; set; }
        public string name { get; set; }

        public int capacity { get; set; }

        public int durability { get; set; }

        /// <summary>
        /// Name with spaces removed; throws if name is null.
        /// </summary>
        public string GetName() { return name.Replace(" ", ""); }

        public override string ToString()
        {
            return string.Format("[InventoryDB_Record: ItemID={0}, name = {1}, capacity={2}, durability={3}",
            id, name, capacity, durability);
        }

        public static explicit operator ItemPerson(ChestInfo_Record rec)
        {
            var item = new ItemPerson();

            item.itemID = rec.id;
            item.slotID = (int)BalanceManager.GetItemData(rec.id).equip;

            return item;
        }
    }
}
