/*
 * A placeable chest that keeps its own id and, when opened, rebuilds its item list from the chest
 * records in the inventory database, splitting each record's count into stacks. Use toggles the
 * open state and passes this chest's game object to the event manager on opening, or null on
 * closing. Placing either picks a new id that is not yet in the chest-info table and registers it,
 * or parses a saved id. Chest-refresh events replace the item list with the list of the chest
 * carried by the event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameItems
{
    public class DB_Chest : DB_Core, PlaceAble
    {
        public SQLite.SQLiteConnection _connection;
        public int chestId = 1;

        public static DataService inventoryDB;

        public List<Item> itemsListChest;
        public int capacity;
        private GameObject tempSlot;

        public static string inventoryTableName = "InventoryDB_Record";
        public static string chestTableName = "ChestDB_Record";
        public static string chestInfoTableName = "ChestInfo_Record";

        public bool isOpen;

        private void OnEnable()
        {
            GameEvents.EventManager.Instance.onChestRefresh += ChestRefresh;
        }

        private void OnDisable()
        {
            GameEvents.EventManager.Instance.onChestRefresh -= ChestRefresh;
        }

        private void ChestRefresh(DB_Chest db_ch)
        {
            // This copies only the list reference, so both chests then share one list, and no id
            // is checked before taking it.
            itemsListChest = db_ch.itemsListChest;
        }

        public override void Use()
        {
            // The list is rebuilt from the database only on opening, so any database changes made
            // while the chest is open are not picked up until it is opened again.
            if (!isOpen)
            {
                GameEvents.EventManager.Instance.OnChestOpen(this.gameObject);
                ReFillItemsList();
            }
            else
            {
                GameEvents.EventManager.Instance.OnChestOpen(null);
            }
            isOpen = !isOpen;
        }

        public void PlaceChest(string chestInfo = null)
        {
            if (chestInfo == null)
            {
                // The search starts from the Unity instance id and counts upward until no
                // chest-info record has that id. For example, if 4510 is taken, 4511 is tried
                // next.
                chestId = this.GetInstanceID();
                while (CheckChestIdExist(chestId))       // If id exists, changes it to a bigger one
                {
                    chestId++;
                }
                InventoryDB.inventoryDB.AddChestDB(chestId, capacity);
            }
            else
            {
                // No database record is added for a saved id, and if parsing fails, TryParse
                // leaves chestId at 0.
                int.TryParse(chestInfo, out chestId);
            }
            this.isPickupAble = true;
            EnableTriggers();
        }

        public void EnableTriggers()
        {
            List<BoxCollider> boxList = new List<BoxCollider>();

            BoxCollider bc = this.GetComponent<BoxCollider>();
            if (bc != null)
            {
                boxList.Add(bc);
            }
            foreach (BoxCollider bccc in this.GetComponentsInChildren<BoxCollider>())
            {
                boxList.Add(bccc);
            }

            foreach (BoxCollider box in boxList)
            {
                box.isTrigger = false;
            }
        }

        public void ReFillItemsList()
        {
            // A fresh list drops earlier contents, and records for other chests or with a count of
            // zero or less are skipped.
            itemsListChest = new List<Item>();

            foreach (ChestDB_Record chestRecord in InventoryDB.inventoryDB.GetTableDataChest(chestTableName))
            {
                if (chestRecord.handlerId == chestId)
                {
                    if (chestRecord.count <= 0)
                        continue;

                    ItemData tempItem = BalanceManager.GetItemData(chestRecord.id);

                    Item tempItemRecord = new Item();
                    tempItemRecord.id = chestRecord.id;
                    tempItemRecord.handlerId = chestId;
                    tempItemRecord.count = chestRecord.count;

                    // Only the stacks returned here are added, so one record can become several
                    // entries, and the record-level Item built above is never added.
                    foreach (InventoryStack invPart2 in GALMEZA.Patterns.Singleton<BelongingsStackManager>.Instance.GetStackAllocation(chestRecord.id, chestRecord.count, false))
                    {
                        Item stackItem = new Item();
                        stackItem.handlerId = tempItemRecord.handlerId;
                        stackItem.id = invPart2.ItemID;
                        stackItem.count = invPart2.StackCount;

                        itemsListChest.Add(stackItem);
                    }
                }
            }
        }

        private bool CheckChestIdExist(int chestId)
        {
            foreach (ChestDB_Record chestRecord in InventoryDB.inventoryDB.GetTableDataChest(chestInfoTableName))
            {
                if (chestId == chestRecord.id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This overload ignores isFromSave and always allocates and registers a new id.
        /// </summary>
        public void Place(bool isFromSave)
        {
            this.PlaceChest();
        }

        /// <summary>
        /// With a null idInfo, a new id is allocated, and otherwise the saved id string is parsed.
        /// </summary>
        public void Place(bool isFromSave = false, string idInfo = null)
        {
            PlaceChest(idInfo);
        }
    }
}
