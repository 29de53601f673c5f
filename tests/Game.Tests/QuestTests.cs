using System.Linq;
using Core.QuestSystem;
using GameItems;
using GameUI.Quest;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Quests, from the giver to the reward in the quest window.</summary>
public class QuestTests : GameSceneTest
{
    static QuestGameManager Quests => Object.FindObjectOfType<QuestGameManager>();

    [Fact]
    public void AQuestIsGivenProgressesCompletesAndPaysItsRewardsInTheQuestWindow()
    {
        StartNewGame();
        // Quests 1 (gather 5 wood), 3 (a banana in the bag) and 4 (open the map) are given while the player is
        // alive, fed and watered (their givers' stats triggers), before anything else has read the bag.
        Assert.True(RunUntil(() => Quests.GetQuest(1) != null, 60));
        QuestUnit quest = Quests.GetQuest(1), banana = Quests.GetQuest(3), map = Quests.GetQuest(4);
        Assert.Equal(QuestState.New, quest.State);
        Assert.NotEqual(QuestState.Complete, banana.State);

        // The HUD's map button completes quest 4.
        Assert.Equal(QuestState.New, map.State);
        Assert.True(Boot.Press("Map"));
        Assert.Equal(QuestState.Complete, map.State);
        // The bag works: the banana enters it and completes quest 3.
        Give(AllItems.Banana, 1);
        Assert.Equal(1, Count(AllItems.Banana));
        Assert.Equal(QuestState.Complete, banana.State);

        Give(AllItems.Wood, 3);
        Assert.Equal(0.6f, quest.GetProgress(), 2);
        Give(AllItems.Wood, 2);
        Assert.Equal(QuestState.Complete, quest.State);

        Find<Button>("QuestButton").onClick.Invoke();
        var info = Object.FindObjectOfType<QuestUIInfo>();
        Assert.Same(quest, info.Quest);
        // A tap on a quest in the list shows it in the info panel.
        var views = Object.FindObjectsOfType<QuestUIView>();
        views.Single(v => v.TrackedQuest == banana).GetComponent<Button>().onClick.Invoke();
        Assert.Same(banana, info.Quest);
        views.Single(v => v.TrackedQuest == quest).GetComponent<Button>().onClick.Invoke();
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
