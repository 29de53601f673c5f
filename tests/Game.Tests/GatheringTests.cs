/*
 * Checks gathering in a new game: a tap that picks up a banana only after the attack mode is
 * switched, and a tree that yields wood on each hit until it is felled.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Gathering and pickup.</summary>
public class GatheringTests : GameSceneTest
{
    [Fact]
    public void InPeacefulModeATapPicksUpTheBananaInSight()
    {
        StartNewGame();
        var banana = Find<DB_Core>("Banana");
        // East of it, looking down at it.
        Player.transform.position = banana.transform.position + new Vector3(1.5f, 0f, 0f);
        // Yaw 270 faces west toward the banana, and _camV gets the same downward pitch as the rig.
        CameraSetup.Instance.transform.rotation = Quaternion.Euler(47f, 270f, 0f);
        Control.ThirdPersonUserControl.instance._camV = 47f;
        Frames(2);
        Assert.True(Hud._playerControls.use.activeSelf);

        // The player starts aggressive: a tap swings at what is in sight.
        Tap();
        Seconds(1f);
        Assert.Equal(0, Count(AllItems.Banana));

        // After the mode switch, the same tap picks the banana up into the bag and the item log.
        Assert.True(Boot.Press("Aggressive"));
        Tap();
        Seconds(1f);

        Assert.Equal(1, Count(AllItems.Banana));
        Assert.False(banana.gameObject.activeInHierarchy);
        Assert.Contains(ItemsLogManager.instance.GetComponentsInChildren<LoggingSlot>(), s => s.items[0].id == (int)AllItems.Banana);
    }

    [Fact]
    public void ATreeDropsWoodAsItIsCutAndAFelledTreeWaitsToRespawn()
    {
        StartNewGame();
        var tree = Find<EnvironmentItemSource>("Tree_01");
        var top = tree.GetComponent<ReCombine>().treeTopGO;

        for (int hit = 1; hit <= 4; hit++)
        {
            tree.GetDamage(20, DamageType.Tree, Player.transform);
            Assert.Equal(hit, Count(AllItems.Wood));
            // Each 20-point hit gives one wood; after the third, health is 100 − 60 = 40 and three
            // wood are held.
            Assert.Equal(100 - 20 * hit, tree.Health.CurrentValue);
        }
        // The fifth hit brings health to 0: five wood, the top hidden, and the tree's id recorded
        // as deactivated.
        tree.GetDamage(20, DamageType.Tree, Player.transform);

        Assert.Equal(5, Count(AllItems.Wood));
        Assert.False(top.activeSelf);
        Assert.True(LocationManager_v2.instance.CheckDeactivated(tree.UniqueId));
    }
}
