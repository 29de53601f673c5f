/*
 * Drives CraftManager through the craft tab. Pick opens the tab, rebuilds it on all recipes and
 * clicks one item's slot, and the Craft, MultiplierUp, CancelCraft and SkipCraftForGold buttons
 * then act on that selection. Craft takes the ingredients at once, from the bag first and then
 * from the chests, and the item only arrives once IsCrafting turns false. When ingredients are
 * short, an Action press buys the missing ones with gold. The tests also cover a recipe locked
 * behind a work table and a craft that keeps its progress through SaveAndLoad.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Crafting in the craft tab (CraftManager), with ingredients from the bag, the chests or the shop.</summary>
public class CraftingTests : GameSceneTest
{
    static CraftManager Craft => CraftManager.instance;

    /// <summary>Opens the craft tab (the HUD's button) on all recipes and clicks the item's slot.</summary>
    static CraftSlot Pick(AllItems item)
    {
        Press("Crafting");
        var all = Find<Toggle>("CraftAll");
        // Turning CraftAll off and then on makes the toggle report a change even when it was
        // already on, so the list shows every recipe on each call.
        all.isOn = false;
        all.isOn = true;
        // First throws when no slot's first item matches, so the item must be among the listed
        // recipes.
        var slot = Object.FindObjectsOfType<CraftSlot>().First(s => s.items[0].id == (int)item);
        slot.GetComponent<Button>().onClick.Invoke();
        return slot;
    }

    static void Press(string button) { Find<Button>(button).onClick.Invoke(); }

    [Fact]
    public void CraftingAnAxeTakesItsIngredientsRunsTheTimerAndAddsTheAxe()
    {
        StartNewGame();
        Give(AllItems.Wood, 3);
        Give(AllItems.Stone, 1);
        Pick(AllItems.MakeshiftStoneAxe);
        // Maps each recipe slot's item to its count label, which gives the axe's recipe of 2 wood
        // and 1 stone.
        var recipe = Object.FindObjectsOfType<RecepieSlot>().ToDictionary(s => (AllItems)s.items[0].id, s => s.countText.text);
        Assert.Equal("2", recipe[AllItems.Wood]);
        Assert.Equal("1", recipe[AllItems.Stone]);

        Press("Craft");
        Assert.True(Craft.IsCrafting);
        // The ingredients leave when the craft starts: 3 wood less 2 leaves 1. Four seconds in,
        // the axe has still not appeared.
        Assert.Equal(1, Count(AllItems.Wood));
        Assert.Equal(0, Count(AllItems.Stone));
        Seconds(4f);
        Assert.Equal(0, Count(AllItems.MakeshiftStoneAxe));

        Assert.True(RunUntil(() => !Craft.IsCrafting, 60));
        Assert.Equal(1, Count(AllItems.MakeshiftStoneAxe));
        Assert.EndsWith("craft completed!", Find<Text>("TipText").text);
        // The CompleteCraft event, keyed by the item id, records the value 1.
        Assert.Equal("1", Events.GetEventValue("CompleteCraft" + (int)AllItems.MakeshiftStoneAxe));
    }

    [Fact]
    public void AMissingIngredientIsOfferedForGoldAndOnceBoughtTheItemCrafts()
    {
        StartNewGame();
        Give(AllItems.Wood, 2);
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 1);
        Pick(AllItems.MakeshiftStoneAxe);

        // One stone at the shop's 20 gold for 10: 2 gold; 1 is not enough.
        Press("Craft");
        Assert.False(Craft.IsCrafting);
        // With only 1 gold the Action press still returns true but buys nothing, so gold stays at
        // 1 and no stone arrives.
        Assert.True(Boot.Press("Action"));
        Assert.Equal(1, Wallet.Gold);
        Assert.Equal(0, Count(AllItems.Stone));

        // Topped up to 10 gold, the stone costs 2 and leaves 8.
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 9);
        Press("Craft");
        Assert.True(Boot.Press("Action"));
        Assert.Equal(8, Wallet.Gold);
        Assert.Equal(1, Count(AllItems.Stone));

        Press("Craft");
        Assert.True(Craft.IsCrafting);
        Assert.True(RunUntil(() => !Craft.IsCrafting, 300));
        Assert.Equal(1, Count(AllItems.MakeshiftStoneAxe));
        Assert.Equal(0, Count(AllItems.Wood));
    }

    [Fact]
    public void IngredientsBoughtForACraftOfTwoAreEnoughForBoth()
    {
        StartNewGame();
        Give(AllItems.Wood, 4);
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 4);
        Pick(AllItems.MakeshiftStoneAxe);
        // MultiplierUp sets a batch of 2. The 4 wood cover it, but the shortfall doubles to two
        // stones, which cost all 4 gold.
        Press("MultiplierUp");

        // Two stones at 2 gold each.
        Press("Craft");
        Assert.True(Boot.Press("Action"));
        Assert.Equal(0, Wallet.Gold);
        Assert.Equal(2, Count(AllItems.Stone));

        Press("Craft");
        Assert.True(Craft.IsCrafting);
    }

    [Fact]
    public void IngredientsShortInTheBagAreTakenFromTheChests()
    {
        StartNewGame();
        Give(AllItems.Wood, 1);
        Give(AllItems.Stone, 1);
        // Four wood go into chest storage. The craft needs 2, so it takes the bag's single wood
        // and one from the chests, which leaves 3 there.
        InventoryDB.inventoryDB.AddItemToChest((int)AllItems.Wood, 4, 1, 10);
        Pick(AllItems.MakeshiftStoneAxe);

        Press("Craft");

        Assert.True(Craft.IsCrafting);
        Assert.Equal(0, Count(AllItems.Wood));
        Assert.Equal(3, InventoryDB.inventoryDB.GetItemInChests((int)AllItems.Wood));
    }

    [Fact]
    public void CancellingACraftOfTwoGivesBothSetsOfIngredientsBack()
    {
        StartNewGame();
        Give(AllItems.Wood, 4);
        Give(AllItems.Stone, 2);
        Pick(AllItems.MakeshiftStoneAxe);
        Press("MultiplierUp");
        Assert.Equal("2", Find<Text>("Multiplier").text);

        Press("Craft");
        Assert.Equal(0, Count(AllItems.Wood));
        // Cancelling returns all 4 wood and 2 stone of the batch. The CancelCraft event records 2,
        // the multiplier at the time, and eleven seconds later no axe has arrived.
        Press("CancelCraft");

        Assert.False(Craft.IsCrafting);
        Assert.Equal(4, Count(AllItems.Wood));
        Assert.Equal(2, Count(AllItems.Stone));
        Assert.Equal("2", Events.GetEventValue("CancelCraft" + (int)AllItems.MakeshiftStoneAxe));
        Seconds(11f);
        Assert.Equal(0, Count(AllItems.MakeshiftStoneAxe));
    }

    [Fact]
    public void SkippingACraftForGoldFinishesItAtOnce()
    {
        StartNewGame();
        Give(AllItems.Wood, 2);
        Give(AllItems.Stone, 1);
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 7);
        Pick(AllItems.MakeshiftStoneAxe);
        Press("Craft");

        // Skipping with 7 gold costs 5 and leaves 2, and the axe is in the bag within three
        // frames.
        Press("SkipCraftForGold");
        Assert.True(Boot.Press("Action"));
        Assert.Equal(2, Wallet.Gold);
        Frames(3);

        Assert.False(Craft.IsCrafting);
        Assert.Equal(1, Count(AllItems.MakeshiftStoneAxe));
    }

    [Fact]
    public void ARecipeThatNeedsAWorkbenchIsLockedUntilOneIsBuilt()
    {
        StartNewGame();
        Give(AllItems.Leather, 2);
        // Without a work table the slot cannot be clicked, and calling CraftItem directly still
        // starts nothing. The lock therefore lies in CraftManager and not only in the button.
        Assert.False(Pick(AllItems.LeatherHat).GetComponent<Button>().interactable);
        Craft.CraftItem((int)AllItems.LeatherHat, 1);
        Assert.False(Craft.IsCrafting);
        Press("CloseBag");

        Give(AllItems.WorkTable, 1);
        StartPlacing(AllItems.WorkTable);
        Find<Button>("AcceptPlace").onClick.Invoke();

        // Once a work table is placed, the same slot can be clicked and the craft takes both
        // pieces of leather.
        Assert.True(Pick(AllItems.LeatherHat).GetComponent<Button>().interactable);
        Press("Craft");
        Assert.True(Craft.IsCrafting);
        Assert.Equal(0, Count(AllItems.Leather));
    }

    [Fact]
    public void ACraftUnderWaySavedWithTheGameFinishesAfterLoading()
    {
        StartNewGame();
        Give(AllItems.Wood, 2);
        Give(AllItems.Stone, 1);
        Pick(AllItems.MakeshiftStoneAxe);
        Press("Craft");
        // Two seconds into the craft the game is saved and loaded. The craft is still running with
        // progress between 0.3 and 0.9, and it finishes without handing the wood back.
        Seconds(2f);

        SaveAndLoad();

        Assert.True(Craft.IsCrafting);
        Assert.InRange(Craft.CraftProgress, 0.3f, 0.9f);
        Assert.True(RunUntil(() => Count(AllItems.MakeshiftStoneAxe) == 1, 150));
        Assert.Equal(0, Count(AllItems.Wood));
    }
}
