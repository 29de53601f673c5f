/*
 * Tests in-app purchases against the test servers. A coin tile bought without the store paying
 * credits nothing and sends no verification. A paid purchase turns into gold only once the
 * server's billing check is switched on. StartInMenu waits for the menu and Verify's JSON, checks
 * that payment verification is on and connects the purchase client.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class InAppTests : GameSceneTest
{
    static int Gold { get { return Wallet.GetCurrency(Wallet.GOLD_PREFS_NAME); } }

    void StartInMenu()
    {
        Start();
        Assert.True(RunUntil(() => SceneManager.GetSceneByName("MainMenu").isLoaded && Verify.Instance.JsonLoaded));
        Frames(2);
        Assert.True(SingletonMonoBehaviour<InAppListener>.Instance.VERIFY_PAYMENTS_ENABLE);
        UM_InAppPurchaseManager.Client.Connect();
    }

    [Fact]
    public void TheShopListsTheProductsAndAnUnpaidPurchaseCreditsNothing()
    {
        StartNewGame();
        Assert.True(Boot.Press("Shop"));
        Assert.True(Boot.Press("ShopCoins"));
        Frames(2);
        // Keys each coin tile by its price text. ToDictionary throws if two tiles show the same
        // price.
        var tiles = Object.FindObjectsOfType<BillingItem>().ToDictionary(t => ((Text)t.Get("priceText")).text);
        Assert.Equal(new[] { "$0.99", "$1.99", "$3.99" }, tiles.Keys.OrderBy(p => p));

        tiles["$0.99"].GetComponent<Button>().onClick.Invoke();
        Frames(300);
        Assert.Equal(0, Gold);
        Assert.DoesNotContain(Servers.Tcp.Received, r => r.Contains("verifyPurchase"));
    }

    [Fact]
    public void APaidPurchaseIsCreditedOnlyOnceTheServerVerifiesIt()
    {
        StartInMenu();
        UM_InAppPurchaseManager.TestPurchaseSucceeds = true;
        UM_InAppPurchaseManager.Client.Purchase("coins_100");
        // The store pays for coins_100 and its verification request reaches the server, but
        // BillingVerifies is still off, so 30 frames later the gold is still 0.
        Assert.True(RunUntil(() => Servers.Tcp.Received.Any(r => r.Contains("verifyPurchase") && r.Contains("coins_100")), 900));
        Frames(30);
        Assert.Equal(0, Gold);

        Servers.Tcp.BillingVerifies = true;
        UM_InAppPurchaseManager.Client.Purchase("coins_500");
        // With verification on, coins_500 credits exactly 500 gold.
        Assert.True(RunUntil(() => Gold > 0, 900));
        Assert.Equal(500, Gold);
    }

}
