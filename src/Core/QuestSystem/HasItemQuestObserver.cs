/*
 * Checks whether the inventory holds the configured Count of the condition's item ids, summing
 * every matching InventoryDB row. SetObservableQuest runs the check at once, so items held before
 * the quest starts count. Each later GetItem signal for a listed id triggers a recount. The larger
 * of the saved o_hasItem value and the live total drives progress, percent and c_complete.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using Core.QuestSystem.Observers;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem
{
    namespace Observers
    {
        public class HasItemQuestObserver : QuestAbstractObserver
        {
            private List<int> _targetID;
            private int _targetCount;

            private InventorySignal _signal;


            [Inject]
            void Construct(InventorySignal signal)
            {
                _signal = signal;
                _signal.Listen(OnInventoryHandler);
            }

            void OnDisable()
            {
                _signal.Unlisten(OnInventoryHandler);
            }

            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);
               
                _targetCount =int.Parse(GetAdditionalValue("Count", "0"));
                _targetID = condition.ObjectIDs;
                // Runs the check immediately instead of only setting initial progress. A player
                // who already holds the items therefore completes the condition without a new
                // signal.
                UpdateQuestState();
            }

            protected override void UpdateQuestState()
            {
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;

                string no = "o_hasItem" + _targetID.ToString();

                string value = GetAdditionalValue(no, "0");

                int val = int.Parse(value);

                int count = 0;

                // Example: rows with ids 5 and 7 holding 2 and 3 items, both ids listed, give a
                // count of 5.
                foreach (var item in InventoryDB.inventoryDB.GetTableData())
                {
                    if (_targetID.Contains(item.id))
                        count += item.count;
                }

                // Keeps the larger of the stored value and the current inventory total, so progress
                // never drops.
                val = Mathf.Clamp(Mathf.Max(val, count), 0, _targetCount);

                WritePair(no, val.ToString());
                WriteProgress(string.Format("{0}/{1}", val, _targetCount));

                WriteProgressPercent((float)val / (float)_targetCount);

                if(val >= _targetCount)
                     WritePair("c_complete", "1");

                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                _observableQuest.UpdateProgress();
            }

            void OnInventoryHandler(string action, string itemID, string count)
            {
                if (action != "GetItem")
                    return;

                // The count argument is unused, because the total is recomputed from the
                // inventory.
                if (!_targetID.Contains(int.Parse(itemID)))
                    return;

                UpdateQuestState();
            }
        }
    }
}
