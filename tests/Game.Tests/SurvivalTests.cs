/*
 * Checks the player's survival stats in a fresh game. The tests cover their timed fall and HUD
 * fills, starvation damage, armour cutting damage, and death with its game-over panel, revive and
 * exit. They also cover eating and pet feeding from the item panel. Stats are set to known values
 * first, so each change can be compared exactly.
 */
using GameEvents;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The survival stats, eating and drinking.</summary>
public class SurvivalTests : GameSceneTest
{
    [Fact]
    public void StatsFallOnceASecondAndTheHudShowsThem()
    {
        StartNewGame();
        float eat = Player.Eat.CurrentValue, water = Player.Water.CurrentValue, madness = Player.Madness.CurrentValue;

        // 3.5 seconds holds 3 or 4 ticks depending on when the first one falls, so the checks
        // below use whatever count was measured.
        Seconds(3.5f);

        // Calm and without a pet: food and water lose 1 a tick, sanity 2.
        float ticks = eat - Player.Eat.CurrentValue;
        Assert.InRange(ticks, 3, 4);
        Assert.Equal(ticks, water - Player.Water.CurrentValue);
        Assert.Equal(2 * ticks, madness - Player.Madness.CurrentValue);
        // The fill shown by the HUD matches the stat's percentage to three decimal places.
        Assert.Equal(Player.Eat.Percents, Hud.eatFill.fillAmount, 3);
        Assert.Equal(Player.Madness.Percents, Hud.madnessFill.fillAmount, 3);
    }

    [Fact]
    public void StarvingHurtsAndSaysSo()
    {
        StartNewGame();
        Player.Eat.CurrentValue = 0;
        float health = Player.Health.CurrentValue;

        // 1.2 seconds is enough time for at least one tick at zero food.
        Seconds(1.2f);

        Assert.True(Player.Health.CurrentValue < health);
        Assert.Equal(Localization.GetTip("Im so hungry"), Find<Text>("TipText").text);
    }

    [Fact]
    public void ArmourCutsDamageAndDeathShowsTheGameOverPanelWhoseVideoRevives()
    {
        StartNewGame();
        Give(AllItems.LeatherSuit, 1);
        EventManager.Instance.OnEquip((int)AllItems.LeatherSuit);
        float health = Player.Health.CurrentValue;

        Player.GetDamage(20);

        // The suit takes 10% off: 18 of 20.
        Assert.Equal(health - 18, Player.Health.CurrentValue, 3);
        Assert.False(Hud.gameOverPanel.activeSelf);

        // Moving the player away first means the later equality with spawnPlace shows a real move
        // back.
        Player.transform.position += new Vector3(3f, 0f, 0f);
        Player.GetDamage(500);

        Assert.True(Hud.gameOverPanel.activeSelf);
        // Time scale 0 means the game is paused while the panel is up.
        Assert.Equal(0f, Time.timeScale);

        // A rewarded video brings the player back at the spawn with full stats.
        Assert.True(RunUntil(() => SingletonMonoBehaviour<Advertise.AdvertiseService>.Instance.IsRewardVideoLoaded, 900));
        Assert.True(Boot.Press("Revive"));
        Assert.True(RunUntil(() => !Hud.gameOverPanel.activeSelf));
        Assert.Equal(100, Player.Health.CurrentValue);
        Assert.Equal(Player.spawnPlace, Player.transform.position);
        Assert.Equal(1f, Time.timeScale);

        // Or the game goes back to the menu.
        Player.GetDamage(500);
        Assert.True(Boot.Press("ToMainMenu"));
        Assert.True(RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EatingFromTheItemPanelRaisesStatsAndTakesOneItem()
    {
        StartNewGame();
        Give(AllItems.Banana, 2);
        // Starting from 500 makes the banana's gain read exactly as 515 and 505.
        Player.Eat.CurrentValue = 500;
        Player.Water.CurrentValue = 500;

        OpenSlot(AllItems.Banana);
        Button(ItemDescription.Instance, "_eatButton").onClick.Invoke();

        // A banana: +15 food, +5 water.
        Assert.Equal(515, Player.Eat.CurrentValue);
        Assert.Equal(505, Player.Water.CurrentValue);
        Assert.Equal(1, Count(AllItems.Banana));
        // The eat event records the eaten item's id as a string.
        Assert.Equal(((int)AllItems.Banana).ToString(), Events.GetEventValue("Eat"));
    }

    [Fact]
    public void FeedingThePetFromTheItemPanelFillsItsHungerAndTakesOneItem()
    {
        StartNewGame();
        // The first boar of island_1000's nest becomes the pet.
        Player.ChooseTamedBeast(FirstBoar());
        Player.BeastHunger.CurrentValue = 100;
        Give(AllItems.PetFeed, 2);

        OpenSlot(AllItems.PetFeed);
        Button(ItemDescription.Instance, "_feedButton").onClick.Invoke();

        // One feed raises the pet's hunger from 100 to 150.
        Assert.Equal(150, Player.BeastHunger.CurrentValue);
        Assert.Equal(1, Count(AllItems.PetFeed));
        Assert.Equal(((int)AllItems.PetFeed).ToString(), Events.GetEventValue("Feed"));
    }
}
