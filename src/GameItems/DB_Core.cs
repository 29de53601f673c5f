/*
 * A scene component that turns a world object into a pickup. When used, it rolls each configured
 * item against its rate, merges the hits by id, logs them and raises the static gotDrop event once
 * per id. It then adds the items to the inventory and plays a flying-icon effect at the pickup
 * point. Its item list can be filled from balance data looked up by the GameObject's name. After
 * use the object is returned to the pool, or kept and made pickable again by a coroutine when
 * reuse is positive; static helpers map ids to names, sprites, prefabs and inventory records.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using GameItems;
using DevToDev;

namespace GameItems
{
[Serializable]
[ExecuteInEditMode]
public class DB_Core : InteractableBase {
	/// <summary>
	/// Resources path of the sprite sheet loaded once into itemsSprites; SPRITES_FOLDER is the
	/// fallback folder for single sprites looked up by name.
	/// </summary>
	private const string spriteSheetPath = "AllitemsIcons";
	private const string SPRITES_FOLDER = "ItemsIcons";

	/// <summary>
	/// Prefix for Resources.Load in GetItem; it ends with a slash because the item name is appended
	/// directly.
	/// </summary>
	private const string itemsPath = "Items/";

	/// <summary>
	/// Drop table: each entry's rate is its chance in GetDrop, and rates above 1 are first split
	/// into extra entries by CheckAdditionalDrop.
	/// </summary>
	public Item[] items;
	[Space(15)]
	public bool isPickupAble;
	public bool dontDestroy = false;
    public float reuse;
    public float pickupTime = 1;
    [SerializeField]
    private GameObject pointer;
    private Boolean destroyThisOnUse;

    /// <summary>
    /// Raised once per distinct item id after a drop roll, with the merged count.
    /// </summary>
    public static event Action<int, int> gotDrop;

    public DB_Core (params int[] id)
    {

    }

    public override bool DontDestroyOnUse {
        get {return dontDestroy;}
    }

    void OnDisable()
    {
        // Clears the player's taming target when any entry in the drop table has id 1.
        foreach (var item in items)
        if (item.id == 1)
                PlayerStats.instance.SetTamingBeast(null);
    }
     
	public override bool canInteract{
        get{
            return isPickupAble;
        }
    }
    public override float interactTime{
        get{
            return pickupTime;
        }
    }

    public override GameObject icon { get; set; }
    public override string path {
        get {
            return IconPath.PickUpIcon.ToString ();
        }
    }

    public void Despawn()
    {
        // Lets an attached EnvironmentItemSource report its removal before the object goes back to
        // the pool.
        var itemSource = transform.GetComponent<EnvironmentItemSource>();
        if (itemSource != null)
        {
            itemSource.DestroyedToLocationManager();
        }
        SmartPool.Instance.Despawn(gameObject);
    }

    public void SetPointer(GameObject pointer){
        this.pointer = pointer;
    }
    public void DespawnPointer()
    {
        if (pointer == null)
        {
            return;
        }
        SmartPool.Instance.Despawn(pointer);
        // Nulling the reference makes a second call return early instead of despawning the pooled
        // pointer again.
        pointer = null;
    }

	public override void Use (){
		// The drop is granted and reported before the pointer and object are removed; the
		// analytics name is read from items[0].
		GetDrop (transform.position);

        var parameters = new CustomEventParams ();
        parameters.AddParam ("item", items [0].name);
        parameters.AddParam("Level", PlayerStats.GetCurrentLevel());
        DevToDev.Analytics.CustomEvent ("Item Collected", parameters);

        DespawnPointer();
		if (!dontDestroy)
			Despawn ();
		// Cleared so the object cannot be used again until the optional reuse coroutine sets it
		// back.
		isPickupAble = false;
		if (PickupTrigger.instance != null)
			PickupTrigger.instance.RemoveExtras	 ();

		// With reuse 5 the object becomes pickable again 5 seconds later; with reuse 0 it stays
		// unpickable.
		if (reuse > 0) {
			StartCoroutine (SetPickupable (reuse));
		}
	}

	IEnumerator SetPickupable(float waitTime){
		yield return new WaitForSeconds(waitTime);
		isPickupAble = true;
	}

	public void SourceFromGoName (bool isPickupable)
	{
		// Takes the part before any '(' so a clone name like 'Stone(Clone)' resolves to 'Stone'.
		var res = BalanceManager.GetItemRes (gameObject.name.Split ('(') [0]);
		if (res == null)
			return;
		
		items = BalanceManager.ToItems(res.files);

		// Only a non-empty list enables pickup and sets the fixed 3-second interaction time;
		// otherwise the earlier flags are kept.
		if (items.Length > 0) {
			isPickupAble = isPickupable;
			pickupTime = 3;
		}
	}

    /// <summary>
    /// Context-menu variant of the lookup above that makes the object pickable whenever items are
    /// found.
    /// </summary>
    [ContextMenu("SourceFromGoName")]
    public void SourceFromGoName()
    {
        var res = BalanceManager.GetItemRes(gameObject.name.Split('(')[0]);
        if (res == null)
            return;

        items = BalanceManager.ToItems(res.files);

        if (items.Length > 0)
        {
            isPickupAble = true;
            pickupTime = 3;
        }
    }


    public void Init(bool isPickupable){
		SourceFromGoName (isPickupable);
	}
	void Start ()
	{
		// Reloads items from balance data only for pickable objects whose list already holds more
		// than one entry.
		if (isPickupAble && items.Length > 1){
			Init(isPickupAble);

		}

	}

	protected void GotDrop (int itemID, int itemCount)
	{
		if (gotDrop != null)
			gotDrop (itemID, itemCount);
	}

	/// <summary>
	/// Splits each entry with rate above 1 into whole-chance copies: rate 3 yields two copies at
	/// rate 1 and the original decremented to 1, so GetDrop rolls three entries. The original's
	/// rate is lowered in place, so later calls find nothing left to split.
	/// </summary>
	public void CheckAdditionalDrop ()
	{
		var array = new List<Item> ();
		foreach (var item in items) {

			while (item.rate > 1) {
				Item nitem = new Item {
					name = item.name,
					id = item.id,
					count = item.count,
					rate = 1,
					handlerId = item.handlerId
				};

				array.Add (nitem);
				item.rate--;
			}
				
			array.Add (item);
		}
		items = array.ToArray ();
	}

	#region public methods
	public virtual void GetDrop (Vector3 pos, ItemSource source = ItemSource.Null)
	{
		// Merges hits by id into a separate list starting from CreateCopy of the first hit. It
		// then logs them, raises gotDrop and adds the total count to the resource rating before
		// handing everything to the inventory in one call.
		CheckAdditionalDrop ();
		List<Item> processedItems = new List<Item> ();



		foreach (var item in items) {
			// Zero-count entries are skipped before rolling.
			if (item.count==0)continue;
			float currentRandomValue = UnityEngine.Random.value;
			// Random.value lies in [0,1], so rate 1 always passes and rate 0.3 passes about 30% of
			// the time.
			if (currentRandomValue > item.rate)
				continue;

			// Two hits with the same id and counts 2 and 3 become one record with count 5.
			var process = processedItems.FirstOrDefault (x => x.id == item.id);
			if (process == null) {
				var copy = item.CreateCopy ();
				processedItems.Add (copy);
			} else
				process.count += item.count;
		}




		foreach (var p in processedItems) {
		    ItemsLogManager.instance.AddLog(p.id, p.count);
		    GotDrop(p.id, p.count);
		}
        var itemCount = processedItems.Sum(it => it.count);
        Rating.RatingController.Instance.ApplyValue(Rating.RatingType.RESOURCE, itemCount);
        InventoryDB.inventoryDB.AddItems<InventoryDB_Record> (processedItems.ToArray (), source);

        // A zero position suppresses the effect, and only the first merged item's icon is shown.
        if (pos != Vector3.zero && processedItems.Count > 0) {
			PickupEffect (processedItems [0].id, pos);
		}
	}
    #endregion public methods
    #region protected methods
    protected void PickupEffect (int id, Vector3 pos)
	{
        // The effect needs a viewport position from this camera, so without it nothing is shown.
        if (SettingsController.Instance.GetNPCamera() == null)
        {
            return;
        }
		var effectArgs = new Effect2DMoveIconArgs
		{
            ViewportPosition = SettingsController.Instance.GetNPCamera().WorldToViewportPoint(pos),
			Icon = GetItemSprite(id)
		};

        EffectController.instance.CreateEffect (Effect2DType.MoveIcon, effectArgs);
	}
	#endregion protected methods
	#region static properties
    private static Sprite[] _items;
	public static Sprite[] itemsSprites {
		get {
            // Loaded on first access and cached in _items for every instance.
            return _items ?? (_items = Resources.LoadAll<Sprite>(spriteSheetPath));
		}
	}
	#endregion static properties
    #region static methods
	public static Sprite GetItemSprite (string name)
	{
        // Matches case-insensitively against the sheet first, then tries a single sprite under
        // SPRITES_FOLDER; a warning and null follow when both miss.
        foreach (var sprite in itemsSprites)
            if (sprite.name != null && name != null)
                if (sprite.name.ToUpper() == name.ToUpper())
                    return sprite;


        var uniPath = SPRITES_FOLDER + Path.DirectorySeparatorChar + name;
        var sprRes = Resources.Load<Sprite>(uniPath);
        if (sprRes != null) return sprRes;
        
        if(name != null) Debug.LogWarningFormat("[Cant get icon] name: {0}", name);
		return null;
	}
	public static Sprite GetItemSprite (int id)
	{
		return GetItemSprite (IdToName (id));
	}
    public static Sprite GetItemSprite(Item item)
    {
        return GetItemSprite(IdToName(item.id));
    }

	public static GameObject GetItem (string name)
	{
		// Instantiates a new copy of the prefab at Items/<name> on every call.
		return (GameObject)GameObject.Instantiate(Resources.Load (itemsPath+name));
	}
	public static GameObject GetItem (int id)
	{
		return GetItem (IdToName (id));
	}
	public static string IdToName (int id)
	{
		return BalanceManager.IdToName(id); 	}
	public static InventoryDB_Record GetRecord (int id)
	{
		// Builds a record for a single unit, unlike the overload below, which keeps the item's
		// count.
		var record = new InventoryDB_Record {
			id = id,
			name = IdToName (id),
			count = 1
		};
		return record;
	}
	public virtual InventoryDB_Record GetRecord (Item item)
	{
		var record = new InventoryDB_Record {
			id = item.id,
			name = IdToName (item.id),
			count = item.count
		};
		return record;
	}
    #endregion static methods
}



}
