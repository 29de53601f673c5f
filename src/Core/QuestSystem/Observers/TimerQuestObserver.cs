/*
 * Only stores the quest and condition through the base class; it listens to no signal and its
 * UpdateQuestState does nothing.
 */
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem.Observers
{
    using UnityEngine;
    public class TimerQuestObserver : QuestAbstractObserver
    {
        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            
        }

        protected override void UpdateQuestState()
        {
        }
    }
}
