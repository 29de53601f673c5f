// Stand-in for Stan's Assets' Ultimate Mobile billing (store not present): products come from a local list; it answers unpaid — no product is purchased and a purchase fails unless a test sets TestPurchaseSucceeds.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class UM_InAppProduct
{
    public string id;
    public string Title;
    public string DisplayName;
    public string Description;
    public string LocalizedPrice;
    public bool IsConsumable = true;
    [NonSerialized] public Texture2D Texture;
}

public class UM_GooglePurchaseInfo
{
    public string ProductId;
    public string Token;
    public string OrderId;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
    public UM_GooglePurchaseInfo Google_PurchaseInfo;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
    public string message;
}

public class UM_InAppPurchaseManager
{
    /// <summary>Test hook: only a test's own call may set it; while false every purchase fails.</summary>
    public static bool TestPurchaseSucceeds;

    /// <summary>Local product list file (JSON: {"products":[{"id":..,"Title":..,...}]}), read on first use.</summary>
    public const string ProductsFile = "UltimateMobile/products.json";

    static UM_InAppPurchaseManager _instance;
    static List<UM_InAppProduct> _products;

    public static UM_InAppPurchaseManager Client { get { return _instance ?? (_instance = new UM_InAppPurchaseManager()); } }
    public static UM_InAppPurchaseManager instance { get { return Client; } }

    /// <summary>The local list: read from streamingAssetsPath/ProductsFile on first use; callers may add to it.</summary>
    public static List<UM_InAppProduct> InAppProducts
    {
        get
        {
            if (_products == null)
            {
                _products = new List<UM_InAppProduct>();
                string path = Path.Combine(Application.streamingAssetsPath ?? "", ProductsFile);
                if (File.Exists(path))
                {
                    var list = Newtonsoft.Json.JsonConvert.DeserializeObject<ProductList>(File.ReadAllText(path));
                    if (list != null && list.products != null) _products.AddRange(list.products);
                }
            }
            return _products;
        }
    }

    internal class ProductList { public UM_InAppProduct[] products; }

    /// <summary>Test hook: forgets the connection, the purchases and the loaded list; TestPurchaseSucceeds back to false.</summary>
    public static void TestReset()
    {
        _instance = null;
        _products = null;
        TestPurchaseSucceeds = false;
    }

    public static UM_InAppProduct GetProductById(string id)
    {
        return InAppProducts.Find(p => p.id == id);
    }

    readonly HashSet<string> _purchased = new HashSet<string>();

    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public event Action<UM_BillingConnectionResult> OnServiceConnected;

    public bool IsConnected { get; private set; }

    public void Connect()
    {
        IsConnected = true;
        Debug.Log("[UM Billing] connected, " + InAppProducts.Count + " products");
        if (OnServiceConnected != null) OnServiceConnected(new UM_BillingConnectionResult { isSuccess = true, message = "connected" });
    }

    public void Purchase(string productId)
    {
        var product = GetProductById(productId);
        var result = new UM_PurchaseResult { product = product ?? new UM_InAppProduct { id = productId } };
        if (TestPurchaseSucceeds && IsConnected && product != null)
        {
            result.isSuccess = true;
            result.Google_PurchaseInfo = new UM_GooglePurchaseInfo { ProductId = productId, Token = "test-token-" + Guid.NewGuid().ToString("N"), OrderId = "test-order" };
            if (!product.IsConsumable) _purchased.Add(productId);
        }
        Debug.Log("[UM Billing] purchase " + productId + (result.isSuccess ? " succeeded (test)" : " failed: unpaid"));
        if (OnPurchaseFinished != null) OnPurchaseFinished(result);
    }

    public bool IsProductPurchased(string productId) { return _purchased.Contains(productId); }

    public bool IsProductPurchased(UM_InAppProduct product) { return product != null && IsProductPurchased(product.id); }
}
