/*
 * Runs the chest transfer panel. It listens on EventManager for a chest opening or closing, for
 * slot clicks and for the slider's accept button. A clicked slot's first item is copied into
 * _chosenItem and the count slider is shown. On accept, the handlerId of that copy picks the
 * direction: 0 moves the item into the chest, and any other value moves it back to the inventory.
 * Both paths write through InventoryDB and then rebuild both slot grids in RefreshChestSlots.
 * handleChest must run first, because the click and accept handlers dereference _chestDB and
 * _chosenItem.
 */
using GameEvents;
using GameItems;
using UnityEngine;
using UnityEngine.UI;


public class ChestController : MonoBehaviour
{

    /// <summary>
    /// The open chest's component. handleChest sets it, and it is null when no chest is open.
    /// </summary>
    private DB_Chest _chestDB;
    [SerializeField] private Transform _invRoot;
    [SerializeField] private Transform _chestRoot;
    [SerializeField] private Slider _countSlider;
    [SerializeField] private Button _acceptButton;
    [SerializeField] private Text _countText;
    [SerializeField] private Image _leftArrow;
    [SerializeField] private Image _rightArrow;
    [SerializeField] private Text _counter;
    /// <summary>
    /// A field copy of the clicked slot's first item. _slot keeps the clicked slot so
    /// AddItemToChest can take the count from that exact inventory stack.
    /// </summary>
    private Item _chosenItem;
    private ChestSlot _slot;
    [SerializeField] private ToggleGroup _categoryTogglesGroup;
    /// <summary>
    /// Each element is selected by InventoryDB.Instance.InventoryFilter, so the array order must
    /// match the filter indices.
    /// </summary>
    [HeaderAttribute("Array cell number = inventory filter index")]
    [SerializeField]
    private Toggle[] _categoryToggles;
    /// <summary>
    /// True only when the chest is at capacity and already holds the chosen id. In that case
    /// AddItemToChest caps stacks at _maxStackCount.
    /// </summary>
    private bool _isToStack;
    private int _tempCount;
    private int _maxStackCount = 20;

    /// <summary>
    /// The table names that RefreshChestSlots passes to the InventoryDB slot builders.
    /// </summary>
    public readonly string INVENTORY_TABLE_NAME = "InventoryDB_Record";//string of inventory
    public readonly string CHEST_TABLE_NAME = "ChestDB_Record";//string of chest

    #region handlers
    /// <summary>
    /// These subscriptions connect slot clicks (onItemMoved) and the accept button (onSliderAccept)
    /// to this panel for as long as it is enabled.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.onItemMoved += handleEvent;
        EventManager.Instance.onChestOpen += handleChest;
        EventManager.Instance.onSliderAccept += moveChosenItem;
        _countSlider.onValueChanged.AddListener((float f) => CountSliderValues());

    }

    private void OnDisable()
    {
        EventManager.Instance.onItemMoved -= handleEvent;
        EventManager.Instance.onChestOpen -= handleChest;
        EventManager.Instance.onSliderAccept -= moveChosenItem;
        _countSlider.onValueChanged.RemoveListener((float f) => CountSliderValues());
    }

    /// <summary>
    /// A null argument means the chest is closing. Otherwise the chest's DB_Chest is stored before
    /// the panel opens.
    /// </summary>
    private void handleChest(GameObject chest)
    {
        if (chest!=null)//открывает сундук
        {

            _chestDB = chest.GetComponent<DB_Chest>();
            OpenChest();
        }
        else
        {
            CloseChest();//закрывает сундук  в базе данных 
            _chestDB = null;
        }
    }

    /// <summary>
    /// Both branches make the same call. A click is ignored when the chest is closed, or when it
    /// comes from the inventory root while the chest list holds more entries than its capacity.
    /// </summary>
    public virtual void handleEvent(GameObject go)//для инвенторя отдельный скрипт с переопределением
    {
        if (_chestDB.isOpen && go.transform.parent != _invRoot)//запускает процесс пернесения слота из инвентаря в сундук  открыт и нажат слот  не из инвентаря
        {

            chooseCountToMove(go);
        }
        else if (_chestDB.isOpen && _chestDB.itemsListChest.Count <= _chestDB.capacity)// запускает  процесс перестановки между слотами сундука
        {
            chooseCountToMove(go);
        }

    }

    #endregion
    /// <summary>
    /// Activates the chest panel through InterfaceController, then selects the toggle for the
    /// current inventory filter.
    /// </summary>
    private void OpenChest() //открывает сундук
    {
        InterfaceController.Instance.SetActivePanel(8);
        UpdateToggles();
    }

    /// <summary>
    /// Hides the count controls and marks the chest closed. Clearing _chestDB here leaves the later
    /// assignment in handleChest redundant.
    /// </summary>
    public void CloseChest()//закрывает сундук
    {
        _countSlider.gameObject.SetActive(false);
        _acceptButton.gameObject.SetActive(false);
        _chestDB.isOpen = false;
        _chestDB = null;
    }

    private void chooseCountToMove(GameObject chosenSlot)//что то делает  мы жмем на иконку после выведения панельки нажимаем на крестик  которая открывается через последующие 2 метода 
    {

        _chosenItem = new Item();
        _slot = chosenSlot.GetComponent<ChestSlot>();
        _chosenItem.count = _slot.items[0].count;
        _chosenItem.id = _slot.items[0].id;
        _chosenItem.handlerId = _slot.items[0].handlerId;

        _isToStack = false;
        // The slider is shown in three cases: the chest has free room, the slot is in the chest
        // grid, or the chest is full but already has a stack of this id below 20. Example: with
        // capacity 10, 10 entries and id 5 at count 12, the slider is shown and _isToStack becomes
        // true.
        if ((_chestDB.isOpen && _chestDB.itemsListChest.Count<_chestDB.capacity)
            ||chosenSlot.transform.parent == _chestRoot || (_chestDB.itemsListChest.Exists(x => x.id == _chosenItem.id) && _chestDB.itemsListChest.Count == _chestDB.capacity && _chestDB.itemsListChest.Find(x => x.id == _chosenItem.id).count != _maxStackCount))//условия в одном if
        {
            _leftArrow.enabled = false;
            _rightArrow.enabled = false;
            _countSlider.gameObject.SetActive(true);
            _acceptButton.gameObject.SetActive(true);
            // The slider runs up to the whole stack and starts at the maximum, so accepting at
            // once moves everything.
            _countSlider.maxValue = _slot.items[0].count;
            _countSlider.value = _countSlider.maxValue;
            // The arrow shows the direction: left for inventory to chest, right for chest to
            // inventory.
            if (chosenSlot.transform.parent == _invRoot)
            {
                _leftArrow.enabled = true;
            }
            else
            {
                _rightArrow.enabled = true;

            }
            if (_chestDB.itemsListChest.Count == _chestDB.capacity)
            {
                _isToStack = _chestDB.itemsListChest.Exists(x => x.id == _chosenItem.id) ? true : false;
            }


        }
        else if (_chestDB.isOpen && chosenSlot.transform.parent == _invRoot)
        {
           TipsController.instance.SetTip("Chest is Full");
           _countSlider.gameObject.SetActive(false);
           _acceptButton.gameObject.SetActive(false);
           _leftArrow.enabled = false;
           _rightArrow.enabled = false;
        }
    } 
    public void moveChosenItem()
    {
        // AddItemToChest stamps chest items with the chest id as handlerId. An id of 0 therefore
        // marks an item still in the inventory, and the slider value is truncated to int.
        if (_chosenItem.handlerId == 0)
        {
            AddItemToChest(_chosenItem, (int)_countSlider.value);
        }
        else
        {
            RemoveItemFromChest(_chosenItem, (int)_countSlider.value);
        }
        _countSlider.gameObject.SetActive(false);
        _acceptButton.gameObject.SetActive(false);
        _countText.text = InventoryDB.Instance.UpdateInventoryCapacity();
    }

    public void UpdateToggles()
    {
        // Returns early if the toggles or the toggle group are not assigned.
        if (_categoryToggles == null)
        { return; }
        if (!_categoryTogglesGroup){ return; }
        _categoryToggles[InventoryDB.Instance.InventoryFilter].isOn = true;
    }

    private void CountSliderValues()
    {
        _counter.text = _countSlider.value.ToString();
    }

    /// <summary>
    /// Proceeds only if the chest has a free slot or already holds this id. A new id is appended as
    /// itemToAdd itself, with handlerId set to the chest id and count set to incrCount. An existing
    /// id has its count raised in place.
    /// </summary>
    public void AddItemToChest(Item itemToAdd, int incrCount = 0)//в данном случае все ясно добавления в сундук
    {
        var tempItemsList = _chestDB.itemsListChest;
        int tempCount = incrCount;
        if (_chestDB.capacity > tempItemsList.ToArray().Length || tempItemsList.Exists(x => x.id == itemToAdd.id))//если в сундуке есть место   || или предмет такой же
        {

            if (!tempItemsList.Exists(element => element.id == itemToAdd.id))//если предмета нет в таблице 
            {
                itemToAdd.handlerId = _chestDB.chestId;
                itemToAdd.count = tempCount;
                tempItemsList.Add(itemToAdd);
                _chestDB.itemsListChest = tempItemsList;
            }
            else    /// или предмет такой же в таблице вносим изменение предметов
            {
                foreach (var element in tempItemsList)
                {
                    if (element.id == itemToAdd.id) //если id предмета и обьекта сравнительны 
                    {
                        if (_isToStack)
                        {
                            // When stacking, a full stack is skipped and an overflowing amount is
                            // trimmed. Example: count 15 and incrCount 10 give 25, which exceeds
                            // 20, so tempCount becomes 20 - 15 % 20 = 5 and the stack ends at 20.
                            if (element.count == _maxStackCount) continue;
                            if (element.count + tempCount > _maxStackCount)
                            {
                                tempCount = _maxStackCount - element.count % _maxStackCount;
                            }
                            element.count += tempCount;
                            TipsController.instance.SetTip("Chest is Full");
                        }
                        else
                            element.count += tempCount;//изменяем количество предметов в таблице  Чтобы при открытии склада из сундука в окне было актуальным количество
                    }
                }
            }
            // The possibly trimmed tempCount is what gets recorded in the chest table and removed
            // from the inventory. It comes from the clicked stack when one exists, otherwise by
            // id.
            InventoryDB.inventoryDB.AddItemToChest(itemToAdd.id, tempCount, _chestDB.chestId, 0);//вносим данные в БД инвенторя
            if(_slot )
            InventoryDB.inventoryDB.RemoveItemFromStack(_slot, tempCount);//у инвенторя убираем предмет 
            else
            {
              InventoryDB.inventoryDB.RemoveItem(itemToAdd.id, tempCount);
            }
            RefreshChestSlots(InventoryDB.Instance.InventoryFilter);// в обоих случаях обнавляем (2)
        }
        else
        {
            TipsController.instance.SetTip("Chest is Full");
        }
    }

   

    /// <summary>
    /// Fills the remaining capacity with empty slot prefabs. Example: capacity 10 with 7 entries
    /// gives 3 empty slots.
    /// </summary>
    private void UpdateEmptySlots()
    {
        InventoryDB.Instance.CreateOthersSLots(_chestRoot, InventoryDB.Instance.prefabEmptySlotInventory, _chestDB.capacity - _chestDB.itemsListChest.Count);//добавляем пустые окна

    }
    #region RemoveItemFromChest
    /// <summary>
    /// Lowers the matching chest entry by decCount and drops the entry once its count reaches 0 or
    /// below. The same decCount is added to the inventory and recorded as a negative amount in the
    /// chest table.
    /// </summary>
    public void RemoveItemFromChest(Item itemToRemove, int decCount = 0)
    {
        int tempCount = 0;
        foreach(var a in _invRoot.GetComponentsInChildren<ChestSlot>())
        {
            if (a.items[0].id == itemToRemove.id)
            {
                tempCount = a.items[0].count;
            }
        }
        var list = _chestDB.itemsListChest;
        foreach (Item element in list)
        {
            if (element.id == itemToRemove.id)
            {
                tempCount += decCount;
                element.count -= decCount;
                if (element.count <= 0)
                {
                    // The break after Remove stops the foreach; continuing over a modified List
                    // would throw on the next step.
                    list.Remove(element);                    
                    break;
                }
            }
        }
        _chestDB.itemsListChest = list;

        InventoryDB.inventoryDB.AddItem(itemToRemove.id, decCount, ItemSource.Null);//добавляем в БД инвенторя
        InventoryDB.inventoryDB.AddItemToChest(itemToRemove.id, -decCount, _chestDB.chestId, 0);//вносим данные в БД инвенторя
        RefreshChestSlots(InventoryDB.Instance.InventoryFilter);//обновляем склад
    }
    #endregion
    #region RefreshSlots
    /// <summary>
    /// Rebuilds the inventory grid, then the chest grid, with the same filter. Empty slots are
    /// added last, based on the list count after ReFillItemsList.
    /// </summary>
    public void RefreshChestSlots(int filter=0)
    {
        InventoryDB.Instance.CreatingSlots<ChestSlot>(InventoryDB.inventoryDB, INVENTORY_TABLE_NAME, InventoryDB.Instance.prefabChestInventory, _invRoot,filter, true);

        InventoryDB.Instance.CreatingSlotsChest<ChestSlot>(InventoryDB.inventoryDB, CHEST_TABLE_NAME, InventoryDB.Instance.prefabChestInventory, _chestRoot,filter, _chestDB);

        _chestDB.ReFillItemsList();//обновляет список предметов 
        UpdateEmptySlots();
    }
    #endregion

    /// <summary>
    /// A UI button hook. The event it raises reaches moveChosenItem through the OnEnable
    /// subscription.
    /// </summary>
    public void sliderAcceptButton()
    {
        EventManager.Instance.OnSliderAccept();
    }
}
