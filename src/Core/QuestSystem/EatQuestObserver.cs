/*
 * Counts Eat player actions whose value is one of the condition's object ids, and completes the
 * condition once the count reaches the configured Count. Each matching signal adds exactly one,
 * whatever amount was eaten. The running count is kept in the observer's additional data under an
 * o_eat key and is re-read on every update. Reaching the target writes the c_complete pair.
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
        public class EatQuestObserver : QuestAbstractObserver
        {
            private PlayerSignal _playerSignal;
            private List<int> _targetObjectID;
            private int _eatTargetCount;

            [Inject]
            void Construct(PlayerSignal signal)
            {
                _playerSignal = signal;
                _playerSignal.Listen(OnPlayerActionHandler);
            }

            void OnDisable()
            {
                _playerSignal.Unlisten(OnPlayerActionHandler);
            }

            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);
                _targetObjectID = condition.ObjectIDs;
                // Count must be present in AdditionalData, or this line throws.
                _eatTargetCount = int.Parse(condition.AdditionalData["Count"]);
                SetInitialProgress();
            }

            protected override void SetInitialProgress()
            {
                base.SetInitialProgress();
                WriteProgress(string.Format("{0}/{1}", 0, _eatTargetCount));
            }

            protected override void UpdateQuestState()
            {
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;

                string no = "o_eat" + _targetObjectID.ToString();

                string value = GetAdditionalValue(no, "0");

                int val = int.Parse(value);

                // Unlike the clamped observers, this count is not capped. Example: with a target
                // of 3, four meals store 4 and write 4/3.
                val++;

                WritePair(no,val.ToString());

                WriteProgress(string.Format("{0}/{1}", val, _eatTargetCount));

                WriteProgressPercent((float)val / (float)_eatTargetCount);

                if (val >= _eatTargetCount)
                    WritePair("c_complete","1");

                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                _observableQuest.UpdateProgress();

            }

            void OnPlayerActionHandler(string action, string value)
            {
                if (action != "Eat") return;

                // A non-numeric value makes int.Parse throw.
                int id = int.Parse(value);

                if (!_targetObjectID.Contains(id))
                    return;

                // update observer
                UpdateQuestState();
            }
        }
    }
}
