using System.Linq;
using Core.QuestSystem;
using GameItems;
using GameUI.Quest;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 20: quests, from the giver to the reward in the quest window.</summary>
public class QuestTests : GameSceneTest
{
    static QuestGameManager Quests => Object.FindObjectOfType<QuestGameManager>();

    [Fact]
    public void AQuestIsGivenProgressesCompletesAndPaysItsRewardsInTheQuestWindow()
    {
        StartNewGame();
        // Quest 1 (gather 5 wood) is given while the player is alive (its giver's stats trigger).
        Assert.True(RunUntil(() => Quests.GetQuest(1) != null, 60));
        var quest = Quests.GetQuest(1);
        Assert.Equal(QuestState.New, quest.State);

        Give(AllItems.Wood, 3);
        Assert.Equal(0.6f, quest.GetProgress(), 2);
        Give(AllItems.Wood, 2);
        Assert.Equal(QuestState.Complete, quest.State);

        Find<Button>("QuestButton").onClick.Invoke();
        var info = Object.FindObjectOfType<QuestUIInfo>();
        Assert.Same(quest, info.Quest);
        var reward = Find<Button>("ApplyReward");
        Assert.True(reward.interactable);
        int gold = Wallet.GetCurrency(Wallet.GOLD_PREFS_NAME), experience = PlayerStats.experience;
        reward.onClick.Invoke();

        // Rewards: 10 coins, 20 experience, 3 stones and the next quest.
        Assert.Equal(gold + 10, Wallet.GetCurrency(Wallet.GOLD_PREFS_NAME));
        Assert.Equal(experience + 20, PlayerStats.experience);
        Assert.Equal(3, Count(AllItems.Stone));
        Assert.Null(Quests.GetQuest(1));
        Assert.NotNull(Quests.GetQuest(2));
        Assert.Contains(1, Object.FindObjectOfType<QuestTracker>().CompletedQuests);
    }
}
