/*
 * Counts items received through GetItem inventory signals for the condition's item ids, up to the
 * configured Count. The handler rejects other actions, unlisted ids and non-positive counts, then
 * parks the amount in _recievedCount. UpdateQuestState adds that amount to the total saved under
 * an o_getItem key and clamps it. It then reports progress and writes c_complete when the target
 * is reached.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using Core.QuestSystem.Observers;
using Core.QuestSystem.Configuration;


namespace Core.QuestSystem
{
    namespace Observers
    {
        public class GetItemQuestObserver : QuestAbstractObserver
        {
            private List<int> _objectID;
            private int _targetCount;
            private int _recievedCount;

            private InventorySignal _invSignal;

            [Inject]
            void Construct(InventorySignal signal)
            {
                _invSignal = signal;
                _invSignal.Listen(OnInventoryHandler);
            }

            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);
                _objectID = condition.ObjectIDs;
                // Count falls back to 0 when absent. In that case the first matching signal clamps
                // the total to 0, and c_complete is still written because 0 >= 0.
                _targetCount = int.Parse(GetAdditionalValue("Count", "0"));
                SetInitialProgress();
            }

            protected override void SetInitialProgress()
            {
                base.SetInitialProgress();
                WriteProgress(string.Format("{0}/{1}",0 ,_targetCount));
            }


            protected override void UpdateQuestState()
            {
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;

                //Unique key
                string no = "o_getItem" + _objectID.ToString();

                string value = GetAdditionalValue(no,"0");

                int val = int.Parse(value);

                val += _recievedCount;
                // Example: stored 8, received 5 and target 10 give 13, which is clamped to 10 and
                // shown as 10/10.
                val = Mathf.Clamp(val, 0, _targetCount);
                // Reset so that the amount from this signal is not added again on a later update.
                _recievedCount = 0;


                WritePair(no, val.ToString());

                WriteProgress(string.Format("{0}/{1}",val , _targetCount));

                WriteProgressPercent((float)val / (float)_targetCount);

                if(val >= _targetCount)
                    WritePair("c_complete","1");

                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                
                _observableQuest.UpdateProgress();
            }

            void OnInventoryHandler(string action, string id,string count)
            {
                if (action != "GetItem") return;
             
                int ID = int.Parse(id);

                if (!_objectID.Contains(ID))
                    return;

                int count_ = int.Parse(count);

                // Zero or negative counts are dropped, so this handler never lowers progress.
                if (count_ <= 0)
                    return;

                _recievedCount = count_;

                UpdateQuestState();
            }
        }
    }
}
