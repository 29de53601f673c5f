/*
 * Completes its quest condition the first time the player signal reports a "Sleep" action.
 * Listening starts when Zenject calls Construct and stops in OnDisable; SetObservableQuest stores
 * the quest and resets the written progress to 0/1.
 */
using Zenject;

namespace Core.QuestSystem.Observers
{
    public class SleepQuestObserver : QuestAbstractObserver
    {
        private PlayerSignal _playerSignal;

        [Inject]
        private void Construct(PlayerSignal signal)
        {
            _playerSignal = signal;
            _playerSignal.Listen(OnPlayerActionHandler);
        }

        void OnDisable()
        {
            _playerSignal.Unlisten(OnPlayerActionHandler);
        }

        public override void SetObservableQuest(QuestUnit quest, Configuration.QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            SetInitialProgress();
        }

        protected override void UpdateQuestState()
        {
            // Once the quest or this condition is complete, further Sleep actions change nothing.
            if (IsQuestCompleted() || IsConditionCompleted())
                return;

            // A single Sleep satisfies the whole condition, so progress goes straight to 1/1 with
            // percent value 1, and c_complete is set.
            WriteProgress(string.Format("{0}/{1}", 1, 1));
            WriteProgressPercent(1);
            WritePair("c_complete", "1");

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID,
                _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        private void OnPlayerActionHandler(string action, string value)
        {
            if (action != "Sleep") return;

            UpdateQuestState();
        }
    }
}
