/*
 * Drives the in-game shop through its UI the way a player would, starting from a new game with the
 * shop open. Each test tops up gold through Wallet, picks a tile, confirms with the "Action"
 * button, and then checks gold, inventory counts or the capacity bonus. Gold is read back from
 * Wallet. Carried counts are summed from the inventory records, so a purchase is measured as a
 * change from a baseline taken before buying.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameSceneTest
{
    static int Gold { get { return Wallet.GetCurrency(Wallet.GOLD_PREFS_NAME); } }

    static int Carried(string item)
    {
        // The name is turned into an id first because inventory records are matched by id, not by
        // name.
        int id = BalanceManager.NameToId(item);
        // The counts of every record with this id are summed, so an item held in several records
        // is counted whole; an item that is not held gives 0.
        return InventoryDB.inventoryDB.GetTable<InventoryDB_Record>().Where(r => r.id == id).Sum(r => r.count);
    }

    static ShopSlot Slot(string name)
    {
        // First throws if no tile on screen has this name, so a missing tile fails the test at the
        // lookup.
        return Object.FindObjectsOfType<ShopSlot>().First(s => s.Name.text == name);
    }

    /// <summary>Clicks the shop tile.</summary>
    static void Buy(string name)
    {
        Slot(name).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>The names of the shop tiles on screen (the shown tab's), in order.</summary>
    static string Tiles()
    {
        // Sorting by name makes the result independent of the order FindObjectsOfType returns. A
        // tab with no tiles gives "".
        return string.Join(",", Object.FindObjectsOfType<ShopSlot>().Select(s => s.Name.text).OrderBy(n => n));
    }

    void OpenTheShop()
    {
        StartNewGame();
        Assert.True(Boot.Press("Shop"));
        // Two frames run after the press before any tile is looked up.
        Frames(2);
    }

    [Fact]
    public void GoldBuysAShopItemOrAStatRefillAfterConfirming()
    {
        OpenTheShop();
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 150);
        int wood = Carried("Wood");

        // Clicking the tile only opens the confirmation; gold is unchanged until "Action" is
        // pressed.
        Buy("Wood");
        Assert.Equal(150, Gold);
        Assert.True(Boot.Press("Action"));
        // Wood costs 20 here: 150 − 20 = 130, and the purchase adds 10 wood.
        Assert.Equal(130, Gold);
        Assert.Equal("130", Find<Text>("Gold").text);
        Assert.Equal(wood + 10, Carried("Wood"));

        // A stat described in the bag is refilled for 100.
        PlayerStats.instance.Health.CurrentValue = 40;
        // The refill is reached from the bag, not the shop: close the shop, open the bag, select
        // the health stat, then Refresh and confirm.
        Assert.True(Boot.Press("CloseShop"));
        Assert.True(Boot.Press("Bag"));
        Assert.True(Boot.Press("StatHealth"));
        Assert.True(Boot.Press("Refresh"));
        Assert.True(Boot.Press("Action"));
        Assert.Equal(100, PlayerStats.instance.Health.CurrentValue);
        // 130 − 100 for the refill leaves 30 on the HUD.
        Assert.Equal("30", Find<Text>("Gold").text);

        // The explorer's set, bought once, is in the bag once after a load; a new game gets it back.
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 270);
        Assert.True(Boot.Press("CloseBag"));
        Assert.True(Boot.Press("Shop"));
        Assert.True(Boot.Press("ShopWeapon"));
        // The bow count is taken as a baseline so the purchase is measured as exactly one more
        // bow.
        int bows = Carried("MakeshiftWoodenBow");
        Buy("Explorer's set");
        Assert.True(Boot.Press("Action"));
        Assert.Equal(bows + 1, Carried("MakeshiftWoodenBow"));
        SaveAndLoad();
        Assert.Equal(bows + 1, Carried("MakeshiftWoodenBow"));
        LevelLoader.LoadLevel("MainMenu");
        Assert.True(RunUntil(() => Boot.Press("NewGame")));
        Assert.True(Boot.Press("Play"));
        Assert.True(RunUntil(() => Boot.Press("Skip")));
        Assert.True(RunUntil(() => Boot.Press("SettingsOk"), 900));
        // After the new game these are exact counts, not offsets from the earlier baseline.
        Assert.Equal(1, Carried("MakeshiftWoodenBow"));
        Assert.Equal(20, Carried("MakeshiftWoodenArrows"));
    }

    [Fact]
    public void ADiscountLowersThePriceAndTooLittleGoldBuysNothing()
    {
        OpenTheShop();
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 30);
        int bonus = PlayerStats.instance.CapacityBonus;

        Assert.True(Boot.Press("ShopOthers"));
        Buy("Bag");
        // With 30 gold the confirm press fails, and neither gold nor the capacity bonus changes.
        Assert.False(Boot.Press("Action"));
        Assert.Equal(30, Gold);
        Assert.Equal(bonus, PlayerStats.instance.CapacityBonus);

        // Leather costs 40 less 25 % (on the sale tab too).
        Assert.True(Boot.Press("ShopSale"));
        Buy("Leather");
        Assert.True(Boot.Press("Action"));
        // 40 less 25 % is 30, which spends the 30 gold exactly.
        Assert.Equal(0, Gold);
    }

    [Fact]
    public void ABagWidensTheInventory()
    {
        OpenTheShop();
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 100);
        int bonus = PlayerStats.instance.CapacityBonus;
        Assert.True(Boot.Press("ShopOthers"));
        Buy("Bag");
        Assert.True(Boot.Press("Action"));
        // At a price of 100, the bag adds 5 to the capacity bonus.
        Assert.Equal(bonus + 5, PlayerStats.instance.CapacityBonus);
        Assert.Equal(0, Gold);
    }

    [Fact]
    public void TheShopShowsOneTabAtATimeAndTheNotEnoughMoneyStoreButtonOpensItsCoins()
    {
        OpenTheShop();
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 10);
        Assert.Equal("10", Find<Text>("ShopGold").text);
        // The shop opens on the resources tab.
        Assert.Equal("Leather,Stone,Wood", Tiles());
        // Each pair is a tab button and the exact, sorted tiles it must show; the armor tab shows
        // none.
        foreach (var (tab, tiles) in new[] { ("ShopArmor", ""), ("ShopWeapon", "Explorer's set"), ("ShopFood", "Relagzin"),
            ("ShopOthers", "Bag"), ("ShopSale", "Leather"), ("ShopResources", "Leather,Stone,Wood") })
        {
            Assert.True(Boot.Press(tab));
            Assert.Equal(tiles, Tiles());
        }

        // Wood costs 20: the dialog offers the store, whose button opens the shop on the coins (the store's products).
        Buy("Wood");
        Assert.True(Boot.Press("Store"));
        Assert.True(Hud.IsMarketActive());
        Assert.True(Find<Toggle>("ShopCoins").isOn);
        Assert.Equal("", Tiles());
        // The coins tab shows no ShopSlot tiles, only three BillingItem products.
        Assert.Equal(3, Object.FindObjectsOfType<BillingItem>().Length);
    }
}
