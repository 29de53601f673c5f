/*
 * Stores the quest and condition through the base class and nothing more; its UpdateQuestState has
 * an empty body.
 */
namespace Core.QuestSystem.Observers
{
    using UnityEngine;
    
    public class UnlockQuestObserver : QuestAbstractObserver
    {
        public override void SetObservableQuest(QuestUnit quest, Configuration.QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
        }

        protected override void UpdateQuestState()
        {
        }
    }
}
