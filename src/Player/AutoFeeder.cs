/*
 * Every five seconds, while the player has a tamed beast and at least one auto-feeder in
 * inventory, feeds the beast once its hunger falls to 30% or below. It feeds the first consumable
 * with nonzero eat and health scores whose id is not ignored. The constructor starts the loop on
 * the owner's coroutine runner, and the loop never exits on its own. ShowHelper only logs when no
 * consumable fits.
 */
using System.Collections;
using System.Collections.Generic;
using GameEvents;
using GameItems;
using UnityEngine;

namespace Player
{
    public class AutoFeeder
    {
        private const float CHECK_TIME = 5f;
        private const float HUNGER_THRESHOLD = 0.3f;

        private EnvironmentObject _owner;
        private bool _isFeeded = false;

        private readonly AllItems AUTO_FEEDER_ID = AllItems.AutoFeed;
        /// <summary>
        /// Item ids in this list are never fed, even when they meet the score rule.
        /// </summary>
        private List<int> _ignoredItems = new List<int>(){155};
        
        public AutoFeeder(EnvironmentObject owner)
        {
            _owner = owner;
            _owner.StartCoroutine(FeedBeast());
        }

        private IEnumerator FeedBeast()
        {
            while (true)
            {
                yield return new WaitForSeconds(CHECK_TIME);
                if (PlayerStats.instance != null && PlayerStats.instance.TamedBeast != null)
                {
                    if (!IsFeederInInventory())
                    {
                        Debug.Log("<color=cyan>Doesn't have feeder in inventory</color>");
                        continue;
                    }
                        
                    float beastHunger = PlayerStats.instance.BeastHunger.Percents;
                    // Percents is compared as a fraction, so 0.25 triggers feeding and 0.35 waits
                    // for the next check.
                    if (beastHunger <= HUNGER_THRESHOLD)
                    {
                        _isFeeded = false;
                        List<ItemData> itemsInInventory = BalanceManager.GetInventoryItems(ItemTypes.Consumable);
                        if (itemsInInventory != null && itemsInInventory.Count > 0)
                        {
                            for (int i = 0; i < itemsInInventory.Count; i++)
                            {
                                // Both scores must be nonzero; the break after feeding limits each
                                // check to one item.
                                if (itemsInInventory[i].eatScores != 0 && itemsInInventory[i].healthScores != 0 && !_ignoredItems.Contains(itemsInInventory[i].id))
                                {
                                    EventManager.Instance.OnFeeding(itemsInInventory[i].id);
                                    Debug.Log("<color=green>feed animal</color>");
                                    _isFeeded = true;
                                    break;
                                }
                            }

                            if (!_isFeeded)
                            {
                                ShowHelper();
                            }
                        }
                        else
                        {
                            ShowHelper();
                        }
                    }
                }
            }
        }

        private void ShowHelper()
        {
            Debug.Log("<color=red>Call helper</color>");
        }

        /// <summary>
        /// Looks up the feeder's inventory record by id; a missing table or record counts as not
        /// owned.
        /// </summary>
        private bool IsFeederInInventory()
        {
            var tableData = InventoryDB.inventoryDB.GetTableData();
            if (tableData != null)
            {
                InventoryDB_Record record = tableData.Find((InventoryDB_Record rec) => { return rec.id == (int)AUTO_FEEDER_ID; });
                if (record != null)
                {
                    return record.count > 0;
                }
            }

            return false;
        }
    }
}
