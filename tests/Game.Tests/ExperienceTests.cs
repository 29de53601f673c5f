/*
 * Tests experience: items dropped by a tree raise it, and raising it directly moves the player up
 * levels. This grows the bag and reports the level through events and the HUD.
 */
using GameItems;
using Xunit;

/// <summary>Experience and levels.</summary>
public class ExperienceTests : GameSceneTest
{
    [Fact]
    public void DropsGiveExperience()
    {
        StartNewGame();
        var tree = Find<EnvironmentItemSource>("Tree_01");

        // Damaged directly, with no tool or tap, so only the drops add experience.
        tree.GetDamage(20, DamageType.Tree, Player.transform);

        // Each dropped item gives its GetExp (wood and leaves: 1) a unit.
        int wood = Count(AllItems.Wood), leaves = Count(AllItems.Leaves);
        Assert.Equal(1, wood);
        Assert.Equal(wood + leaves, PlayerStats.experience);
    }

    [Fact]
    public void LevellingUpGrowsTheBagAndReportsTheLevel()
    {
        StartNewGame();
        int capacity = InventoryDB.InventoryCapacity;
        Assert.Equal(1, PlayerStats.GetCurrentLevel());
        int levelUps = 0;
        // Subscribed before the change so that every level-up is counted.
        PlayerStats.onPlayerLevelUp += () => levelUps++;

        PlayerStats.experience += 60;

        // 60 points pass level 2 (23) and level 3 (about 48), each reported once.
        Assert.Equal(3, PlayerStats.GetCurrentLevel());
        Assert.Equal(2, levelUps);
        // The two levels together grow the bag by one slot.
        Assert.Equal(capacity + 1, InventoryDB.InventoryCapacity);
        Assert.Equal("3", Events.GetEventValue("GetLevel"));
        Assert.True(Events.IsEventExist("GetLevel3"));
        Assert.Equal("3", Hud.levelText.text);
    }
}
