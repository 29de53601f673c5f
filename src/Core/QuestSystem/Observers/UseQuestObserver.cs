/*
 * Passes the quest and condition to the base class; it subscribes to nothing and UpdateQuestState
 * is empty.
 */
namespace Core.QuestSystem.Observers
{
    public class UseQuestObserver : QuestAbstractObserver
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
