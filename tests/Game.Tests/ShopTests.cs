using System.Linq;
using GameItems;
using UnityEngine;
using Xunit;

public class ShopTests : GameSceneTest
{
    static int Gold { get { return Wallet.GetCurrency(Wallet.GOLD_PREFS_NAME); } }

    static int Carried(string item)
    {
        int id = BalanceManager.NameToId(item);
        return InventoryDB.inventoryDB.GetTable<InventoryDB_Record>().Where(r => r.id == id).Sum(r => r.count);
    }

    static ShopSlot Slot(string name)
    {
        return Object.FindObjectsOfType<ShopSlot>().First(s => s.Name.text == name);
    }

    void OpenTheShop()
    {
        StartNewGame();
        InterfaceController.Instance.SetActivePanel(4);
        Frames(2);
    }

    [Fact]
    public void GoldBuysAShopItemAfterConfirming()
    {
        OpenTheShop();
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 50);
        int wood = Carried("Wood");

        Slot("Wood").BuyThis();
        Assert.Equal(50, Gold);
        Assert.True(Boot.Press("Action"));
        Assert.Equal(30, Gold);
        Assert.Equal(wood + 10, Carried("Wood"));
    }

    [Fact]
    public void ADiscountLowersThePriceAndTooLittleGoldBuysNothing()
    {
        OpenTheShop();
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 30);
        int bonus = PlayerStats.instance.CapacityBonus;

        Slot("Bag").BuyThis();
        Assert.False(Boot.Press("Action"));
        Assert.Equal(30, Gold);
        Assert.Equal(bonus, PlayerStats.instance.CapacityBonus);

        // Leather costs 40 less 25 %.
        Slot("Leather").BuyThis();
        Assert.True(Boot.Press("Action"));
        Assert.Equal(0, Gold);
    }

    [Fact]
    public void ABagWidensTheInventory()
    {
        OpenTheShop();
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 100);
        int bonus = PlayerStats.instance.CapacityBonus;
        Slot("Bag").BuyThis();
        Assert.True(Boot.Press("Action"));
        Assert.Equal(bonus + 5, PlayerStats.instance.CapacityBonus);
        Assert.Equal(0, Gold);
    }
}
