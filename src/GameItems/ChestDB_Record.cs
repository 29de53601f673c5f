/*
 * An SQLite row for one item held in a chest. The key is a string, so the same item id can appear
 * in several rows. It converts explicitly to an ItemPerson whose slot is the item's equip value
 * from BalanceManager.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

namespace GameItems
{
    [Serializable]
    public class ChestDB_Record
    {
        [PrimaryKey]
        public string keyString { get; set; }

        public int id { get; set; }
        public string name { get; set; }

        public int count { get; set; }

        public int durability { get; set; }

        public bool pickuped { get; set; }

        public int handlerId { get; set; }

        /// <summary>
        /// Name with spaces removed; throws if name is null.
        /// </summary>
        public string GetName() { return name.Replace(" ", ""); }

        public override string ToString()
        {
            return string.Format("[InventoryDB_Record: ItemID={0}, name={1},  count={2}, durability={3}, handlerId = {4}",
            id, name, count, durability, handlerId);
        }

        public static explicit operator ItemPerson(ChestDB_Record rec)
        {
            var item = new ItemPerson();
            item.itemID = rec.id;
            item.slotID = (int)BalanceManager.GetItemData(rec.id).equip;
            return item;
        }
    }
}
