/*
 * Completes a condition in one step when an EquipItem inventory signal names one of the
 * condition's item ids. Construct subscribes during injection, SetObservableQuest stores the ids
 * and sets initial progress, and OnDisable unsubscribes. On a match the handler calls
 * UpdateQuestState, which writes 1/1, 100% and the c_complete pair and then notifies the quest.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem
{
    namespace Observers
    {
        public class EquipQuestObserver : QuestAbstractObserver
        {
            private InventorySignal _invSignal;
            private List<int> _targetID;

            [Inject]
            void Construct(InventorySignal signal)
            {
                _invSignal = signal;
                _invSignal.Listen(OnInventoryHandler);
            }

            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);
                _targetID = condition.ObjectIDs;
                SetInitialProgress();
            }

            void OnDisable()
            {
                _invSignal.Unlisten(OnInventoryHandler);
            }


            protected override void UpdateQuestState()
            {
                // Returns early once the quest or the condition reports completion, so later
                // equips write nothing.
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;
           
                    WriteProgress(string.Format("{0}/{1}", 1, 1));
                    WriteProgressPercent(1);


                WritePair("c_complete","1");
                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                _observableQuest.UpdateProgress();

            }

            void OnInventoryHandler(string action, string id, string value)
            {
                if (action != "EquipItem")
                    return;

                // The third signal argument is ignored.
                if (!_targetID.Contains(int.Parse(id)))
                    return;

                UpdateQuestState();
            }
        }
    }

}
