/*
 * Returns quests as a List of QuestUnit; TabType names the Active (0) and Completed tabs.
 */
using System.Collections.Generic;
using Core.QuestSystem;

namespace GameUI.Quest
{
    public interface IQuestCollection
    {
        List<QuestUnit> GetCollection();
    }
    public enum TabType
    {
        Active,
        Completed
    }
}
