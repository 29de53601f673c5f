/*
 * Inspector context-menu tool that drives quests by firing the same signals and aggregator events
 * that gameplay actions would. It builds these events from each condition's action type, object
 * IDs and extra data. The menu items can report a giver's triggers, add a quest and satisfy its
 * conditions, or run a whole chain in which each completed quest's rewards may add the next.
 */
using UnityEngine;
using Zenject;
using System.Linq;
using Core.QuestSystem.Configuration;
using Core.QuestSystem.QuestGivers;
using GameItems;

namespace Core.QuestSystem.Tests
{
    public class QuestTester : MonoBehaviour
    {
        /// <summary>
        /// Quest ID that every menu item works on. The giver items expect a giver with this ID,
        /// since a missing one leaves giver null.
        /// </summary>
        [SerializeField] private int _questID;

        [Inject] private QuestGameManager _qGameManager;
        [Inject] private QuestTracker _questTracker;
        [Inject] private EventAggregator _eventAggr;
        [Inject] private PlayerSignal _playerSignal;
        [Inject] private CraftSignal _craftSignal;
        [Inject] private InventorySignal _invSignal;
        [Inject] private AttackSignal _attackSignal;


        [ContextMenu("Check giver fail")]
        private void CheckGiverFail()
        {
            AutoQuestGiver giver = _questTracker.GetGiver(_questID) as AutoQuestGiver;
            // Triggers maps event names to flags, and this item reports only the names flagged
            // false.
            foreach (var item in giver.Triggers) {
                if (item.Value == false) {
                    _eventAggr.ReportEvent(item.Key);
                }
            }

            QuestHelper.Log("Failed giver state checked");
        }

        [ContextMenu("Check giver success")]
        private void CheckGiver() {
            AutoQuestGiver giver = _questTracker.GetGiver(_questID) as AutoQuestGiver;
            // Reports only the names flagged true, then runs the quest chain unless the quest is
            // already recorded as complete.
            foreach(var item in giver.Triggers) {
                if (item.Value == false) {
                    continue;
                }

                _eventAggr.ReportEvent(item.Key);
            }

            if (_questTracker.IsComplete(giver.QuestID)) {
                QuestHelper.Log("can't add quest because it's already complete");
                return;
            }

            QuestHelper.Log("success giver state checked");
            Check(giver.QuestID);
        }

        [ContextMenu("Check quest")]
        private void Check() {
            Check(_questID);
        }

        [ContextMenu("Put quest to active and complete it")]
        private void PutQuestAndCompleteIt()
        {
            // The conditions are pushed right after the quest is added, but no reward is applied
            // and the quest is not removed here.
            var quest = _questTracker.GetQuest(_questID);
            _qGameManager.AddQuest(quest);
            foreach (var con in quest.Conditions)
            {
                PushConditionEvent(quest, con);
            }
        }

        [ContextMenu("Complete active quests")]
        private void CompleteActiveQuests()
        {
            // Fires each active quest's condition events, with no reward or removal done here.
            foreach (var quest in _qGameManager.ActiveQuests)
            {
                foreach (var con in quest.Conditions)
                {
                    PushConditionEvent(quest, con);
                }
            }
        }

        /// <summary>
        /// Adds the quest, then repeatedly takes the first active quest, fires its condition
        /// events, applies its reward and removes it. A reward that adds a follow-up quest keeps
        /// the loop going, so a chain of three linked quests runs three passes.
        /// </summary>
        private void Check(int questID) {
            var quest = _questTracker.GetQuest(questID);

            _qGameManager.AddQuest(quest);

            // Caps the loop at 30 passes so that a chain which keeps adding quests cannot run
            // forever.
            var q = 30;

            while(_qGameManager.ActiveQuests.Count > 0) {
                quest = _qGameManager.ActiveQuests[0];

                foreach(var con in quest.Conditions) {
                    PushConditionEvent(quest, con);
                }

                _qGameManager.ApplyReward(quest);

                QuestHelper.Log("COMPLETE QUEST id:{0}", quest.ID);

                _qGameManager.RemoveQuest(quest);

                q--;
                if (q <= 0) {
                    break;
                }
            }

            QuestHelper.Log("test complete");
        }

        /// <summary>
        /// Turns one condition into the signal calls that gameplay would make for it; action types
        /// without a case fire nothing. Cases that read "Count", "Level" or "Name" expect that key
        /// in AdditionalData and throw KeyNotFoundException without it.
        /// </summary>
        private void PushConditionEvent(QuestUnit quest, QuestCondition condition)
        {
            switch (condition.QuestAction)
            {
                case ActionType.Craft:
                    // With a "Category" entry, one random item of that category is crafted, with
                    // Count passed as the amount. Without it, each listed object ID is crafted.
                    if (condition.AdditionalData.ContainsKey("Category"))
                    {
                        // The category text must match an ItemTypes member name, or Enum.Parse
                        // throws.
                        var category = (ItemTypes)System.Enum.Parse(typeof(ItemTypes), condition.AdditionalData["Category"]);
                        var itemsDB = InventoryDB.itemsDB.GetTable<GameItems.ItemDataDB>().FindAll(i => i.itemType == (int)category);

                        _craftSignal.Fire("CompleteCraft", itemsDB.PeekRandomItem().id.ToString(), condition.AdditionalData["Count"]);
                    }
                    else
                    {
                        foreach (var objID in condition.ObjectIDs)
                        {
                            _craftSignal.Fire("CompleteCraft", objID.ToString(), condition.AdditionalData["Count"]);
                        }
                    }
                    break;

                case ActionType.Place:
                    // Count is applied as repetitions here and in Eat: Count "3" with IDs 5 and 7
                    // fires 5, 7, 5, 7, 5, 7.
                    for (int i = 0; i < int.Parse(condition.AdditionalData["Count"]); i++)
                    {
                        foreach (var objID in condition.ObjectIDs)
                        {
                            _playerSignal.Fire("PlaceItem", objID.ToString());
                        }
                    }
                    break;

                case ActionType.Eat:
                    for (int i = 0; i < int.Parse(condition.AdditionalData["Count"]); i++)
                    {
                        foreach (var item in condition.ObjectIDs)
                        {
                            _playerSignal.Fire("Eat", item.ToString());
                        }
                    }
                    break;

                case ActionType.Feed:
                    // Feed and Sleep each fire one event with an empty value.
                    _playerSignal.Fire("Feed", string.Empty);
                    break;

                case ActionType.Sleep:
                    _playerSignal.Fire("Sleep", string.Empty);
                    break;

                case ActionType.HasWorkbench:
                    foreach(var objID in condition.ObjectIDs) {
                        // Sends the workbench as "id|level", so ID 12 with Level "2" gives "12|2".
                        _craftSignal.Fire("AddWorkbench",
                            string.Concat(objID.ToString(), "|", condition.AdditionalData["Level"].ToString()),
                            string.Empty);
                    }
                    break;

                case ActionType.GetItem:
                    foreach (var objID in condition.ObjectIDs)
                    {
                        _invSignal.Fire("GetItem", objID.ToString(), condition.AdditionalData["Count"]);
                    }
                    break;

                case ActionType.Equip:
                    foreach(var objID in condition.ObjectIDs) {
                        _invSignal.Fire("EquipItem", objID.ToString(), string.Empty);
                    }
                    break;

                case ActionType.Attack:
                    // Needs at least two object IDs, because the first and second are sent as the
                    // two signal values.
                    _attackSignal.Fire("Attack", condition.ObjectIDs[0].ToString(), condition.ObjectIDs[1].ToString());
                    break;

                case ActionType.Tame:
                    foreach (var objID in condition.ObjectIDs)
                    {
                        _playerSignal.Fire("Tame", objID.ToString());
                    }
                    break;

                case ActionType.OpenMenu:
                    _eventAggr.ReportEvent("OpenMenu", condition.AdditionalData["Name"]);
                    break;

                case ActionType.HasItem:
                    foreach (var objID in condition.ObjectIDs)
                    {
                        // Adds the items to the real inventory as well as signalling them.
                        InventoryDB.inventoryDB.AddItem(objID, int.Parse(condition.AdditionalData["Count"]), ItemSource.Null);
                        _invSignal.Fire("GetItem", objID.ToString(), condition.AdditionalData["Count"]);
                    }
                    break;

                case ActionType.Harvest:
                    // Harvest is reported with the same GetItem signal as picking up an item.
                    foreach (var objID in condition.ObjectIDs)
                    {
                        _invSignal.Fire("GetItem", objID.ToString(), condition.AdditionalData["Count"]);
                    }
                    break;
            }
        }
    }
}
