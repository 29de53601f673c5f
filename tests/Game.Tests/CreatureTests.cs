using AI;
using GameItems;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The creatures' state machine (SmartAI) and their nests (SmartAIGroup).</summary>
public class CreatureTests : GameSceneTest
{
    static SmartAIGroup Nest => Find<SmartAIGroup>("BoarGroup");

    [Fact]
    public void ABoarHitByThePlayerFightsBackDiesDropsAndItsNestBringsItBack()
    {
        StartNewGame();
        var boar = FirstBoar();
        Assert.True(boar.CheckState(SmartAI.States.Idle));
        StandBy(boar, 4f);
        float health = Player.Health.CurrentValue;

        boar.GetDamage(20, DamageType.Animal, Player.transform);
        Assert.True(RunUntil(() => boar.CheckState(SmartAI.States.Attack), 90));
        Assert.Same(Player, boar.TargetObject);
        Assert.True(RunUntil(() => Player.Health.CurrentValue < health, 300), "bitten");

        boar.GetDamage(200, DamageType.Animal, Player.transform);
        Assert.True(boar.CheckState(SmartAI.States.Die));
        Assert.Equal(3, Count(AllItems.Meat));
        Assert.Equal(2, Count(AllItems.Leather));
        Frames(1);
        Assert.Empty(Nest.Ai);

        // The corpse goes back to the pool and the nest, a minute on, sends it out again.
        Engine.RunFrame(61f);
        Assert.True(RunUntil(() => Nest.Ai.Count == 1, 5));
        Frames(2);
        Assert.Same(boar, Nest.Ai[0]);
        Assert.False(boar.isDie);
        Assert.True(boar.IsHitable);
    }

    [Fact]
    public void AnUntroubledBoarPatrolsAroundItsNestOnTheGroundAndADeerHitByThePlayerRunsAway()
    {
        StartNewGame();
        var boar = FirstBoar();
        var start = boar.transform.position;

        Assert.True(RunUntil(() => boar.CheckState(SmartAI.States.Patrol), 300));
        Assert.InRange(Vector3.Distance(boar.destPoint, Nest.transform.position), 0f, boar.PatrolDistance);
        Assert.Equal(SceneSetups.GroundHeight, boar.destPoint.y);
        Seconds(1f);
        Assert.NotEqual(start, boar.transform.position);
        Assert.Equal(SceneSetups.GroundHeight, boar.transform.position.y);

        // The deer never fights: hit, it runs from the player.
        var deer = Find<SmartAIGroup>("DeerGroup").Ai[0];
        Wield(AllItems.MakeshiftStoneAxe);
        Stand(deer.transform.position + new Vector3(1.5f, 0f, 0f), 270f, 40f);
        Tap();
        SwingLands();
        Assert.True(deer.Health.CurrentValue < deer.Health.MaxValue);
        Assert.True(RunUntil(() => deer.CheckState(SmartAI.States.Run), 90));
        Assert.True(RunUntil(() => Vector3.Distance(deer.transform.position, Player.transform.position) > 6f, 300));
        Assert.Equal(SceneSetups.GroundHeight, deer.transform.position.y);
    }

    [Fact]
    public void ABoarThatChasesTooFarFromItsNestGivesUpHealsAndGoesHome()
    {
        StartNewGame();
        var boar = FirstBoar();
        StandBy(boar, 4f);
        boar.GetDamage(20, DamageType.Animal, Player.transform);
        Assert.True(RunUntil(() => boar.CheckState(SmartAI.States.Attack), 90));

        Player.transform.position = Nest.transform.position + new Vector3(0f, 0f, Nest.patrolDistance + 10f);
        Assert.True(RunUntil(() => boar.CheckState(SmartAI.States.Evade), 90));
        Assert.Equal(boar.Health.MaxValue, boar.Health.CurrentValue);
        Assert.Null(boar.TargetObject);
        Assert.True(RunUntil(() => !boar.CheckState(SmartAI.States.Evade), 900));
        Assert.InRange(Vector3.Distance(boar.transform.position, Nest.transform.position), 0f, 10f);
    }

    [Fact]
    public void ANestsAnimalsAreSavedAndLoadedBack()
    {
        StartNewGame();
        var boar = FirstBoar();
        // The player stands across the island, out of the boar's way (it would fight the player instead of patrolling).
        Player.transform.position = new Vector3(10f, SceneSetups.GroundHeight, 10f);
        // Saved grown (a point of health each half minute) at full health, and turning toward its next point.
        Assert.True(RunUntil(() => boar.CheckState(SmartAI.States.Rotation), 3600));
        float health = boar.Health.MaxValue;
        Assert.Equal(health, boar.Health.CurrentValue);
        var position = boar.transform.position;

        SaveAndLoad();

        var loaded = Assert.Single(Nest.Ai);
        Assert.NotSame(boar, loaded);
        Assert.Equal(position, loaded.transform.position);
        // It grows once as it comes back.
        Assert.Equal(health + 1, loaded.Health.MaxValue);
        Assert.Equal(loaded.Health.MaxValue, loaded.Health.CurrentValue);
        Assert.Same(Nest, loaded.spawnSpot);
        // Its point was not saved: it finds a new one of its patrol.
        Assert.True(RunUntil(() => loaded.CheckState(SmartAI.States.Patrol), 150));
        Assert.InRange(Vector3.Distance(loaded.destPoint, Nest.transform.position), 0f, loaded.PatrolDistance);
    }
}

/// <summary>Steps the creature, pet and craft tests share.</summary>
