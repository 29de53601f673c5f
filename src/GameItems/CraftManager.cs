/*
 * Runs the crafting panel and nearby cooking for the player. Selecting an item loads its recipe
 * rows from the SQLite craft table and shows ingredient slots scaled by a multiplier. A craft
 * request checks ingredients and then starts a timed coroutine, offers to buy the missing
 * ingredients for gold, or shows an unlock tip; in multiplayer it is handed to NetworkController.
 * The coroutine fills a progress bar, grants the product and fires signals and analytics. It
 * shares CraftProgress with the boost and skip actions and with the save handler, which stores the
 * running craft as XML for the load handler to resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SQLite4Unity3d;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Events;
using DevToDev;
using FenlaZa;
using GameEvents;
using GALMEZA.Patterns;
using static GALMEZA.Patterns.Base;

namespace GameItems
{
    [ExecuteInEditMode]
    public partial class CraftManager : MonoBehaviour
    {
        #region Fields

        public const string workbanckKey = "WORKBENCH";
        private const int SKIP_CRAFT_GOLD = 5;
        private const string SAVE_DATA_KEY = "CACHED_CRAFT_DATA";

        /// <summary>
        /// Backing field for instance; Awake sets it, otherwise the getter finds the scene object
        /// on first access.
        /// </summary>
        private static CraftManager _instance;

        [Inject] private CraftSignal _craftSignal;


        [SerializeField] [Header("Item Info")] private Text nameRes;
        [SerializeField] private Image icon;
        /// <summary>
        /// Id of the item shown in the panel; 0 means nothing is selected, which CreatSlots and
        /// RecepieSlots() check before acting.
        /// </summary>
        [SerializeField] private int lastSlotID;
        [SerializeField] private Transform craftRoot;
        [SerializeField] private Transform recepieRoot;


        [SerializeField] [Header("Craft Indicators")]
        private Image craftIndicator;

        [SerializeField] private Image craftFill;
        [SerializeField] private Text craftTextTime;
        [SerializeField] private GameObject craftButton;

        [SerializeField] [Header("Craft Multiplier")]
        private int multiplier;

        [SerializeField] private Text multiplierText;
        [SerializeField] private Text craftTimeText;
        /// <summary>
        /// Craft time of one unit of the selected item, taken from BalanceManager in SetInfo; the
        /// run time is this value times multiplier.
        /// </summary>
        private float craftTime;

        private int filter;

        /// <summary>
        /// Id of the item being crafted, set when the Craft coroutine starts and used by Cancel,
        /// the skip analytics and the save handler.
        /// </summary>
        private int craftingID;

        public static event Action<int> itemCrafted;

        /// <summary>
        /// Fraction of the running craft that is done, from 0 to 1; the Craft loop,
        /// BoostCraftProgress and OnSaveHandler all read or change it.
        /// </summary>
        public float CraftProgress { get; private set; }


        private int _lastSlotFilter;

        /// <summary>
        /// Non-null only while a craft runs: Craft creates it and FinishCraft clears it, so
        /// OnSaveHandler can tell whether there is anything to store.
        /// </summary>
        private CraftSaveData _savedData;

        private SQLite.TableQuery<CraftRecord> _craftTable;


        public SQLite.TableQuery<CraftRecord> craftTable
        {
            // The query is cached, but it is fetched again whenever it is null or returns no rows,
            // so every access on a cached query also runs an Any query.
            get
            {
                if (_craftTable == null || (!_craftTable.Any()))
                {
                    Debug.Log("Getting craft table");
                    _craftTable = InventoryDB.new_craftDB._connection.Table<CraftRecord>();
                }
                return _craftTable;
            }
        }

        private List<WorkbenchState> _enabledWorkbenches = new List<WorkbenchState>();

        public List<WorkbenchState> EnabledWorkbenches
        {
            get { return _enabledWorkbenches; }
            set { _enabledWorkbenches = value; }
        }

        private Dictionary<int, int> _craftTableInv = new Dictionary<int, int>();
        private Dictionary<int, int> _crafTableChest = new Dictionary<int, int>();

        /// <summary>
        /// The running craft coroutine; IsCrafting and the early return in SetInfo treat a non-null
        /// value as a craft in progress.
        /// </summary>
        private IEnumerator crafting;

        /// <summary>
        /// Total length in seconds of the running craft, used as the divisor for progress per frame
        /// and per boost.
        /// </summary>
        private float _craftTime = 0;
        /// <summary>
        /// Seconds of progress added by one boost: on a 120 second craft, one boost adds 60 / 120 =
        /// 0.5 to CraftProgress.
        /// </summary>
        private float _boostTime = 60;

        public bool IsCrafting
        {
            get
            {
                return crafting != null;
            }
        }

        private List<BalanceManager.ShopResource> _shopRes;

        private int _summaryCost = 0;

        public static CraftManager instance
        {
            get
            {
                // Finds the CraftManager in the scene only on first use and then reuses the cached
                // instance.
                return _instance ?? (_instance = FindObjectOfType<CraftManager>());
            }
        }

        public static CookingPot nearestPot;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            // Registers this object as the shared instance and hides the indicator, recipe list
            // and craft button until an item is selected.
            _instance = this;
            SetActive(false);
        }

        private void OnEnable()
        {
            // Each handler added here is removed in OnDisable, so a disabled panel gets no pot,
            // level-up, tab or save callbacks.
            CookingPot.onCookingTriggerEnter += SetCookingPotTriggerEnter;
            CookingPot.onCookingTriggerExit += SetCookingPotTriggerExit;

            // On level up the parameterless CreatSlots rebuilds the grid with the last used
            // filter, so newly unlocked recipes appear.
            PlayerStats.onPlayerLevelUp += CreatSlots;
            EventManager.Instance.onCookButton += CookButton;
            EventManager.Instance.onActiveTab += ContinueCraft;
            SaveController.onLoad += OnLoadHandler;
            SaveController.onSaveID += OnSaveHandler;
        }

        private void OnDisable()
        {
            CookingPot.onCookingTriggerEnter -= SetCookingPotTriggerEnter;
            CookingPot.onCookingTriggerExit -= SetCookingPotTriggerExit;
            PlayerStats.onPlayerLevelUp -= CreatSlots;
            EventManager.Instance.onCookButton -= CookButton;
            EventManager.Instance.onActiveTab -= ContinueCraft;
            SaveController.onLoad -= OnLoadHandler;
            SaveController.onSaveID -= OnSaveHandler;
        }

        #endregion

        /// <summary>
        /// Adds each workbench and fires a signal whose payload is the numeric type and level
        /// joined by a bar, for example type 2 at level 1 gives "2|1".
        /// </summary>
        public void AddWorkBench(WorkbenchState[] workbench)
        {
            foreach (var state in workbench)
            {
                EnabledWorkbenches.Add(state);
                _craftSignal.Fire("AddWorkbench", ((int)state.Type).ToString() + "|" + state.Level.ToString(), "0");
            }
        }

        public void RemoveWorkBench(WorkbenchState[] workbench)
        {
            foreach (var state in workbench)
            {
                // List.Remove drops only the first equal entry and removes nothing if there is no
                // match, but the signal below is still fired.
                EnabledWorkbenches.Remove(state);
                _craftSignal.Fire("RemoveWorkbench", ((int)state.Type).ToString() + "|" + state.Level.ToString(), "0");
            }
        }


        /// <summary>
        /// Changes the multiplier by a delta and clamps it to at least 1, so passing minus the
        /// current value resets it to 1 (4 plus -4 is 0, which is raised to 1). Then it refreshes
        /// both labels, for example a 15 second item at multiplier 3 shows 45, and rebuilds the
        /// ingredient slots with scaled counts.
        /// </summary>
        public void AddMultiplier(int value)
        {
            multiplier += value;
            if (multiplier < 1)
                multiplier = 1;
            multiplierText.text = multiplier.ToString();
            craftTimeText.text = Localization.GetTip("Time") + ": " + (craftTime * multiplier).ToString();
            RecepieSlots(lastSlotID);
        }

        /// <summary>
        /// Rebuilds the ingredient slots only when an item is selected, since id 0 has no recipe
        /// rows.
        /// </summary>
        public void RecepieSlots()
        {
            if (lastSlotID != 0)
            {
                RecepieSlots(lastSlotID);
            }
        }

        /// <summary>
        /// BitConverter gives the four bytes in platform byte order, so on a little-endian machine
        /// bit index i of the 32-bit array is bit i of the value.
        /// </summary>
        public static System.Collections.BitArray ToBitArray(int value)
        {
            return new System.Collections.BitArray(BitConverter.GetBytes(value));
        }

        #region Craft

        public void CreatSlots()
        {
            CreatSlots(_lastSlotFilter);
        }


        /// <summary>
        /// Rebuilds the craft grid for one item type at the player's current level and stores the
        /// filter for the parameterless overload. When nothing is selected yet, it selects the
        /// first slot's item, so craftRoot must have at least one child at that point.
        /// </summary>
        public void CreatSlots(int slotFilter)
        {
            Debug.Log("Creat Craft Slots");
            filter = slotFilter;
            Singleton<InventoryDB>.Instance.CreatingCraftSlots<CraftSlot>(
                craftRoot, InventoryDB.new_craftDB, Singleton<InventoryDB>.Instance.prefabSlotCraft, (ItemTypes) slotFilter,
                PlayerStats.GetCurrentLevel());
            _lastSlotFilter = slotFilter;
            if (lastSlotID == 0)
            {
                SetDefaultCraftItem();
            }

            EventManager.Instance.RaiseOnCraftSlotsCreated(slotFilter);
        }

        /// <summary>
        /// Selects an item for the panel. The cook listeners are notified first, even while a craft
        /// runs, and after that the panel is left untouched until the craft finishes. Otherwise it
        /// hides the controls, loads the unit craft time and resets the multiplier to 1, which also
        /// rebuilds the ingredients. It then sets the name and icon, and shows the recipe and craft
        /// button again only if the item has recipe rows; items without rows keep them hidden.
        /// </summary>
        public void SetInfo(int itemID)
        {
            
            SetInfoEvent(itemID);
            
            if (crafting != null)
                return;

            string nameRes = DB_Core.IdToName(itemID);
            
            SetActive(false);
            lastSlotID = itemID;

            if (lastSlotID != 0)
                craftTime = BalanceManager.GetItemData(lastSlotID).craftTime;
            
            craftTimeText.text = Localization.GetTip("Time") + ": " + craftTime;
            AddMultiplier(-multiplier);
            this.nameRes.text = Localization.GetItemName(nameRes);
            this.icon.sprite = DB_Core.GetItemSprite(lastSlotID);
            this.icon.color = Color.white;

            RecepieSlots(itemID);
            
            if (craftTable.Count(x => x.item_id == itemID) != 0)
            {
                SetCraft(true);
            }
            EventManager.Instance.RaiseOnCraftInfoSet(itemID);
        }

        public void SetDefaultCraftItem()
        {
            // Takes the first item of the first slot under craftRoot; this fails if the grid is
            // empty or that slot has no items.
            int itemID = craftRoot.GetChild(0).GetComponent<CraftSlot>().items[0].id;
            SetInfo(itemID);
        }

        #endregion

        /// <summary>
        /// Clears the ingredient list and spawns one pooled slot per recipe row. Each slot shows
        /// res_count times multiplier, for example 3 planks at multiplier 2 shows 6.
        /// </summary>
        void RecepieSlots(int itemID)
        {
            Singleton<InventoryDB>.Instance.RemovingSlots(recepieRoot, true);
            foreach (CraftRecord craftRecord in craftTable.Where(x => x.item_id == itemID))
            {
                GameObject obj = SmartPool.Instance.Spawn(Singleton<InventoryDB>.Instance.prefabRecepieSlot);

                obj.transform.SetParent(recepieRoot);
                obj.transform.localScale = Vector3.one;
                RecepieSlot rec = obj.GetComponent<RecepieSlot>();
                rec.InitializeSlot(craftRecord.res_id, craftRecord.res_count * multiplier);
                rec.SetActiveCountText(true);
            }
        }

        /// <summary>
        /// Checks only the first recipe row; the item must have at least one row, because First
        /// fails otherwise. The check allows levels up to one above the current level: at level 4 a
        /// recipe needing level 5 passes and one needing level 6 does not.
        /// </summary>
        public bool CanCraft(int itemID)
        {
            var craftRecord = craftTable.First(item => item.item_id == itemID);

            if (craftRecord.player_level > PlayerStats.GetCurrentLevel() + 1)
                 return false;
            return true;
        }


        /// <summary>
        /// In multiplayer the server handles the craft with the current selection and multiplier;
        /// offline it runs locally and is logged to analytics.
        /// </summary>
        public void CraftItem()
        {
            if (MySingleton.isMultiplayer)
            {
                SingletonMonoBehaviour<NetworkController>.Instance.DoCraft(lastSlotID, multiplier);
            }
            else
            {
                CraftItem(lastSlotID, multiplier);

                MySingleton.Instance.googleAnalytics.SendEvent("Interface", "Craft Start " + DB_Core.IdToName(lastSlotID),
                    "Crafting", 1);
            }
        }

        /// <summary>
        /// Resumes a craft whose full length is endCraftTime times count, starting currentCraftTime
        /// seconds in.
        /// </summary>
        public void ContinueCraft(int id, int count, int endCraftTime, float currentCraftTime)
        {
            crafting = Craft(id, endCraftTime * count, currentCraftTime);
            StartCoroutine(crafting);
        }

        /// <summary>
        /// The multiplier parameter goes only to the ingredient check; SetCraft then uses the field
        /// multiplier and the selected item's craftTime for the duration.
        /// </summary>
        public void CraftItem(int id, int multiplier)
        {
            Debug.Log(" sfasdfdasfdasfads count == " + InventoryDB.itemsDB.GetTable<ItemDataDB>().Count);

            if ((id <= 0) && (id >= InventoryDB.itemsDB.GetTable<ItemDataDB>().Count))
            {
                Debug.LogError("TryCraft() id <= 0");
            }

            // CHECK IS ENOUGHT INGRIDIENTS
            CraftItemMessages craftItemMessages =
                CheckIngridients(id, craftTable, multiplier);

            // CanNotCraft does nothing here; each other result either starts the craft or opens
            // the matching dialog.
            switch (craftItemMessages)
            {
                case (CraftItemMessages.CanNotCraft):
                    break;
                case (CraftItemMessages.CanCraft):
                    SetCraft(id);
                    break;
                case (CraftItemMessages.BuyIngredients):
                    SetByingDialog();
                    break;
                case (CraftItemMessages.UnlockInventorySlot):
                    SetUnlockTip();
                    break;
            }
        }

        /// <summary>
        /// Takes from the inventory and from chests whatever amounts _craftTableInv and
        /// _crafTableChest hold when this runs, then starts the timed coroutine from zero.
        /// </summary>
        void SetCraft(int id)
        {
            // Remove Item from Inventory
            foreach (KeyValuePair<int, int> pair in _craftTableInv)
            {
                InventoryDB.inventoryDB.RemoveItem(pair.Key, pair.Value);
            }

            foreach (KeyValuePair<int, int> pair in _crafTableChest)
            {
                InventoryDB.inventoryDB.RemoveItemFromChests(pair.Key, pair.Value);
            }

            crafting = Craft(id, craftTime * multiplier, 0);
            StartCoroutine(crafting);
        }

        void SetUnlockTip()
        {
            TipsController.instance.SetTip("Resources unavailable, unlock inventory slot");
        }

        /// <summary>
        /// Offers to buy all missing ingredients for their summed gold price. On yes with enough
        /// gold, it charges the gold, logs analytics and adds the shortfall to the inventory, but
        /// it does not start the craft.
        /// </summary>
        void SetByingDialog()
        {
            int itemsCost = CheckCostOfItems();
            string s = Localization.GetError("Not enough resources! Do you wanna Buy it? You need only");
            string s2 = Localization.GetError("gold to buy all needed resources!");
            ErrorDialog.Instance.SetError(s + itemsCost + s2,
                // buy yes callback  
                () =>
                {
                    if (Wallet.CanBuy(itemsCost))
                    {
                        Wallet.Buy(itemsCost);
                        DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
                        eventParams.AddParam("choice", "coins purchase");
                        eventParams.AddParam("level", PlayerStats.GetCurrentLevel());
                        DevToDev.Analytics.CustomEvent("Insufficient resources", eventParams);
                        AddNessesaryItems();
                        ErrorDialog.Instance.SetActive(false);
                    }
                    else
                    {
                        ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney);
                        ErrorDialog.Instance.SetActive(false);
                    }
                }
                );
        }

        public void BoostCraftProgress()
        {
            // Advances progress by _boostTime over the run length; the Craft loop reads
            // CraftProgress on its next frame, so a boost that reaches 1 ends the craft on that
            // frame.
            CraftProgress += _boostTime / _craftTime;
            if (craftTime < 0)
                Skip();
        }

        /// <summary>
        /// Drives one craft frame by frame. The start fraction is currentTime over the total, for
        /// example 12 of 30 seconds gives 0.4 and shows 18 seconds left. Each frame adds deltaTime
        /// over the total and copies CraftProgress into the loop variable, so boosts take effect at
        /// once. With a total of 0 and currentTime 0 the start is NaN, the loop is skipped and the
        /// item is granted at once.
        /// </summary>
        public IEnumerator Craft(int id, float craftTime, float currentTime = 0)
        {
            _savedData = new CraftSaveData();
            _craftTime = craftTime;
            CraftProgress = 0;
            // Hides the recipe and craft button and shows the progress indicator for the length of
            // the craft.
            SetCraft(false);

            craftingID = id;

            var start = currentTime / _craftTime;
            CraftProgress = start;

            for (float i = start; i < 1; i += Time.deltaTime / _craftTime)
            {
                CraftProgress += Time.deltaTime / _craftTime;
                craftFill.fillAmount = CraftProgress;
                i = CraftProgress;
                craftTextTime.text = ((int) (_craftTime * (1 - i))).ToString();
                yield return null;
            }

            SetCraft(true);
            // Add Item to Equipment

            int itemsCount = (id == (int) (BalanceManager.NameToId(AllItems.MakeshiftWoodenArrows.ToString()))) ? 10 : 1;
            itemsCount *= multiplier;
            // In multiplayer nothing is added here; FinishCraft asks the server for the item data,
            // and FinishCraftFromServer grants the items.
            if (!MySingleton.isMultiplayer)
            {
                InventoryDB.inventoryDB.AddItem(id, itemsCount);
                Interface_Equip.Instance.Refresh();
                TipsController.instance.SetTip(Localization.GetItemName(DB_Core.IdToName(id)) + " craft completed!");
                PickupEffect(id, PlayerStats.instance.transform.position + PlayerStats.instance.transform.forward);
                ItemsLogManager.instance.AddLog(id, itemsCount);
            }

            _craftSignal.Fire("CompleteCraft", id.ToString(), itemsCount.ToString());


            CustomEventParams eventParams = new CustomEventParams();
            eventParams.AddParam("item", id);
            eventParams.AddParam("level", PlayerStats.GetCurrentLevel());

            DevToDev.Analytics.CustomEvent("Item creation", eventParams);
            
            if(itemCrafted!=null)
                itemCrafted(id);

            // crafting is still set at this point, so this call only notifies the cook listeners.
            // The second call, after FinishCraft clears crafting, refreshes the panel fully.
            SetInfo(id);
            yield return null;
            FinishCraft(id);

            SetInfo(id);
        }

        /// <summary>
        /// Shows the product icon flying from a point in front of the player; it does nothing when
        /// there is no camera to project the point through.
        /// </summary>
        void PickupEffect(int id, Vector3 pos)
        {
            if (SettingsController.Instance.GetNPCamera() == null)
            {
                return;
            }

            Effect2DMoveIconArgs moveIconArgs = new Effect2DMoveIconArgs()
            {
                ViewportPosition = SettingsController.Instance.GetNPCamera().WorldToViewportPoint(pos),
                Icon = DB_Core.GetItemSprite(id)
            };
            EffectController.instance.CreateEffect(Effect2DType.MoveIcon, moveIconArgs);
        }

        /// <summary>
        /// Grants the server-confirmed product, using the same 10-or-1 rule as Craft scaled by the
        /// network's multiplier.
        /// </summary>
        public void FinishCraftFromServer(ItemDataInfo craftInfo)
        {
            InventoryDB.inventoryDB.AddItem(craftInfo.itemId,
                (craftInfo.itemId == (int) (BalanceManager.NameToId(AllItems.MakeshiftWoodenArrows.ToString()))
                    ? 10
                    : 1)
                * SingletonMonoBehaviour<NetworkController>.Instance.CraftMultipier);
        }

        /// <summary>
        /// Returns how many crafting levels the longest ingredient chain has. If A is made from B,
        /// B from C and C has no recipe, then C gives 2, B gives 2 and A gives 2; an item with no
        /// recipe gives 0. The recipe rows must not form a cycle, because the recursion would not
        /// end.
        /// </summary>
        public int GetRecepieDeep(int id, int count = 0)
        {
            CraftRecord[] craftRecords = craftTable.Where(x => x.item_id == id).ToArray();

            if (craftRecords.Length > 0)
                count++;
            int maxdeep = 0;
            foreach (CraftRecord id1 in craftRecords)
            {
                int countTmp = GetRecepieDeep(id1.res_id, count);
                maxdeep = countTmp > maxdeep ? countTmp : maxdeep;
            }

            count = maxdeep > count ? maxdeep : count;
            return count;
        }

        /// <summary>
        /// Offline it stops the craft and returns each ingredient at res_count times the current
        /// multiplier. In multiplayer the server handles the break. The CancelCraft signal is fired
        /// in both cases.
        /// </summary>
        public void Cancel()
        {
            if (MySingleton.isMultiplayer)
            {
                SingletonMonoBehaviour<NetworkController>.Instance.BreakCraft();
            }
            else
            {
                MySingleton.Instance.googleAnalytics.SendEvent("Interface", "Craft Cancel" + DB_Core.IdToName(craftingID),
                    "Crafting", 1);
                FinishCraft(craftingID);
                foreach (CraftRecord craftRecord in craftTable.Where(x => x.item_id == craftingID))
                {
                    InventoryDB.inventoryDB.AddItem(craftRecord.res_id, craftRecord.res_count * multiplier);
                }
            }

            _craftSignal.Fire("CancelCraft", craftingID.ToString(), multiplier.ToString());
        }

        /// <summary>
        /// Handles the server's cancel: it stops the local craft and refunds each listed item at
        /// its recipe count times the network multiplier, not the count carried in the list.
        /// </summary>
        public void CancelCraft(List<ItemDataInfo> breakItems)
        {
            FinishCraft(SingletonMonoBehaviour<NetworkController>.Instance.CraftItemId);
            int craftItemId = SingletonMonoBehaviour<NetworkController>.Instance.CraftItemId;

            foreach (ItemDataInfo item in breakItems)
            {
                // Each returned item is matched to the recipe row that uses it as an ingredient
                // of the product being crafted.
                var craftRec = craftTable.First(rec => rec.item_id == craftItemId && rec.res_id == item.itemId);
                InventoryDB.inventoryDB.AddItem(craftRec.res_id,
                    craftRec.res_count * SingletonMonoBehaviour<NetworkController>.Instance.CraftMultipier);
            }
        }

        /// <summary>
        /// Takes each ingredient of the given item from the inventory only, at res_count times
        /// multiply, without checking chests.
        /// </summary>
        void RemoveItems(int id, int multiply)
        {
            // Remove Item from Inventory
            foreach (CraftRecord craftRecord in craftTable.Where(x => x.item_id == id))
            {
                InventoryDB.inventoryDB.RemoveItem(craftRecord.res_id, craftRecord.res_count * multiply);
            }
        }

        /// <summary>
        /// Adds up the gold price of the shortfall of each ingredient of the selected item,
        /// counting both inventory and chests. Shop entries are matched by item name. An ingredient
        /// with no matching entry adds nothing, and one with several matching entries is priced
        /// once per entry.
        /// </summary>
        public int CheckCostOfItems()
        {
            _shopRes = BalanceManager.ShopBalance;
            _summaryCost = 0;
            foreach (CraftRecord craftRecord in craftTable.Where(x => x.item_id == lastSlotID))
            {
                InventoryDB_Record item = InventoryDB.inventoryDB.GetRecord(craftRecord.res_id);

                int itemInChestsCount = InventoryDB.inventoryDB.GetItemInChests(craftRecord.res_id);
                if (craftRecord.res_count*multiplier > item.count + itemInChestsCount)
                {
                    Debug.Log("item id " + craftRecord.res_id);
                    foreach (BalanceManager.ShopResource shopRes in this._shopRes)
                    {
                        if (shopRes.Name == item.name)
                        {
                            // The amount bought is res_count times the multiplier minus the
                            // available count, priced per unit as HP / files[0].Cnt. For example,
                            // with res_count 5, multiplier 2 and 7 available, 10 - 7 = 3 units are
                            // priced.
                            _summaryCost += (craftRecord.res_count*multiplier - (item.count + itemInChestsCount))*
                                            (shopRes.HP/shopRes.files[0].Cnt);
                            Debug.Log("shop res count  " + shopRes.Count);
                        }
                        
                    }
                    
                }
            }
            return _summaryCost;
        }

        /// <summary>
        /// Adds exactly the missing amount of each ingredient as a shop purchase, so that inventory
        /// plus chests just covers the recipe; AddMultiplier(0) then refreshes the labels and slots
        /// without changing the multiplier.
        /// </summary>
        public void AddNessesaryItems()

        {
            foreach (CraftRecord craftRecord in craftTable.Where(x => x.item_id == lastSlotID))
            {
                InventoryDB_Record item = InventoryDB.inventoryDB.GetRecord(craftRecord.res_id);

                int itemInChestsCount = InventoryDB.inventoryDB.GetItemInChests(craftRecord.res_id);
                if (craftRecord.res_count*multiplier > item.count + itemInChestsCount)
                {
                    Debug.Log(" there is item id " + item.id + "   name  = " + item.name);
                    InventoryDB.inventoryDB.AddItem(craftRecord.res_id, craftRecord.res_count*multiplier - (item.count + itemInChestsCount), ItemSource.Shop);

                }
            }
            AddMultiplier(0);
        }

        /// <summary>
        /// Stops and clears the craft coroutine and its save data so IsCrafting turns false and the
        /// next save writes an empty value; it also restores the recipe view and, in multiplayer,
        /// asks the server for the finished item.
        /// </summary>
        void FinishCraft(int id)
        {
            StopCoroutine(crafting);
            crafting = null;
            _savedData = null;
            SetCraft(true);

            if (MySingleton.isMultiplayer)
            {
                SingletonMonoBehaviour<NetworkController>.Instance.GetItemData(id);
            }
        }

        /// <summary>
        /// Logs the ad-reward analytics and applies a single boost of _boostTime seconds, which
        /// completes only crafts of at most that length.
        /// </summary>
        public void Skip()
        {
            DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
            eventParams.AddParam("item", DB_Core.IdToName(craftingID));
            eventParams.AddParam("level", PlayerStats.GetCurrentLevel());
            DevToDev.Analytics.CustomEvent("Instant craft for ads", eventParams);
            BoostCraftProgress();
        }

        /// <summary>
        /// Confirms with a dialog, then spends SKIP_CRAFT_GOLD gold for one boost; without enough
        /// gold it shows the not-enough-money error instead.
        /// </summary>
        public void SkipForGold()
        {
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftSkip,
                // buy yes callback  
                () =>
                {
                    if (Wallet.CanBuy(SKIP_CRAFT_GOLD))
                    {
                        Wallet.Buy(SKIP_CRAFT_GOLD);
                        BoostCraftProgress();

                        MySingleton.Instance.googleAnalytics.SendEvent("Buy", "Skip Craft" + DB_Core.IdToName(craftingID),
                            "Crafting", 1);

                        DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
                        eventParams.AddParam("item", DB_Core.IdToName(craftingID));
                        eventParams.AddParam("level", PlayerStats.GetCurrentLevel());
                        DevToDev.Analytics.CustomEvent("Instant craft for coins", eventParams);

                        ErrorDialog.Instance.SetActive(false);
                    }
                    else
                    {
                        ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney);
                    }
                }
                );
        }

        public void SkipCraft(int craftId)
        {
            FinishCraft(craftId);
        }

        /// <summary>
        /// Shows or hides the indicator, recipe list and craft button all together; SetCraft below
        /// instead shows the indicator only when the other two are hidden.
        /// </summary>
        public void SetActive(bool state)
        {
            craftIndicator.gameObject.SetActive(state);
            recepieRoot.gameObject.SetActive(state);
            craftButton.SetActive(state);
        }

        public void SetCraft(bool state)
        {
            craftIndicator.gameObject.SetActive(!state);
            recepieRoot.gameObject.SetActive(state);
            craftButton.SetActive(state);
        }

        /// <summary>
        /// Runs on tab activation. It restarts the server's last craft once and clears the ready
        /// flag first, so later tab switches do not start it again.
        /// </summary>
        void ContinueCraft()
        {
            NetworkController net = SingletonMonoBehaviour<NetworkController>.Instance;

            if (net.ReadyToContinueLastCraft)
            {
                net.ReadyToContinueLastCraft = false;

                crafting = Craft(net.CraftItemId, net.CraftTime, net.CurrentCraftTime);
                StartCoroutine(crafting);
            }
        }

        #region Cook

        /// <summary>
        /// Static listener list behind the setInfo event; SetInfoEvent calls it with the selected
        /// item id whenever SetInfo runs.
        /// </summary>
        static Action<int> setInfoCook;

        public static event Action<int> setInfo
        {
            add { setInfoCook += value; }
            remove { setInfoCook -= value; }
        }

        public void SetInfoEvent(int item)
        {
            if (setInfoCook != null)
                setInfoCook(item);
        }

        /// <summary>
        /// Cooks one unit at the nearest pot. If the ingredients are there, it lowers the pot's
        /// warmth by the item's craft time, removes one recipe's worth and grants 1, or 10 for the
        /// wooden arrows. Otherwise a dialog offers to open player tab 3. Either way the pot's
        /// enter trigger is raised again to refresh its state.
        /// </summary>
        void CookButton(int value)
        {
            int itemID = value;
            var itemData = BalanceManager.GetItemData(itemID);

            // CHECK CRAFT INGRIDIENTS
            if (CheckCraftIngridients(itemID, craftTable, 1))
            {
                nearestPot.Warm.CurrentValue -= itemData.craftTime;

                // Remove Item from Inventory
                foreach (CraftRecord craftRecord in craftTable.Where(x => x.item_id == value))
                {
                    InventoryDB.inventoryDB.RemoveItem(craftRecord.res_id, craftRecord.res_count);
                }

                InventoryDB.inventoryDB.AddItem(itemID, (itemID ==
                                                         (int) (BalanceManager.NameToId(AllItems
                                                             .MakeshiftWoodenArrows.ToString())))
                    ? 10
                    : 1);
            }
            else
            {
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftFail,
                    () =>
                    {
                        InterfaceController.Instance.SetActiveTab(InterfaceController.Instance.PlayerTabs[3]);
                        ErrorDialog.Instance.SetActive(false);
                    }
                );
            }

            CookingPot.OnCookingTriggerEnter(nearestPot);
        }

        private IEnumerator _updateCooking;


        /// <summary>
        /// Remembers the pot just entered and starts the refresh coroutine only once, because
        /// _updateCooking stays set after the first start.
        /// </summary>
        void SetCookingPotTriggerEnter(CookingPot pot)
        {
            nearestPot = pot;
            
            if (_updateCooking == null)
            {
                _updateCooking = UpdateCooking();
                StartCoroutine(_updateCooking);
            }
        }

        /// <summary>
        /// Raises the pot's enter trigger every second while a pot is near; it runs for the life of
        /// this component.
        /// </summary>
        private IEnumerator UpdateCooking()
        {
            while (true)
            {
                if (nearestPot != null)
                    CookingPot.OnCookingTriggerEnter(nearestPot);
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Clears the pot only if it is the one being left, so leaving an older pot after entering
        /// a newer one keeps the newer one.
        /// </summary>
        void SetCookingPotTriggerExit(CookingPot pot)
        {
            if (nearestPot == pot)
                nearestPot = null;
        }

        #endregion

        /// <summary>
        /// With no craft running it writes an empty string, so loading that slot finds nothing to
        /// resume. Otherwise it stores the item, the progress fraction and the multiplier as XML.
        /// </summary>
        private void OnSaveHandler(int saveID)
        {
            if (_savedData == null)
            {
                SaveController.instance.WriteKey(SAVE_DATA_KEY, String.Empty, saveID);
                return;
            }
            _savedData.ID = craftingID;
            _savedData.snapshotCraftTime = CraftProgress;
            _savedData.Count = multiplier;
            string str = XmlSerial.GetXML(_savedData);
            SaveController.instance.WriteKey(SAVE_DATA_KEY, str, saveID);
        }

        /// <summary>
        /// Restores a saved offline craft. SetInfo loads the unit time, and the multiplier is
        /// restored afterwards, because SetInfo resets it to 1. The elapsed time is the fraction
        /// times the total: 0.25 of 20 seconds times 3 starts 15 seconds into 60. If a craft is
        /// already running, SetInfo returns early and craftTime keeps its old value.
        /// </summary>
        private void OnLoadHandler()
        {
            if (MySingleton.isMultiplayer)
                return;
            string str = SaveController.GetKey<string>(SAVE_DATA_KEY, MySingleton.saveID);
            if (string.IsNullOrEmpty(str))
            {
                Debug.Log("empty str");
                return;
            }
            _savedData = XmlSerial.GetObjectFromXML<CraftSaveData>(str);
            SetInfo(_savedData.ID);
            multiplier = _savedData.Count;
            crafting = Craft(_savedData.ID, craftTime * multiplier, _savedData.snapshotCraftTime * craftTime * multiplier);
            StartCoroutine(crafting);
        }

        /// <summary>
        /// Result of the ingredient check, which CraftItem turns into starting the craft, a buy
        /// dialog, an unlock tip or no action.
        /// </summary>
        public enum CraftItemMessages
        {
            CanNotCraft = 0,
            CanCraft = 1,
            BuyIngredients = 2,
            UnlockInventorySlot = 3,
        }
    }
}
