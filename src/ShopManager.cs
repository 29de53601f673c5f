/*
 * Builds the in-game shop. Resource slots come from BalanceManager.ShopBalance and are sorted into
 * category containers. Store products come from the in-app purchase client once billing is
 * connected. Start connects to billing or reuses an existing connection, fills the resource slots,
 * then shows the free-coins button. The product with id stock625 fills the preplaced saleProduct
 * instead of getting a new button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

public class ShopManager : MonoBehaviour
{
    public GameObject resourcesPrefab;
    public Transform resContainer;
    public GameObject shopPrefab;
    public GameObject goldContentPrefab;
    public Transform weaponContainer;
    public Transform armorContainer;
    public Transform constructionContainer;
    public Transform foodContainer;
    public Transform otherContainer;
    public Transform saleContrainer;

    public GameObject saleProduct;

    public Transform container;

    /// <summary>
    /// Only the keys are read, in PurchaseDefault; the strings are labels.
    /// </summary>
    private Dictionary<int, string> _idToPurchase = new Dictionary<int, string>
    {
        { 3001, "Explorer's set" },
        { 5004, "Cane hut" },
        { 4100, "Relagzin" },
        { 7102, "Hanging Bag" }
    };

    public static bool isConected
    {
        get
        {
            // Init reads this to choose between loading products now and waiting for a connection.
            return UM_InAppPurchaseManager.Client.IsConnected;
        }
    }

	public Text errorText;

	[SerializeField]
	GameObject _freeCoinsBtn;

	// Use this for initialization
	void Start ()
    {
        Init();

        CreateResourcesSlots();

		UpdateFreeCoinsBtn();
    }
    
    void CreateResourcesSlots()
    {
        if (!resourcesPrefab)
        {
            return;
        }

        if (!resContainer)
        {
            return;
        }

        GameObject go = null;
        ShopSlot slot = null;

        // Gates the PurchaseDefault call in every branch below.
        bool isFirstRound = false;
        
        foreach (var res in BalanceManager.ShopBalance.Where(x => x.Type == "Shop" || x.Type == "CapacityBonus"))
        {
            // AddType picks the container: 0 other, 1 resources, 2 armor, 3 weapon, 4 food, 5
            // construction. Any other value gets no category slot.
            switch(res.AddType)
            {
                case 0:
                    
                    go = SmartPool.Instance.Spawn(resourcesPrefab, otherContainer, Vector3.one);
                    slot = go.GetComponent<ShopSlot>();
                    slot.Init(res);
                    if(isFirstRound)
                    {
                        PurchaseDefault(res, slot);
                    }
                    break;
                case 1:
                    
                    go = SmartPool.Instance.Spawn(resourcesPrefab, resContainer, Vector3.one);
                    slot = go.GetComponent<ShopSlot>();
                    slot.Init(res);
                    if (isFirstRound)
                    {
                        PurchaseDefault(res, slot);
                    }
                    break;
                case 2:
                    
                    go = SmartPool.Instance.Spawn(resourcesPrefab, armorContainer, Vector3.one);
                    slot = go.GetComponent<ShopSlot>();
                    slot.Init(res);
                    if (isFirstRound)
                    {
                        PurchaseDefault(res, slot);
                    }
                    break;
                case 3:
                    
                    go = SmartPool.Instance.Spawn(resourcesPrefab, weaponContainer, Vector3.one);
                    slot = go.GetComponent<ShopSlot>();
                    slot.Init(res);
                    if (isFirstRound)
                    {
                        PurchaseDefault(res, slot);
                    }
                    break;
                case 4:
                    
                    go = SmartPool.Instance.Spawn(resourcesPrefab, foodContainer, Vector3.one);
                    slot = go.GetComponent<ShopSlot>();
                    slot.Init(res);
                    if (isFirstRound)
                    {
                        PurchaseDefault(res, slot);
                    }
                    break;
                case 5:
                    
                    go = SmartPool.Instance.Spawn(resourcesPrefab, constructionContainer, Vector3.one);
                    slot = go.GetComponent<ShopSlot>();
                    slot.Init(res);
                    if (isFirstRound)
                    {
                        PurchaseDefault(res, slot);
                    }
                    break;
            }

            // A discounted entry gets a second slot in the sale container as well as its category
            // slot. The discount is read from the first element of files.
            if (res.files[0].Discount > 0)
            {
                
                go = SmartPool.Instance.Spawn(resourcesPrefab, saleContrainer, Vector3.one);
                slot = go.GetComponent<ShopSlot>();
                slot.Init(res);
            }
        }
    }

    private void PurchaseDefault(BalanceManager.ShopResource source, ShopSlot slot)
    {
        // Only IDs listed in _idToPurchase are granted. CapacityBonus entries go through BuyItem
        // and all others through BuyItemFree.
        if(_idToPurchase.ContainsKey(source.Id))
        {
            if(source.Type == "CapacityBonus")
            {
                slot.BuyItem();
            }
            else
            {
                slot.BuyItemFree();
            }
        }
    }

    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // Unsubscribing first means the handler runs once per Connect call, so later connection
        // events do not rebuild the products.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

        Debug.Log(result.isSuccess ? "Connected" : "Failed to connect");
        
        if(result.isSuccess)
        {
            InitProducts();
        }
    }
    
    private void Init()
    {
        if(isConected)
        {
            InitProducts();
        }
        else
        {
            // Subscribing before Connect means the result is not missed even if it arrives during
            // the call.
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
            UM_InAppPurchaseManager.Client.Connect();
        }
    }

    /// <summary>
    /// Set only after a regular product button is created. A store holding only stock625 leaves it
    /// false, so a later call runs the loop again.
    /// </summary>
    bool inited;

    void InitProducts()
    {
        if (inited)
        {
            return;
        }

        if (!shopPrefab)
        {
            return;
        }
        
        foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
        {
            if (product.id == "stock625")
            {
                // The sale product reuses the scene object and reveals its parent rather than
                // getting a new button.
                saleProduct.transform.parent.gameObject.SetActive(true);
                saleProduct.GetComponent<BillingItem>().InitSaleProduct(product);
            }
            else
            {
                Transform t = ((GameObject)Instantiate(shopPrefab, container.position, Quaternion.identity)).transform;
                // Scale and rotation are reset after parenting so the container's transform does
                // not distort the new button.
                t.SetParent(container); t.localScale = Vector3.one; t.rotation = Quaternion.identity;
                t.GetComponent<BillingItem>().InitProduct(product);
                inited = true;
            }
        }
    }

	void UpdateFreeCoinsBtn()
	{
		if (_freeCoinsBtn)
		{
			// Only shows the button; nothing here hides it.
			_freeCoinsBtn.SetActive(true);
		}
	}
}
