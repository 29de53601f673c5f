/*
 * Opens lazy connections to the inventory, crafting, item and cooking data stores, builds pooled
 * inventory and chest slot views filtered by item category, and tracks items whose use is locked
 * behind a recovery timer. Slot building reads stacks from the stack manager and spawns pooled
 * slot objects. Items under a timer are kept in a shared list. Update refreshes their countdown
 * text every frame and drops each entry once its stored recovery time has passed.
 */
using GALMEZA.Patterns;
using System.Collections.Generic;
using UnityEngine;
using GameItems;
using GameEvents;
using System.Linq;
using UnityEngine.UI;
using System;


public partial class InventoryDB: Singleton<InventoryDB> {

	/// <summary>
	/// Item 125 is the one item that gets a recovery timer when slots are built, so CreatingSlots
	/// and the lock list treat it specially.
	/// </summary>
	public static string DatabaseKey = string.Empty;
	public static string inventoryTableName = "InventoryDB_Record";
	public static string itemsDBName = "Items";
	
	[Header ("DataBases")]
	[Space (10)]
	public const string INVENTORY_DB_KEY = "ForestSurvivior_Inventory";
	public const string DB_NEWCRAFT_KEY = "_craft";
	public const string DB_ITEMS_KEY = "_ItemDataDB";
	public const string DB_COOK_KEY = "ForestSurvivior_Cook";
	public const string TUTORIAL_INVENTORY = "TutorialInventory";
	public const bool USE_STACKS = true;

	/// <summary>
	/// Copied from the new-game flag in Awake and cleared after first use, so only the first
	/// connection of a new game creates the database.
	/// </summary>
	static bool isCreateNewDB;

	private static DataService _inventoryDB;
	private static DataService _new_craftDB;
	private static DataService _itemsDB;
	public static DataService _cookDB;

	public static InventorySlot activeSlot;

	public static event System.Action onInventoryDBInit;

	/// <summary>
	/// Connects on first access. On a new game ConnectInventoryDB assigns the field before its own
	/// CreatDatabase call reads this property, so the getter does not recurse. Subscribers to
	/// onInventoryDBInit are told after every fresh connection, including one made after
	/// DisposeInventoryDb.
	/// </summary>
	public static DataService inventoryDB {
		get {
			if (_inventoryDB == null) {
				Debug.LogWarning ("Inventory Not Found... Conecting to " + MySingleton.saveID + ".");
				if (isCreateNewDB) {
					ConnectInventoryDB ();
					isCreateNewDB = false;
				} else {
					_inventoryDB = new DataService (INVENTORY_DB_KEY, MySingleton.saveID.ToString ());
				}
				if (onInventoryDBInit != null) {
					onInventoryDBInit ();
				}
			}
			return _inventoryDB;
		}
	}

	public static void DisposeInventoryDb()
	{
		_inventoryDB = null;;
	}
	
	public static DataService new_craftDB {
		get {
			return _new_craftDB ?? (_new_craftDB = new DataService (DB_NEWCRAFT_KEY, string.Empty));
		}
	}
	
	public static DataService itemsDB {
		get {
			return _itemsDB ?? (_itemsDB = new DataService (DB_ITEMS_KEY, string.Empty));
		}
	}
	
	public static DataService cookDB {
		get {
			return _cookDB ?? (_cookDB = new DataService (DB_COOK_KEY, string.Empty));
		}
	}

	public int InventoryFilter {
		get {
			return _inventoryFilter;
		}
		// The analytics event is sent only when the filter actually changes, but the value is
		// always stored.
		set {
			if (_inventoryFilter != value) {
			MySingleton.Instance.googleAnalytics.SendEvent ("Interface", "Set Inventory Filter " + value, "Fishing", 1);
			}
			_inventoryFilter = value;
		}
	}
	int _inventoryFilter;

	[SerializeField]
	private ToggleGroup _categoryTogglesGroup;

	[Header("Array cell number = inventory filter index")]
	[SerializeField]
	private Toggle[] _categoryToggles;

	public override void Awake () {
		base.Awake ();
		isCreateNewDB = MySingleton.isNewGame;
	}

	private static void ConnectTutorialDB()
	{
		_inventoryDB = new DataService (TUTORIAL_INVENTORY, string.Empty);
		inventoryDB.CreatDatabase ();
	}

	private static void ConnectInventoryDB () {
		_inventoryDB = null;
		if (_inventoryDB != null) {
			_inventoryDB.Close ();
		}
		_inventoryDB = new DataService (INVENTORY_DB_KEY, MySingleton.saveID.ToString ());
		inventoryDB.CreatDatabase ();
	}

	/// <summary>
	/// Type 0 means no workbench is needed. Otherwise any enabled workbench of the same type at or
	/// above the required level passes, so a level 3 bench satisfies a level 2 requirement.
	/// </summary>
	bool CheckWorbench (int type, int level) {

		if (type == 0) {
			return true;
		}

		foreach (WorkbenchState state in CraftManager.instance.EnabledWorkbenches) {
			if ((int)state.Type == type && state.Level >= level) {
				return true;
			}
		}

		return false;
	}
	
	public GameObject prefabSlotCook;
	public GameObject prefabSlotCraft;
	public GameObject prefabSlotInventory;
	public GameObject prefabChestInventory;
	public GameObject prefabEmptySlotInventory;
	public GameObject prefabRecepieSlot;
	
	/// <summary>
	/// Rebuilds the container from the live stacks, not from the dts table, which this overload
	/// does not read. A filter of 0 shows every category. Item 125 is left out of chest views. For
	/// item 125 the spawned slot is linked to its lock entry, so the per-frame timer updates write
	/// to that slot.
	/// </summary>
	public void CreatingSlots<T> (DataService dts, string tableName, GameObject prafab, Transform parent, int itemTypeFilter, bool isChest = false) where T :BaseSlot {
		Debug.Log ("CreatingSlots " + tableName);
		//preventing bag close instantyl after opening
		GameItems.ContextMenu.Instance.DisableAndClear ();
		InventoryFilter = itemTypeFilter;
		RemovingSlots (parent.gameObject);
		foreach (KeyValuePair<int, InventoryStack> stack in BelongingsStackManager.Instance.InventoryStacks) {
			if (stack.Value.StackCount <= 0) continue;
			if (stack.Value.ItemID == 125 && isChest != false) continue;
			ItemData itemData = BalanceManager.GetItemData (stack.Value.ItemID);
			if (itemData == null)
				continue;
			if (itemTypeFilter != 0 && !itemData.CompareItemType ((ItemTypes)itemTypeFilter))
				continue;
			TempSlot = SmartPool.Instance.Spawn (prafab, parent, Vector3.one);
			
			LockItem item = new LockItem ();
			if (stack.Value.ItemID == 125) {
				item = AddToLockedItems (stack.Value.ItemID);
			}
			TempSlot.GetComponent<BaseSlot> ().InitializeSlot (stack.Value.ItemID, stack.Value.StackCount, stack.Value.IsLocked(stack.Value, stack.Key), stack.Key, stack.Value.isShouldBeLocked());
			
			if (stack.Value.ItemID == 125) {
				if (item != null) {
					item.CurrentInventorySlot = TempSlot.GetComponent<BaseSlot> ();
					UpdateRecoveryItems ();
				}
			}
		}
		// Pads the grid with empty placeholders up to capacity. With a capacity of 21 and 18
		// stacks, 3 empty slots are spawned. If there are more stacks than capacity the count is
		// negative and the loop spawns nothing.
		CreateOthersSLots (parent, prefabEmptySlotInventory, InventoryCapacity - BelongingsStackManager.Instance.InventoryStacks.Count);
		UpdateInventoryCapacity ();
	}
	
	public void CreateOthersSLots (Transform parent, GameObject prefab, int count) {
		for (int i = 0; i < count; i++) {
			TempSlot = SmartPool.Instance.Spawn (prefab, parent, Vector3.one);
		}
	}

	/// <summary>
	/// Grows with player level plus a bonus. At level 10 with no bonus, 14.3 + 7 = 21.3, which
	/// rounds to 21 slots.
	/// </summary>
	public static int InventoryCapacity {
		get {
			return Mathf.RoundToInt(14.3f + 0.7f * PlayerStats.GetCurrentLevel () + PlayerStats.instance.CapacityBonus);
		}
	}

	/// <summary>
	/// Shows only the records owned by the given chest. Each record is split into stack-sized slots
	/// through GetStackAllocation, and the chest id is passed in place of a stack key.
	/// </summary>
	public void CreatingSlotsChest<T> (DataService dts, string tableName, GameObject prafab, Transform parent, int itemTypeFilter, DB_Chest ChestDB) where T :BaseSlot {
		InventoryFilter = itemTypeFilter;
		RemovingSlots (parent.gameObject);
		
		List<InventoryDB_Record> items = dts.GetTableData();
		foreach (ChestDB_Record item in dts.GetTableDataChest(tableName)) {
			if (item.handlerId == ChestDB.chestId) {
				if (item.count <= 0) continue;
				ItemData itemData = BalanceManager.GetItemData (item.id);
				if (itemTypeFilter != 0 && !itemData.CompareItemType ((ItemTypes)itemTypeFilter))
					continue;
				foreach (InventoryStack stack in BelongingsStackManager.Instance.GetStackAllocation (item.id, item.count, false)) {
					TempSlot = SmartPool.Instance.Spawn (prafab, parent, Vector3.one);
					BaseSlot currentSlot = TempSlot.GetComponent<BaseSlot> ();
					currentSlot.ResetLockState();
					currentSlot.InitializeSlot (stack.ItemID, stack.StackCount, item.handlerId);
				}
			}
		}
	}
	
	public void CreatingSlots<T> (int itemTypeFilter) where T :BaseSlot {
		CreatingSlots<T> (inventoryDB, inventoryTableName, prefabSlotInventory, InterfaceController.Instance.containerInventory.transform, itemTypeFilter);
	}

	/// <summary>
	/// Raises the category-created event after the rebuild so listeners see the finished slots.
	/// </summary>
	public void CreatingInventorySlots (int itemTypeFilter = 0) {
		CreatingSlots<InventorySlot> (inventoryDB, inventoryTableName, prefabSlotInventory, InterfaceController.Instance.containerInventory.transform, itemTypeFilter);
		EventManager.Instance.RaiseOnInventoryCategoryCreated (itemTypeFilter);
	}
	
	public void CreatingInventorySlots () {
		CreatingSlots<InventorySlot> (inventoryDB, inventoryTableName, prefabSlotInventory, InterfaceController.Instance.containerInventory.transform, InventoryFilter);
		EventManager.Instance.RaiseOnInventoryCategoryCreated (InventoryFilter);
	}

	//Removes all childs in container
	public void RemovingSlots (Transform container, bool force = true) {
		int count = container.childCount;
		// Always takes child 0, because despawning moves the object out of the container. The
		// count is read once up front so the loop stops after the original children are gone.
		for (int i = 0; i < count; i++) {
			SmartPool.Instance.Despawn (container.GetChild (0).gameObject);
		}
	}

	public void RemovingSlots (GameObject container) {
		RemovingSlots (container.transform, true);
	}
	
	/// <summary>
	/// Rebuilds the inventory when items arrive and re-syncs the category toggles whenever the
	/// player panel opens. OnDisable removes the same handlers.
	/// </summary>
	void OnEnable () {
		EventManager.Instance.onItemAdded += RefreshInvetoryFilter;
		InterfaceController.Instance.onSetActiveInterfacePanel += RefreshOnInventoryOpen;
	}
	
	void OnDisable () {
		EventManager.Instance.onItemAdded -= RefreshInvetoryFilter;
		InterfaceController.Instance.onSetActiveInterfacePanel -= RefreshOnInventoryOpen;
	}
	
	void OnDestroy () {
		if (inventoryDB != null) {
			inventoryDB.Close ();
		}
		_inventoryDB = null;
	}

	private void RefreshOnInventoryOpen (GameObject go) {
		if (InterfaceController.Instance.IsPlayerPanel (go)) {
			Debug.Log ("Refresh Invetory With Filter onSetActiveInterfacePanel");
		UpdateToggles ();
		}
	}

	public void UpdateToggles () {
		if (_categoryToggles == null) {
			return;
		}
		if (!_categoryTogglesGroup) {
			return;
		}
		// The filter value doubles as the toggle index, so the toggle array has to be ordered to
		// match the item-type values.
		_categoryToggles [InventoryFilter].isOn = true;
	}
	
	/// <summary>
	/// Rebuilds only while the inventory tab is visible. A hidden tab is rebuilt the next time it
	/// is created.
	/// </summary>
	private void RefreshInvetoryFilter (int itemID, int count) {
		if(InterfaceController.Instance.InventroyTab.activeInHierarchy)
		{
			Debug.Log ("Refresh Invetory With Filter onItemAdded");
			CreatingSlots<InventorySlot> (InventoryFilter);
	}
	}

	public void RefreshInventory()
	{
		if (InterfaceController.Instance.InventroyTab.activeInHierarchy) {
			CreatingSlots<InventorySlot> (InventoryFilter);
	}
	}

	void Update () {
		UpdateRecoveryItems ();
	}

	public List<LockItem> LockedItems {
		get {
			if (_lockedItems == null) {
				_lockedItems = new List<LockItem> ();
			}
			return _lockedItems;
		}
	}
	List<LockItem> _lockedItems;

	public LockItem GetLockItemByID (int id) {
		foreach (LockItem item in LockedItems) {
			if (item.Id == id) {
				return item;
			}
		}
		return null;
	}
	
	public void AddLockItem (LockItem item) {
		LockedItems.Add (item);
		EventManager.Instance.UpdateLockItems (item.Id, true);
	}
	
	/// <summary>
	/// Gives the record a new recovery time RECOVERY_TIME ahead on the game timer, saves it, then
	/// registers the lock and announces it as locked. The record is reread by id so the stored copy
	/// is the one that changes.
	/// </summary>
	public void AddLockItem (InventoryDB_Record rec) {
		DateTime newTime = SunController.Instance.GetGameTimerTime (RECOVERY_TIME);
		LockItem item = new LockItem () { Id = rec.id };
		rec = inventoryDB.GetRecord (rec.id);
		rec.RecoveryTime = newTime;
		inventoryDB.ChangeItem (rec);
		AddLockItem (item);
	}

	/// <summary>
	/// Timer text shows minutes and zero-padded seconds, so 2 minutes 5 seconds reads 2:05. Expired
	/// entries are unlocked inside the loop but removed only afterwards with RemoveAll, since the
	/// list cannot change while it is being enumerated.
	/// </summary>
	private void UpdateRecoveryItems () {
		if (LockedItems.Count == 0) {
			return;
		}
		foreach (LockItem item in LockedItems) {
			TimeSpan time = SunController.Instance.GetRealRemainedTimerTime (ItemRecoveryTime (item.Id));
			string str = time.Minutes + ":" + time.Seconds.ToString ("00");
			if (item.CurrentFastSlot != null) {
				item.CurrentFastSlot.SetTimer (str);
			}
			if (item.CurrentInventoryFastSlot != null) {
				item.CurrentInventoryFastSlot.SetTimer (str);
			}
			if (item.CurrentInventorySlot != null) {
				item.CurrentInventorySlot.SetTimer (str);
			}
			
			if (SunController.Instance.CompareTimer (ItemRecoveryTime (item.Id))) {
				EventManager.Instance.UpdateLockItems (item.Id, false);
				if (item.CurrentInventorySlot != null) {
					
					InventoryDB_Record rec = inventoryDB.GetRecord (item.Id);
					Debug.Log (rec.count + " " + rec.LockCount);
					// After expiry the slot stays locked only if the whole stack is locked, that
					// is, when count equals LockCount.
					item.CurrentInventorySlot.SetLockState (rec.count == rec.LockCount);
					item.CurrentInventorySlot.SetActiveCountText (true);
					item.CurrentInventorySlot.SetActiveTimerText (false);
				}
				
			}
		}
		LockedItems.RemoveAll (item => SunController.Instance.CompareTimer (ItemRecoveryTime(item.Id)));
	}
	
	/// <summary>
	/// Returns the existing entry if there is one. Returns null on a new game or when the stored
	/// recovery time has already passed. Otherwise it registers a new entry. InventorySlot treats a
	/// non-null result as an active timer.
	/// </summary>
	public LockItem AddToLockedItems (int id) {
		LockItem item = GetLockItemByID (id);
		if (item != null) {
			return item;
		}
		if (MySingleton.isNewGame) {
			return null;
		}
		DateTime time = inventoryDB.GetRecord (id).RecoveryTime;
		if (SunController.Instance.CompareTimer (time)) {
			return null;
		}
		item = new LockItem () { Id = id };
		AddLockItem (item);
		return item;
	}

	public string UpdateInventoryCapacity () {
		_inventoryCapacityCountText.text = BelongingsStackManager.Instance.InventoryStacks.Count + "/" + InventoryCapacity;
		return _inventoryCapacityCountText.text;
	}
	
	[SerializeField]
	private Text _inventoryCapacityCountText;
	
	public readonly float RECOVERY_TIME = 120f;

	public void ChangeItemRecoveryTime (DateTime dayTime, int id) {
		
		
		InventoryDB_Record rec = inventoryDB.GetRecord (id);
		rec.RecoveryTime = dayTime;
		inventoryDB.ChangeItem (rec);
	}
	
	public DateTime ItemRecoveryTime (int id) {
		InventoryDB_Record rec = inventoryDB.GetRecord (id);
		return rec.RecoveryTime;
	}

	public bool CheckInLockedItems (int id) {
		var item = LockedItems.Find (temp => temp.Id == id);
		if (item != null) {
			return true;
		}
		return false;
	}

	GameObject TempSlot;
	
	/// <summary>
	/// Ties an item id to up to three slot views that show its countdown. Any of the three may be
	/// null.
	/// </summary>
	public class LockItem {
		public int Id { get; set; }
		public GameItems.BaseSlot CurrentInventorySlot {get;set;}
		public GameItems.BaseSlot CurrentFastSlot {get;set;}
		public GameItems.BaseSlot CurrentInventoryFastSlot {get;set;}
	}
}
