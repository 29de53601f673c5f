/*
 * Counts PlaceItem player actions whose value is one of the condition's object ids, and completes
 * the condition when the count reaches Count. Each matching signal adds one. The running count is
 * read from and written back to the observer's additional data under an o_place key on every
 * update, so it builds up across signals. Reaching the target writes c_complete before the quest
 * is notified.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem
{
    namespace Observers
    {
        public class PlaceQuestObserver : QuestAbstractObserver
        {
            private PlayerSignal _playerSignal;
            private List<int> _targetObjectID;
            private int _placeTargetCount;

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
                // Count falls back to 0 when missing. The first matching placement then already
                // meets val >= target and writes c_complete.
                _placeTargetCount = int.Parse(GetAdditionalValue("Count", "0"));
                SetInitialProgress();
            }

            protected override void SetInitialProgress()
            {
                base.SetInitialProgress();
                WriteProgress(string.Format("{0}/{1}", 0, _placeTargetCount));
            }


            protected override void UpdateQuestState()
            {
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;

                string no = "o_place" + _targetObjectID.ToString();


                string value = GetAdditionalValue(no, "0");

                int val = int.Parse(value);

                // The increment is not clamped. Example: with a target of 2, three placements
                // store 3 and write 3/2.
                val++;

                WritePair(no, val.ToString());
                WriteProgress(string.Format("{0}/{1}", val, _placeTargetCount));

                WriteProgressPercent((float)val / (float)_placeTargetCount);

                if (val >= _placeTargetCount)
                    WritePair("c_complete","1");

                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                _observableQuest.UpdateProgress();

            }

            void OnPlayerActionHandler(string action, string value)
            {
                if (action != "PlaceItem") return;

                // int.Parse throws on a non-numeric value.
                int id = int.Parse(value);

                if (!_targetObjectID.Contains(id))
                    return;

                // update observer
                UpdateQuestState();
            }
        }
    }
}
