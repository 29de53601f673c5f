/*
 * Holds once the tutorial is complete, the named scene is active, this message is not complete,
 * the inventory tab is open, and the inventory has at least one record with an equippable id and a
 * positive count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionPlayerHasItemToEquip : AbstractHelperCondition
    {
        private string _sceneName;
        /// <summary>
        /// Equippable item ids, loaded lazily by HasItem.
        /// </summary>
        private List<int> _itemsToEquipID = new List<int>();

        public ConditionPlayerHasItemToEquip(string sceneName)
        {
            _sceneName = sceneName;
            _messageType = HelperMessageType.HasItemToEquip;
        }

        public override bool IsAvailable()
        {
            if (SingletonMonoBehaviour<HelperController>.Instance.IsTutorialComplete())
            {
                if (SceneManager.GetActiveScene().name == _sceneName && !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID()))
                {
                    // HasItem runs before IsInventoryInterface, so the ids are fetched and the
                    // inventory is scanned even when the tab is closed.
                    if (HasItem() && IsInventoryInterface())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsInventoryInterface()
        {
            return InterfaceController.Instance.InventroyTab.activeInHierarchy;
        }

        private bool HasItem()
        {
            bool hasItem = false;
            // just to cache them once
            if (_itemsToEquipID.IsNullOrEmpty())
            {
                _itemsToEquipID = HelperSystem.Utils.HelperUtils.GetCanEquipItemsID();
            }
            List<GameItems.InventoryDB_Record> inventoryTable = InventoryDB.inventoryDB.GetTableData();
            if (!inventoryTable.IsNullOrEmpty())
            {
                for (int i = 0; i < inventoryTable.Count; i++)
                {
                    // Each record overwrites hasItem and the loop breaks on the first true, so the
                    // result is true only if some record matches.
                    hasItem = _itemsToEquipID.Contains(inventoryTable[i].id) && inventoryTable[i].count > 0;
                    if (hasItem)
                    {
                        break;
                    }
                }

            }
            return hasItem;
        }
    }
}
