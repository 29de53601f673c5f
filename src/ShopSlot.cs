/*
 * Shop entry UI that shows a shop resource's name, price, discount and icon, and sells it. BuyThis
 * checks single-purchase ownership and the wallet. After confirmation, BuyItem reports analytics
 * and routes by the resource's Type to either GetDrop or a capacity bonus, and SpendPayment
 * charges the discounted cost. GetDrop rolls each item's drop chance, merges counts by id and adds
 * the result to the inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevToDev;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventManager = GameEvents.EventManager;

public class ShopSlot : GameItems.DB_Core
{
    private GameObject prefab;
    public Text Name, CostText, Count;
    public Image Icon;
    [SerializeField] private Text _discountText;
    [SerializeField] private Text _discountPrice;
    [SerializeField] private GameObject _discountObj;
    [SerializeField] private GameObject _imageRibbon;
    [SerializeField] private Image _oldCostLine;
    
    private int discount = 0;
    private float _premiumReduce;
    private int _cost;

    private BalanceManager.ShopResource _model;
    
    public ShopSlot() : base() {}
    
    /// <summary>
    /// CostText keeps the full price, while _cost becomes the discounted price used for buying: HP
    /// 250 with discount 20 gives 250 - 50 = 200. Only the first file entry's discount is read.
    /// When there are several items, the icon is named after the resource and the count shows x1.
    /// </summary>
    public void Init(BalanceManager.ShopResource model)
	{
		_model          = model;
	    Name.text       = GALMEZA.Utils.RemoveBracketsInText(_model.Name);

	    _cost           = _model.HP;
	    _premiumReduce  = _model.PremiumReduce;
	    CostText.text   = _cost.ToString();
	    
		items           = BalanceManager.ToItems(_model.files);

		discount = model.files[0].Discount;
	    if (discount > 0)
	    {
            _discountObj.SetActive(true);
            _imageRibbon.SetActive(true);
	        _cost -= Mathf.RoundToInt(_cost / 100f * discount);
	        _discountPrice.text = _cost.ToString();
            _discountText.text = discount + " %";
            _oldCostLine.enabled = true;
	    }

	    if (items.Length > 1)
	    {
	        Icon.sprite = GetItemSprite(_model.Name);
	        Count.text = "x" + 1;
	    }
	    else
	    {
	        Icon.sprite = GetItemSprite(items[0].id);
	        Count.text = "x" + items[0].count;
	    }
	}

    void SetAvailable()
    {
        
    }
    
    public void BuyThis()
	{

	    if (_model.IsSinglePurchase && SaveController.instance.InApps.IsPurchased(_model.Id))
	    {
	        Debug.Log("<color=red>You already owned it!</color>");
	        return;
	    }

		// The confirm callback grants the items before charging the wallet.
		if (Wallet.CanBuy(_cost))
		{
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ShopSure, () =>
            {
                BuyItem();
                SpendPayment();
                ErrorDialog.Instance.SetActive(false);
            });
        }
		else
		{
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, null, null);
        }
	}

    public void BuyItem(BalanceManager.ShopResource shopRes, GameItems.ItemSource source)
    {
        switch (source)
        {

            case GameItems.ItemSource.Shop:
            {
                GetDrop(Vector3.zero, GameItems.ItemSource.Shop);
                break;
            }
            case GameItems.ItemSource.FreeShopPurchase:
            {
                GetDrop(Vector3.zero, GameItems.ItemSource.FreeShopPurchase);
                break;
            }

            case GameItems.ItemSource.CapacityBonus:
            {
                PlayerStats.instance.IncreaseCapacityBonus(items[0].count);
                break;
            }
        }
    }

    /// <summary>
    /// Type must match an ItemSource member name, otherwise Enum.Parse throws before any item is
    /// given. Sources other than Shop, FreeShopPurchase and CapacityBonus give nothing.
    /// </summary>
    public void BuyItem()
    {
        MySingleton.Instance.googleAnalytics.SendEvent("InnerShop",
            "Buy " + items[0].id + items[0].count, "label");
        EventManager.Instance.OnShopItemBuy(_model.Id);
        DevToDev.Analytics.InAppPurchase(Name.text, _model.Type, 1,  _cost, "coins");
        BuyItem(_model, (GameItems.ItemSource)System.Enum.Parse(typeof(GameItems.ItemSource), _model.Type));
    }

    /// <summary>
    /// Sends the same reports as BuyItem but always uses the free source, and nothing here charges
    /// the wallet.
    /// </summary>
    public void BuyItemFree()
    {
        MySingleton.Instance.googleAnalytics.SendEvent("InnerShop",
            "Buy " + items[0].id + items[0].count, "label");
        EventManager.Instance.OnShopItemBuy(_model.Id);
        DevToDev.Analytics.InAppPurchase(Name.text, _model.Type, 1, _cost, "coins");
        BuyItem(_model, GameItems.ItemSource.FreeShopPurchase);
    }

    public void SpendPayment()
    {
        Wallet.Buy(_cost);
    }

    /// <summary>
    /// An item passes when Random.value does not exceed its rate, so rate 1 always passes and 0.3
    /// passes about 30% of the time; zero counts are skipped. Passing entries with the same id
    /// merge into one copy, so the source items stay unchanged: counts 2 and 3 of id 5 become one
    /// entry of 5.
    /// </summary>
    public override void GetDrop(Vector3 pos, GameItems.ItemSource source = GameItems.ItemSource.Null)
    {
        CheckAdditionalDrop();
        var newItems = new List<Item>();
        foreach (var item in items) {
            if (item.count == 0) continue;
            var ratedCount = UnityEngine.Random.value;
            if (ratedCount > item.rate) continue;
            var newItem = newItems.FirstOrDefault(x => { return x.id == item.id; });
            if (newItem == null)
            {
                newItems.Add(item.CreateCopy());
            }
            else
            {
                newItem.count += item.count;
            }
        }

        foreach (var i in newItems)
        {
            ItemsLogManager.instance.AddLog(i.id, i.count);
            // Free purchases are logged and stored but do not raise GotDrop.
            if (source != GameItems.ItemSource.FreeShopPurchase)
            {
                GotDrop(i.id, i.count);
            }
        }

        var sum = newItems.Sum(it => it.count);
        
        SingletonMonoBehaviour<Rating.RatingController>.Instance.ApplyValue(Rating.RatingType.RESOURCE, sum);
        InventoryDB.inventoryDB.AddItems<GameItems.InventoryDB_Record>(newItems.ToArray(), source);

        // Vector3.zero means no world position, so shop purchases show no pickup effect. Otherwise
        // only the first merged item gets one.
        if (pos != Vector3.zero && newItems.Count > 0)
        {
            PickupEffect(newItems[0].id, pos);
        }
    }
}
