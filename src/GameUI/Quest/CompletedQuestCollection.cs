/*
 * Supplies completed quests for the quest list by looking up each completed ID through the
 * tracker, and returns a new list in the tracker's ID order.
 */
using Core.QuestSystem;
using System.Collections.Generic;

namespace GameUI.Quest
{
    public sealed class CompletedQuestCollection : IQuestCollection
    {
        private QuestTracker _tracker;

        public CompletedQuestCollection(QuestTracker tracker)
        {
            _tracker = tracker;
        }

        public List<QuestUnit> GetCollection()
        {
            List<QuestUnit> collection = new List<QuestUnit>();

            IEnumerable<int> list = _tracker.CompletedQuests;

            foreach (var item in list)
            {
                collection.Add(_tracker.GetQuest(item));
            }

            return collection;
        }
    }
}
