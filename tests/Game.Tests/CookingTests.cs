/*
 * Exercises cooking at a pot built from the bag. A cook request, from the cooking panel or from
 * EventManager.OnCookButton, turns meat into roasted meat only while CraftManager.nearestPot
 * points at a pot that has enough warmth. BuildFireAndStandByThePot places a cooking fire and
 * moves the player beside it, and later steps depend on that closeness. The tests then vary the
 * pot's Warm value, whether the fire burns, and how far away the player stands.
 */
using System.Linq;
using FenlaZa;
using GameEvents;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Cooking at the pot of a built cooking fire (EventManager.onCookButton -> CraftManager.CookButton).</summary>
public class CookingTests : GameSceneTest
{
    /// <summary>Builds a cooking fire from the bag and stands the player by its pot.</summary>
    static CookingPot BuildFireAndStandByThePot()
    {
        Give(AllItems.CookingFire, 1);
        var fire = StartPlacing(AllItems.CookingFire);
        Find<Button>("AcceptPlace").onClick.Invoke();
        // The player stands 1.5 units from the fire along x, and two frames pass before the pot is
        // read. The tests then expect that pot as CraftManager.nearestPot.
        Player.transform.position = fire.transform.position + new Vector3(1.5f, 0f, 0f);
        Frames(2);
        return fire.GetComponentInChildren<CookingPot>();
    }

    /// <summary>The cooking panel: its dishes, the one clicked, then the cook button.</summary>
    static void Cook(AllItems dish)
    {
        Find<Button>("Cooking").onClick.Invoke();
        // Picks the panel slot whose first item id equals the dish. First throws if the panel
        // lists no such dish.
        Object.FindObjectsOfType<CookingSlot>().First(s => s.items[0].id == (int)dish).GetComponent<Button>().onClick.Invoke();
        Find<Button>("Cook").onClick.Invoke();
    }

    [Fact]
    public void MeatCookedAtAWarmPotBecomesRoastedMeatAndSpendsTheWarmth()
    {
        StartNewGame();
        var pot = BuildFireAndStandByThePot();
        Assert.Same(pot, CraftManager.nearestPot);
        Give(AllItems.Meat, 2);

        Cook(AllItems.RoastedMeat);

        Assert.Equal(1, Count(AllItems.Meat));
        Assert.Equal(1, Count(AllItems.RoastedMeat));
        // After one dish, the pot's Warm value and the Warm label both read 290.
        Assert.Equal(290f, pot.Warm.CurrentValue, 1);
        Assert.Equal("290", Find<Text>("Warm").text);
    }

    [Fact]
    public void APotCooksWhileItsFireBurnsAndWhileItsWarmthLastsOnceTheFireIsOut()
    {
        StartNewGame();
        var pot = BuildFireAndStandByThePot();
        Give(AllItems.Meat, 3);
        // With Warm at 5, the first cook request makes nothing. Six seconds of burning fire then
        // give enough warmth for one dish.
        pot.Warm.CurrentValue = 5f;

        EventManager.Instance.OnCookButton((int)AllItems.RoastedMeat);
        Assert.Equal(0, Count(AllItems.RoastedMeat));

        Seconds(6f);
        EventManager.Instance.OnCookButton((int)AllItems.RoastedMeat);
        Assert.Equal(1, Count(AllItems.RoastedMeat));
        Assert.Equal(2, Count(AllItems.Meat));

        // The player puts the fire out (the use button by it): the pot's warmth cooks one more dish, then it stays cold.
        var fire = pot.GetComponentInParent<GameFire>();
        // The same use button puts the fire out here and lights it again further down.
        Hud._playerControls.use.GetComponent<Button>().onClick.Invoke();
        Seconds(1.5f);
        Assert.False(fire.IsFire);
        // With the fire out and Warm at 15, one dish cooks and leaves 5. Six seconds later 5 is
        // still too little, so the count stays at 2 and Warm has not risen.
        pot.Warm.CurrentValue = 15f;
        EventManager.Instance.OnCookButton((int)AllItems.RoastedMeat);
        Assert.Equal(2, Count(AllItems.RoastedMeat));
        Seconds(6f);
        EventManager.Instance.OnCookButton((int)AllItems.RoastedMeat);
        Assert.Equal(2, Count(AllItems.RoastedMeat));
        Assert.Equal(5f, pot.Warm.CurrentValue, 1);

        // Lit again, the fire warms the pot.
        Hud._playerControls.use.GetComponent<Button>().onClick.Invoke();
        Seconds(1.5f);
        Assert.True(fire.IsFire);
        Seconds(6f);
        EventManager.Instance.OnCookButton((int)AllItems.RoastedMeat);
        Assert.Equal(3, Count(AllItems.RoastedMeat));
    }

    [Fact]
    public void AwayFromThePotNothingCooksAndTheCraftTabIsOffered()
    {
        StartNewGame();
        var pot = BuildFireAndStandByThePot();
        Give(AllItems.Meat, 1);
        // Standing ten units from the pot clears nearestPot after two frames, so the cook request
        // leaves the meat untouched.
        Player.transform.position = pot.transform.position + new Vector3(10f, 0f, 0f);
        Frames(2);
        Assert.Null(CraftManager.nearestPot);

        EventManager.Instance.OnCookButton((int)AllItems.RoastedMeat);

        Assert.Equal(1, Count(AllItems.Meat));
        Assert.Equal(0, Count(AllItems.RoastedMeat));
        // Pressing Action afterwards shows PlayerTabs[3], the tab this test's name calls the craft
        // tab.
        Assert.True(Boot.Press("Action"));
        Assert.True(Hud.PlayerTabs[3].activeSelf);
    }
}
