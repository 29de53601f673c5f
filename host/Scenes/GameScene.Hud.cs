// GameScene's HUD controls: the buttons that open the player tabs, the coin shop with its tabs, tiles and the gold view,
// the rewarded-video buttons with the banner, the peaceful-mode toggle, the fast slots' tag, the stats' descriptions,
// the game-over buttons, the game menu (save slots, exit), the rate-us panel and the low-stat hints' way to the shop.
using System.Collections.Generic;
using Advertise;
using GameUI.Helper;
using GameUI.Misc;
using GameUI.RateUs;
using GameUI.Shop;
using HelperSystem;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>The stats the item description tells of, in the order of its _statsImages.</summary>
    static readonly string[] DescribedStats = { "Health", "Calm", "Thirst", "Hunger" };

    /// <summary>GameScene's part (called from its setup once the HUD stands): the HUD's controls and panels.</summary>
    static void HudControls(InterfaceController ui)
    {
        var canvas = ui.gameCanvas.transform;
        var hud = ui.panels[1].transform;

        // The tabs of the player canvas besides the bag (PlayerTabs: inventory, equipment, map, craft).
        foreach (var (name, tab) in new[] { ("Equipment", 1), ("Map", 2), ("Crafting", 3) })
            Btn(name, hud, () => ui.SetActiveTab(ui.PlayerTabs[tab]));

        // The coin shop: its tiles buy for gold, the product tiles (BillingItem) buy through billing; the gold view.
        // The HUD's Shop reports the shop's hint; the bag's "Button Gold" opens it too (the "not enough money"
        // dialog's store button and the stat hints press it).
        var shopPanel = ui.panels[4];
        Reporter(Btn("Shop", hud, () => ui.SetActivePanel(shopPanel)).gameObject, HelperEventType.OpenStore);
        var storeButton = Btn("Button Gold", ui.PlayerCanvas.transform, () => ui.SetActivePanel(shopPanel));
        Btn("CloseShop", shopPanel.transform, () => ui.SetActivePanel(1));
        var shop = shopPanel.GetComponentInChildren<ShopManager>(true);
        shop.resourcesPrefab.AddComponent<Button>();
        shop.resourcesPrefab.AddComponent<PersistentCall>().Set(shop.resourcesPrefab.GetComponent<ShopSlot>(), "BuyThis");
        shop.shopPrefab = GameObject.CreatePrefab("ProductSlot");
        var product = shop.shopPrefab.AddComponent<BillingItem>();
        product.Set("nameText", Label("Name", product)).Set("priceText", Label("Price", product))
            .Set("description", Label("Description", product)).Set("itemImage", Add<Image>("Icon", product));
        shop.shopPrefab.AddComponent<Button>();
        shop.shopPrefab.AddComponent<PersistentCall>().Set(product, "Purcase");
        var gold = Label("Gold", canvas);
        gold.gameObject.AddComponent<WalletUIController>().Set("_currencyText", gold);
        var shopGold = Label("ShopGold", shopPanel.transform);
        shopGold.gameObject.AddComponent<GoldUIView>().Set("_label", shopGold);

        // The shop's tabs (GameShopUIController on the panel): a toggle each in one group, showing one of the shop's
        // containers (the others hidden) in its scroll view; it opens on the resources.
        var shopUI = shopPanel.AddComponent<GameShopUIController>();
        var shopTabs = Add<ToggleGroup>("ShopTabs", shopPanel.transform);
        var tabs = new List<GameShopUIController.GameShopTab>();
        foreach (var (type, content, show) in new (GameShopUIController.ShopTabType, Transform, System.Action<Toggle>)[] {
            (GameShopUIController.ShopTabType.Resources, shop.resContainer, shopUI.Tgl_showResourceTab),
            (GameShopUIController.ShopTabType.Coins, shop.container, shopUI.Tgl_showCoinsTab),
            (GameShopUIController.ShopTabType.Armor, shop.armorContainer, shopUI.Tgl_showArmorTab),
            (GameShopUIController.ShopTabType.Weapon, shop.weaponContainer, shopUI.Tgl_showWeaponTab),
            (GameShopUIController.ShopTabType.Construction, shop.constructionContainer, shopUI.Tgl_showConstructionTab),
            (GameShopUIController.ShopTabType.Food, shop.foodContainer, shopUI.Tgl_showFoodTab),
            (GameShopUIController.ShopTabType.Others, shop.otherContainer, shopUI.Tgl_showOthersTab),
            (GameShopUIController.ShopTabType.Sale, shop.saleContrainer, shopUI.Tgl_showSaleTab) })
        {
            var toggle = Add<Toggle>("Shop" + type, shopTabs).Set("m_IsOn", type == GameShopUIController.ShopTabType.Resources);
            toggle.group = shopTabs;
            toggle.onValueChanged.AddListener(_ => show(toggle));
            content.gameObject.SetActive(false);
            tabs.Add(new GameShopUIController.GameShopTab { TabType = type, ToggleView = toggle,
                ActiveObjects = new List<GameObject> { content.gameObject }, Scroll = content.parent.parent.GetComponent<ScrollRectExtended>() });
        }
        shopUI.Set("_shopTabs", tabs).Set("_defaultTab", GameShopUIController.ShopTabType.Resources).Set("_coinsContentView", shop.container);

        // A low-stat hint, closed, opens the shop (the bag, then its shop button) on the food.
        Add<HelperUIStatsObserver>("HelperUIStatsObserver", canvas).Set("_backpackButton", Find(ui.gameCanvas, "Bag").GetComponent<Button>())
            .Set("_storeButton", storeButton).Set("_shopController", shopUI);

        // The banner that a rewarded skip or purchase of ingredients shows.
        var banner = Add<SimpleBanner>("SimpleBanner", canvas);
        banner.banner = Go("Banner", banner);
        banner.banner.SetActive(false);

        // Peaceful mode: a tap uses what is in sight instead of attacking (the player starts aggressive). The run
        // toggle shows that the character starts running.
        var mode = Add<Toggle>("Aggressive", hud).Set("m_IsOn", true);
        mode.onValueChanged.AddListener(Object.FindObjectOfType<UserControl>().SetAgresive);
        ui.runToggle.Set("m_IsOn", true);

        // The fast slots (on the canvas, so they hear the bag's quick slot button) are tagged: a click on one opens
        // the context menu, not the description.
        foreach (var slot in (InventorySlot[])Find(ui.gameCanvas, "FastSlots").GetComponent<FSManager>().Get("_slots"))
            slot.tag = "fastSlot";

        // The stats in the bag: a click describes one (with its refill for coins).
        var description = ui.InventroyTab.GetComponentInChildren<ItemDescription>(true);
        foreach (var stat in DescribedStats)
            Btn("Stat" + stat, ui.InventroyTab.transform, () => description.SetValuesDescription(stat));

        // Game over: a rewarded video brings the player back at the spawn, or the game goes back to the menu.
        AdBtn("Revive", ui.gameOverPanel.transform, AdvertiseService.RewardType.PLAYER_RESPAWN);
        var loader = Add<LevelLoader>("LevelLoader");
        Btn("ToMainMenu", ui.gameOverPanel.transform, () => loader.LoadLevelUnstatic("MainMenu"));

        // The game menu (panels[0]): a save slot for each slot the main menu lists (its picture the slot's
        // screenshot), and the exit to the main menu.
        var menu = ui.panels[0];
        Btn("Menu", hud, () => ui.SetActivePanel(menu));
        Btn("CloseMenu", menu.transform, () => ui.SetActivePanel(1));
        for (int i = 0; i < SaveSlots; i++)
        {
            int slot = i;
            Btn("Save" + i, menu.transform, () => SaveController.instance.SaveAll(slot)).gameObject.AddComponent<SaveSlot>().Set("_saveID", i);
        }
        Btn("ExitToMainMenu", menu.transform, () => loader.LoadLevelUnstatic("MainMenu"));

        // The rate-us panel (RateUsUIController's panel 9); the return from the bag to the game asks it to show.
        var rateUs = ui.panels[9];
        var view = rateUs.AddComponent<RateUsUIView>();
        Btn("RateUsYes", rateUs.transform, view.Btn_Yes);
        Btn("RateUsNo", rateUs.transform, view.Btn_No);
        Btn("RateUsLater", rateUs.transform, view.Btn_Later);
        var closeBag = Find(ui.PlayerCanvas, "CloseBag").GetComponent<Button>();
        closeBag.onClick.AddListener(closeBag.gameObject.AddComponent<RateUsUIListener>().Show);
    }

    /// <summary>A rewarded-video button (AdButton): the reward comes once the video has been watched to the end.</summary>
    static Button AdBtn(string name, Component parent, AdvertiseService.RewardType reward)
    {
        var button = Btn(name, parent);
        var ad = button.gameObject.AddComponent<AdButton>();
        button.onClick.AddListener(() => ad.ShowRewarded((int)reward));
        return button;
    }
}
