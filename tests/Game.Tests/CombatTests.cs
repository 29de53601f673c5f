using GameEvents;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Combat and tools, from a tap on the screen in aggressive mode.</summary>
public class CombatTests : GameSceneTest
{
    [Fact]
    public void ATapCutsTheTreeInSightAndWearsTheToolWhileTheCrosshairLocksOnlyOnACreature()
    {
        StartNewGame();
        Wield(AllItems.MakeshiftStoneAxe);
        var crosshair = CrossHairIndicator.Instance;
        var marker = (Transform)crosshair.Get("root");
        Stand(Player.transform.position, 180f, -45f);
        Assert.Equal(CrossHairIndicator.CrossHairStates.Empty, crosshair.state);
        var tree = Find<EnvironmentItemSource>("Tree_01");
        Stand(tree.transform.position - new Vector3(1.5f, 0f, 0f), 90f);

        Tap();
        Assert.True(Anim.GetBool("Attack"));
        SwingLands();

        // Base 1 + the axe's 20, of the tree's own type: full damage; the right target wears the axe by 2.
        Assert.Equal(100 - 21, tree.Health.CurrentValue);
        Assert.Equal(98, EquipSystem.Instance.equipedItemDurability);
        Assert.Equal(1, Count(AllItems.Wood));
        Assert.True(Interface_TargetInfo.instance.Get("_panel") is GameObject panel && panel.activeSelf);
        Assert.Equal(CrossHairIndicator.CrossHairStates.CanAttack, crosshair.state);
        Assert.Equal(Vector3.zero, marker.localPosition);

        // A torch scorches the tree, wears by the hit, and the next tap swings again.
        Wield(AllItems.Torch);
        Tap();
        SwingLands();
        Assert.Equal(100 - 21 - 3, tree.Health.CurrentValue);
        Assert.True(EquipSystem.Instance.equipedItemDurability <= 50 - 4);
        Tap();
        Assert.True(Anim.GetBool("Attack"));
        SwingLands();

        // A creature in sight: the crosshair's marker follows it.
        Wield(AllItems.MakeshiftStoneAxe);
        var boar = FirstBoar();
        Stand(boar.transform.position + new Vector3(1.5f, 0f, 0f), 270f, 40f);
        Assert.Equal(CrossHairIndicator.CrossHairStates.CanAttack, crosshair.state);
        Assert.NotEqual(Vector3.zero, marker.localPosition);
    }

    [Fact]
    public void ABucketDippedInTheLakeTakesFreshWater()
    {
        StartNewGame();
        Wield(AllItems.Bucket);
        var lake = Find<BoxCollider>("Lake");
        Stand(lake.transform.position + new Vector3(0f, -0.05f, -0.5f), 0f, 80f);

        Tap();
        SwingLands();

        Assert.Equal(1, Count(AllItems.FreshWater));
        Assert.Equal(0, EquipSystem.Instance.equipedItemDurability);
    }

    [Fact]
    public void ARodCastIntoWaterStartsFishingAndAFishCanBeCaughtTwice()
    {
        StartNewGame();
        Wield(AllItems.CaneFishingRod);
        Give(AllItems.Hook, 5);
        EventManager.Instance.OnEquip((int)AllItems.Hook);
        var lake = Find<BoxCollider>("Lake");
        Stand(lake.transform.position + new Vector3(0f, -0.05f, -3f), 0f, 30f);
        bool? caught = null;
        EventManager.Instance.onFinishFishing += ok => caught = ok;

        for (int fish = 1; fish <= 2; fish++)
        {
            caught = null;
            bool started = false;
            EventManager.Instance.onStartFishing += () => started = true;
            Tap();
            Assert.True(RunUntil(() => started, 90), "cast " + fish);
            // The bite comes within 6 s: hook it, then pull it out (the fishing panel's buttons).
            Assert.True(RunUntil(() => { Find<Button>("FishTap").onClick.Invoke(); Find<Button>("FishSwipe").onClick.Invoke(); return caught != null; }, 300));
            Assert.True(caught);
            Assert.Equal(fish, Count(AllItems.Fish));
            Seconds(1.5f);
        }
    }

    [Fact]
    public void ABowShotSpendsAnArrow()
    {
        StartNewGame();
        ReadyTheBow();

        Shoot();

        Assert.Equal(2, Count(AllItems.MakeshiftWoodenArrows));
        var arrow = Object.FindObjectOfType<ArrowScript>();
        Assert.NotNull(arrow);
        Assert.True(arrow.enabled);
        Assert.Null(arrow.transform.parent);
        // Shot into the open sky, it meets nothing and goes back to the pool.
        Seconds(15f);
        Assert.False(arrow.gameObject.activeSelf);
    }

    [Fact]
    public void AnArrowStopsAtWhatIsInItsWay()
    {
        StartNewGame();
        ReadyTheBow();
        // The arrow leaves the hand upward: a roof above the player is in its way.
        var roof = new GameObject("Roof").AddComponent<BoxCollider>();
        roof.size = new Vector3(10f, 1f, 10f);
        roof.transform.position = new Vector3(50f, SceneSetups.GroundHeight + 8f, 50f);

        Shoot();

        var arrow = Object.FindObjectOfType<ArrowScript>();
        Assert.True(RunUntil(() => !arrow.enabled, 60), "the arrow stops at the roof");
        Assert.True(arrow.transform.position.y < roof.transform.position.y);
    }

    /// <summary>The wooden bow in hand, 3 arrows equipped, the player standing on the island.</summary>
    static void ReadyTheBow()
    {
        Wield(AllItems.MakeshiftWoodenBow);
        Give(AllItems.MakeshiftWoodenArrows, 3);
        EventManager.Instance.OnEquip((int)AllItems.MakeshiftWoodenArrows);
        Stand(new Vector3(50f, SceneSetups.GroundHeight, 50f), 0f);
    }

    /// <summary>A tap, and the animation's arrow marker releases the arrow.</summary>
    static void Shoot()
    {
        Tap();
        Anim.SetFloat("ArrowMarker", 1f);
        Frames(2);
        SwingLands();
    }
}
