using GameItems;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Job 19: the world streamed around the player, and harvested objects coming back.</summary>
public class WorldTests : GameSceneTest
{
    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    [Fact]
    public void GoingToTheFarShoreLoadsItsSegmentAndUnloadsTheOneLeftBehind()
    {
        StartNewGame();
        Assert.False(Loaded("island_1001"));

        Player.transform.position = new Vector3(540f, SceneSetups.GroundHeight, 50f);

        Assert.True(RunUntil(() => Loaded("island_1001") && !Loaded("island_1000"), 120));
        Assert.NotNull(Find<EnvironmentItemSource>("Rock_01"));
    }

    [Fact]
    public void AFelledTreeGrowsBackWhenItsHourIsUp()
    {
        StartNewGame();
        var tree = Find<EnvironmentItemSource>("Tree_01");
        var top = tree.GetComponent<ReCombine>().treeTopGO;
        tree.GetDamage(100, DamageType.Tree, Player.transform);
        Assert.False(top.activeSelf);
        Assert.Equal(0, tree.Health.CurrentValue);

        Engine.RunFrame(1800f);
        Assert.False(top.activeSelf);
        Engine.RunFrame(1801f);

        Assert.True(top.activeSelf);
        Assert.False(LocationManager_v2.instance.CheckDeactivated(tree.UniqueId));
        Assert.Equal(tree.Health.MaxValue, tree.Health.CurrentValue);
    }
}
