/*
 * Completes its quest condition when the player signal reports a "Tame" action whose value is one
 * of the condition's ObjectIDs. Listening starts when Zenject calls Construct and stops in
 * OnDisable. SetObservableQuest caches the target IDs and resets progress to 0/1, and it must run
 * before the first Tame signal arrives.
 */
using System.Collections.Generic;
using System.Linq;
using Core.QuestSystem.Configuration;
using UnityEngine;
using Zenject;

namespace Core.QuestSystem.Observers
{
    public class TameQuestObserver : QuestAbstractObserver
    {
        private List<int> _beastTargetID;

        private PlayerSignal _playerSignal;

        [Inject]
        private void Construct(PlayerSignal signal)
        {
            _playerSignal = signal;
            _playerSignal.Listen(OnPlayerSignalRecieved);
        }

        void OnDisable()
        {
            _playerSignal.Unlisten(OnPlayerSignalRecieved);
        }

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);

            _beastTargetID = condition.ObjectIDs;

            SetInitialProgress();
        }

        protected override void UpdateQuestState()
        {
            if (IsQuestCompleted() || IsConditionCompleted())
                return;

            WriteProgress(string.Format("{0}/{1}", 1, 1));
            WriteProgressPercent(1);
            WritePair("c_complete", "1");

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID,
                _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        private void OnPlayerSignalRecieved(string action, string value)
        {
            if (action != "Tame") return;

            // The value must parse as an int or int.Parse throws; an ID outside the list, such as
            // 7 against [13], is ignored.
            if (!_beastTargetID.Contains(int.Parse(value))) return;

            UpdateQuestState();
        }
    }
}
