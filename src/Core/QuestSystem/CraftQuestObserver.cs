/*
 * Tracks crafting toward a target count. An item counts if its id is in the condition's list or,
 * when the condition lists no ids, if the first type in its item data matches a category.
 * OnCraftHandler filters CompleteCraft signals and stores the matched id and crafted amount in
 * fields. UpdateQuestState then adds that amount to the saved counter and reports progress. The
 * handoff goes through _craftedCount, which is reset after each use so that one signal is counted
 * only once.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using GameItems;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem
{
    namespace Observers
    {
        public class CraftQuestObserver : QuestAbstractObserver
        {
            /// <summary>
            /// Selects the filter that OnCraftHandler applies. Item is the default value, so it
            /// stays in force unless SetObservableQuest switches to Category.
            /// </summary>
            enum TrackState
            {
                Item,
                Category
            }

            private CraftSignal _craftSignal;
            
            private List<int> _targetObjectID;
            private int _craftTargetCount;
            private int _craftedCount;
            private ItemTypes _targetCategory;

            int _currentObjID;

            TrackState _trackState;

            [Inject]
            void Construct(CraftSignal signal)
            {
                _craftSignal = signal;
                _craftSignal.Listen(OnCraftHandler);
            }

            void OnDisable()
            {
                _craftSignal.Unlisten(OnCraftHandler);
            }

            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);

                if (condition.ObjectIDs.IsNullOrEmpty())
                {
                    _trackState = TrackState.Category;
                    // The Category entry is parsed by name into ItemTypes. A missing entry falls
                    // back to the name None, and Enum.Parse throws on a name that is not a member.
                    _targetCategory = (ItemTypes)System.Enum.Parse(typeof(ItemTypes), GetAdditionalValue("Category", "None"));
                }
                else
                {
                    _targetObjectID = condition.ObjectIDs;

                }
                // Count is read straight from AdditionalData, so a condition without it throws
                // KeyNotFoundException.
                _craftTargetCount = int.Parse(condition.AdditionalData["Count"]);
                SetInitialProgress();
            }

          
            protected override void UpdateQuestState()
            {
                                
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;

                //Unique key
                string no = "o_craft";

                // A save from before holds the count under the crafted item's id.
                string value = GetAdditionalValue(no, GetAdditionalValue(no + _currentObjID, "0"));

                int val = int.Parse(value);

                val += _craftedCount;
                // Example: saved 3, crafted 4 and target 5 give 7, which is clamped to 5, so the
                // counter never goes past the target.
                val = Mathf.Clamp(val, 0, _craftTargetCount);
                _craftedCount = 0;

                WritePair(no, val.ToString());

                WriteProgress(string.Format("{0}/{1}", val, _craftTargetCount));

                WriteProgressPercent((float)val / (float)_craftTargetCount);

                if (val >= _craftTargetCount)
                    WritePair("c_complete", "1");

                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID,_observableCondition.QuestAction);
                _observableQuest.UpdateProgress();
            }

            protected override void SetInitialProgress()
            {
                base.SetInitialProgress();
                WriteProgress(string.Format("{0}/{1}",0, _craftTargetCount));
            }

            void OnCraftHandler(string action, string id, string count)
            {
                if (action != "CompleteCraft" ) return;

                int ID = int.Parse(id);

                switch (_trackState)
                {
                    case TrackState.Item:

                        if (!_targetObjectID.Contains(ID))
                            return;

                        break;
                    case TrackState.Category:

                        ItemData data = BalanceManager.GetItemData(ID);

                        // Only the first entry of itemType is compared with the category.
                        if (data.itemType[0] != _targetCategory)
                            return;

                        break;
                }

                // _currentObjID is used only to build the fallback key, o_craft followed by the
                // id, which is read when no o_craft pair exists.
                _currentObjID = ID;
                _craftedCount = int.Parse(count);         

                UpdateQuestState();
            }
        }
    }
}
