/*
 * Covers world streaming and the regrowth of harvested objects. Moving the player to x 540 streams
 * in island_1001 and drops island_1000; moving back reverses this. A tree felled before leaving is
 * streamed back in still down, and it regrows only after a long enough run of game time.
 */
using GameItems;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The world streamed around the player, and harvested objects coming back.</summary>
public class WorldTests : GameSceneTest
{
    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    [Fact]
    public void GoingToTheFarShoreLoadsItsSegmentAndUnloadsTheOneLeftBehind()
    {
        StartNewGame();
        Assert.False(Loaded("island_1001"));

        // Only the position changes; loading and unloading the segments is left to the streaming
        // code within the 120 limit.
        Player.transform.position = new Vector3(540f, SceneSetups.GroundHeight, 50f);

        Assert.True(RunUntil(() => Loaded("island_1001") && !Loaded("island_1000"), 120));
        Assert.NotNull(Find<EnvironmentItemSource>("Rock_01"));
    }

    [Fact]
    public void AFelledTreeGrowsBackWhenItsHourIsUp()
    {
        StartNewGame();
        var tree = Find<EnvironmentItemSource>("Tree_01");
        tree.GetDamage(100, DamageType.Tree, Player.transform);
        // Exceptions logged during streaming and regrowth are collected, because they would not
        // otherwise fail the test.
        var exceptions = new System.Collections.Generic.List<string>();
        System.Action<string, string, LogType> log = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
        Application.logMessageReceived += log;

        // To the far shore and back: island_1000 is streamed in anew, its felled tree still down.
        Player.transform.position = new Vector3(540f, SceneSetups.GroundHeight, 50f);
        Assert.True(RunUntil(() => Loaded("island_1001") && !Loaded("island_1000"), 120));
        Player.transform.position = new Vector3(50f, SceneSetups.GroundHeight, 50f);
        Assert.True(RunUntil(() => Loaded("island_1000") && !Loaded("island_1001"), 120));
        // Unloading island_1000 destroyed the old tree, and Unity's == reports a destroyed object
        // as null, so it is looked up again.
        Assert.True(tree == null);
        tree = Find<EnvironmentItemSource>("Tree_01");
        var top = tree.GetComponent<ReCombine>().treeTopGO;
        Assert.False(top.activeSelf);
        Assert.Equal(0, tree.Health.CurrentValue);

        // The top is still hidden after the first step and shows only after the second, which puts
        // the regrowth between them.
        Engine.RunFrame(1800f);
        Assert.False(top.activeSelf);
        Engine.RunFrame(1801f);

        Assert.True(top.activeSelf);
        Assert.False(LocationManager_v2.instance.CheckDeactivated(tree.UniqueId));
        Assert.Equal(tree.Health.MaxValue, tree.Health.CurrentValue);
        // The handler is removed before the assertion, so it does not stay attached after the
        // test.
        Application.logMessageReceived -= log;
        Assert.Empty(exceptions);
    }
}
