/*
 * Supplies the quest manager's active quests for the quest list, copying them into a new list on
 * each call so callers can keep it while the active set changes.
 */
using Core.QuestSystem;
using System.Collections.Generic;

namespace GameUI.Quest
{
    public sealed class ActiveQuestCollection : IQuestCollection
    {
        private QuestGameManager _gameManager;

        public ActiveQuestCollection(QuestGameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public List<QuestUnit> GetCollection()
        {
            List<QuestUnit> collection = new List<QuestUnit>();

            foreach (QuestUnit item in _gameManager.ActiveQuests)
            {
                collection.Add(item);
            }

            return collection;
        }
    }
}
