/*
 * Links an item id to an equip slot, plus inventory and user ids. The id constructor fills the
 * slot from the item's equip value in BalanceManager; the empty one leaves every field 0.
 */
using UnityEngine;
using SQLite4Unity3d;
using GALMEZA.Patterns;
using System;

namespace GameItems
{
    [Serializable]
    public class ItemPerson
    {
        public ItemPerson() { }
        public ItemPerson(int id)
        {
            itemID = id;
            slotID = (int)BalanceManager.GetItemData(id).equip;
        }
        public int inventoryID { get; set; }

        public int itemID { get; set; }

        public int slotID { get; set; }

        public int userID { get; set; }

        public override string ToString()
        {
            return string.Format("[InventoryDB_Record: ");
        }
    }
}
