/*
 * Completes a condition on the first Feed player action, whatever the value argument holds. Unlike
 * the other one-step observers, it writes 1/1 and 100% in SetInitialProgress, so the display shows
 * full progress before any feeding happens. UpdateQuestState only writes c_complete and notifies
 * the quest.
 */
using UnityEngine;
using Zenject;
using Core.QuestSystem.Observers;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem
{
    namespace Observers
    {
        /// <summary>
        /// Кормежка игрока. На данный момент отслеживается сам факт события, а не что именно было куплено.
        /// </summary>
        public class FeedQuestObserver : QuestAbstractObserver
        {
            /// <summary>
            /// Set by Construct during injection and used again in OnDisable to unsubscribe the
            /// same handler.
            /// </summary>
            private PlayerSignal _playerSignal;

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
                SetInitialProgress();
            }

            void OnPlayerActionHandler(string action, string value)
            {
                if (action != "Feed") return;

                // update observer
                UpdateQuestState();
            }

            protected override void SetInitialProgress()
            {
                base.SetInitialProgress();
                WriteProgress(string.Format("{0}/{1}", 1, 1));
                WriteProgressPercent(1);
            }

            protected override void UpdateQuestState()
            {
                // Once completion is reported, further Feed actions return here and write nothing.
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;

                WritePair("c_complete", "1");
                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                _observableQuest.UpdateProgress();

            }
        }
    }
}
