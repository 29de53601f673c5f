/*
 * Keeps the player's inventory as a dictionary of stacks keyed by slot number, each holding up to
 * STACK_COUNT_MAX units of one item ID. The dictionary is built from InventoryDB records on DB
 * init or first access, either from a record's saved XML layout or by splitting its count, and
 * WriteStackInfo serializes it back into the records. Count changes from events or callers pass
 * through AddToStacks and RemoveFromStacks. Removals and capacity or level-up events end in
 * UpdateStacks, which merges unlocked stacks toward the front, renumbers keys from 0 and refreshes
 * lock counts and UI. Keys double as positions, so adding a stack uses the current stack count as
 * its key.
 */
using GameItems;
using UnityEngine;
using GameEvents;
using System.Collections.Generic;
using GALMEZA.Patterns;
using System.Linq;

using System.Xml.Serialization;

public class BelongingsStackManager : Singleton<BelongingsStackManager>
{
    /// <summary>
    /// Largest StackCount a stack may hold; allocation splits counts by it and merges stop at it,
    /// e.g. 45 units become stacks of 20, 20 and 5.
    /// </summary>
    public const int STACK_COUNT_MAX = 20;

    //스택을 하나 만들 때
    //기존 얻은 무기가 없다면 CreateStackOnLoad에서 생성한 함수를 이용해 하나 생성
    //같은 아이템이 있다면 그 스택수를 불러옴 count에 스택수 넣고
    //스택수가 MAX일때는 패스
    //MAX에 도달했을때 count 의 수를 넘기지 않을때는 +1
    //넘길때는 추가 스택을 만듬.
    //처음에 불렀을 때 불러온 정보를 담고 있는 dic을 리턴시킴. 

    Dictionary<int, InventoryStack> _inventoryStacks;

    public Dictionary<int, InventoryStack> InventoryStacks {
        get{ 
            // CreateStackOnLoad assigns the field before it reads this property, so this lazy load
            // does not recurse.
            if (_inventoryStacks == null)//몇번 불려도 null이 안됨.
                CreateStackOnLoad();
            return _inventoryStacks;               
        }
        // SortStacks and DeleteInventoryStacks replace the whole dictionary through this setter.
        set{ _inventoryStacks = value;}
    }
    public bool InventoryIsFull//스택의 그룹이 스택카운트를 넘으면 인벤 좀 비워줘야함. 이걸 체크함.
    {
        // Counts stacks, not units: with a capacity of 10, eleven stacks of any size make this
        // true.
        get{ return InventoryStacks.Count > InventoryDB.InventoryCapacity; }
    }

    public void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so a disabled manager stops
        // reacting to DB init, level-ups and stack events.
        InventoryDB.onInventoryDBInit += CreateStackOnLoad;
        PlayerStats.onPlayerLevelUp += OnPlayerLevelUpHandler;
        GameEvents.EventManager.Instance.OnDeleteStack += DeleteStack;
        GameEvents.EventManager.Instance.OnChangeItemRecord += UpdateStacks;
        GameEvents.EventManager.Instance.OnAddCapacityBonus += OnAddCapacityBonusHandler;
    }

    public void OnDisable()
    {
        PlayerStats.onPlayerLevelUp -= OnPlayerLevelUpHandler;
        InventoryDB.onInventoryDBInit -= CreateStackOnLoad;
        GameEvents.EventManager.Instance.OnDeleteStack -= DeleteStack;
        GameEvents.EventManager.Instance.OnChangeItemRecord -= UpdateStacks;
        GameEvents.EventManager.Instance.OnAddCapacityBonus -= OnAddCapacityBonusHandler;
    }

    #region STACK MANAGEMENT

    // Get saved inventory info after loading every time
    public void CreateStackOnLoad()
    {
        // Starts from an empty dictionary each time, so a re-init discards every in-memory stack.
        _inventoryStacks = new Dictionary<int, InventoryStack>();

        // Null records and records with no units get no stacks.
        List<InventoryDB_Record> records = InventoryDB.inventoryDB.GetTableData().Where(x => x != null && x.count > 0).ToList();

        // Records with a saved layout load first so their stored keys are placed before count-based keys.
        foreach (var record in records.OrderBy(x => string.IsNullOrEmpty(x.StackInfo)))
        {
            // A saved layout restores stacks under their saved keys; a record without one is split
            // into fresh non-blockable stacks keyed by the running count.
            InventoryStackToDic(record.id, record.StackInfo, record.count);
        }

        // Re-inserts in ascending key order so the fresh dictionary is walked in slot order by
        // later merges and UI.
        SortStacks();//기존에 있던 스택

        InventoryDB.inventoryDB.UpdateDBLockCounts();
        UpdateGameUI();
    }

    //스택 만드는 위치 기존 스택에서 합쳐서 추가해야함. 새롭게 만드는 함수 필요.
    public string InventoryStackToString(int itemID)  // 스트링 변환은 아이템 id가 넘어옴. 
    {
        List<KeyValuePair<int, InventoryStack>> stacks = InventoryStacks.Where(x => x.Value != null && x.Value.ItemID == itemID).ToList();

        // An empty result is what loading reads as "split the record's count into new stacks".
        if (stacks.Count <= 0) return string.Empty;

        List<StackInfo> sInfo = new List<StackInfo>();

        foreach (KeyValuePair<int, InventoryStack> item in stacks)
        {
            // The slot key is kept so a reload puts the stack back under the same key.
            StackInfo temp = new StackInfo
            {
                ID = item.Key,
                Count = item.Value.StackCount,
                IsBlockable = item.Value.IsBlockable,
            };

            sInfo.Add(temp);
        }

        return GetStackString(sInfo);
    }

    //스택을 딕셔너리로 바꾸는 곳 createStacks. 
    void InventoryStackToDic(int itemID, string stacksStr, int count)
    {
        if (string.IsNullOrEmpty(stacksStr))
        {
            CreateInventoryStacks(itemID, count, false);
            return;
        }
        // Malformed XML comes back from GetObjectFromXML as an empty list, so nothing is added for
        // that item.
        List<StackInfo> stacksInfo = GetStacksInfo(stacksStr);
        string[] stackSplit = stacksStr.Split('/');

        foreach (var stackInfo in stacksInfo)
        {
            if (stackInfo == null)
                continue;

            InventoryStack s = new InventoryStack();
            s.ItemID = itemID;
            s.StackCount = stackInfo.Count;
            s.IsBlockable = stackInfo.IsBlockable;

            // Dictionary.Add throws if another stack already holds this saved key.
            InventoryStacks.Add(stackInfo.ID, s); 
        }
    }

    void SortStacks()
    {
        var orderedDicItems = InventoryStacks.OrderBy(key => key.Key);
        InventoryStacks = orderedDicItems.ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);
    }

    public void WriteStackInfo()
    {
        // Every record is rewritten, so an item with no stacks ends up with an empty layout
        // string.
        foreach (var record in InventoryDB.inventoryDB.GetTableData())
        {
            record.StackInfo = InventoryStackToString(record.id);
        }
    }

    //개수 바뀌는 곳
    public void UpdateLockedCountDB(int itemID)
    {
        InventoryDB_Record rc = InventoryDB.inventoryDB.GetRecord(itemID);
        int lockCount = GetItemLockedCount(itemID);

        // The tip appears only when the locked total grew, e.g. stored 3 and now 5; a drop just
        // updates the record.
        if (lockCount > rc.LockCount)
        {
            TipsController.instance.SetTip("Inventory is full!");
        }

        rc.LockCount = lockCount;
        InventoryDB.inventoryDB.ChangeItem(rc);

        UpdateGameUI();
    }

    public int GetItemLockedCount(int itemID)
    {
        List<KeyValuePair<int, InventoryStack>> stacks = InventoryStacks.Where(x => x.Value != null && x.Value.ItemID == itemID).ToList();

        int count = 0;

        if (stacks.Count == 0) return count;

        foreach (var stack in stacks)
        {
            // Sums units of the stacks that IsLocked reports as locked at their key; an item with
            // no stacks gives 0.
            if (stack.Value.IsLocked(stack.Value, stack.Key))
            {
                count += stack.Value.StackCount;
            }
        }
        return count;
    }
    public void UpdateStacks(int itemID, int count)
    {
        // Zero and negative counts go to RemoveFromStacks, which uses the absolute value.
        if (count > 0)
        {

            AddToStacks(itemID, count);
        }
        else
        {

            RemoveFromStacks(itemID, count);
        }
    }
    public void UpdateStacks(InventoryDB_Record[] items, ItemSource source)
    {
        foreach (var item in items)
        {
            if (item.count > 0)
            {
                switch (source)
                {
                    case ItemSource.Shop:
                        // Purchases always open new non-blockable stacks, which AddToStacks and
                        // TryAddToStacks later skip when merging.
                        CreateInventoryStacks(item.id, item.count, false);
                        break;

                    case ItemSource.FreeShopPurchase:
                        CreateInventoryStacks(item.id, item.count, false);
                        break;

                    case ItemSource.CapacityBonus:
                    // CapacityBonus and any other source first fill existing blockable stacks.
                    default:
                        AddToStacks(item.id, item.count);
                        break;
                }
            }
            else
            {
                RemoveFromStacks(item.id, item.count);
            }
        }
    }

    public void AddToStacks(int itemID, int count)
    {
        List<KeyValuePair<int, InventoryStack>> stacks = InventoryStacks.Where(x => x.Value != null && x.Value.ItemID == itemID).ToList();

        if (stacks.Count > 0)
        {
            foreach (var item in stacks)
            {

                // Fills blockable stacks of the item in dictionary order up to the max; e.g. with
                // stacks of 18 and 20, adding 5 puts 2 in the first, skips the full one and leaves
                // 3.
                if (item.Value.StackCount >= STACK_COUNT_MAX) continue;//맥스수 도달
                if (!item.Value.IsBlockable) continue;

                int spaceLeftInStack = STACK_COUNT_MAX - item.Value.StackCount;
                spaceLeftInStack = (spaceLeftInStack >= count) ? count : spaceLeftInStack;
                item.Value.StackCount += spaceLeftInStack;
                count -= spaceLeftInStack;

            } // 스택에 추가하고 남은거는 밑에서 생성. 



        }
        if (count > 0)
        { // 스택 수 계산 후 스택 생성
            // The remainder becomes new blockable stacks keyed from the current count.
            CreateInventoryStacks(itemID, count);
        }
        // Recomputes the locked total after every add, which may show the full tip.
        UpdateLockedCountDB(itemID);
    }

    public void AddToStack(int stackID, int count)
    {
        var stack = InventoryStacks.FirstOrDefault(x => x.Key == stackID);

        // A missing key yields a default pair whose Value is null.
        if (stack.Value == null) return;
        if (stack.Value.StackCount >= STACK_COUNT_MAX) return;

        int spaceLeftInStack = STACK_COUNT_MAX - stack.Value.StackCount;
        // Adds at most the free room: a stack of 17 given 5 ends at 20 and the other 2 are not
        // placed anywhere.
        spaceLeftInStack = (spaceLeftInStack >= count) ? count : spaceLeftInStack;
        stack.Value.StackCount += spaceLeftInStack;
    }

    public int TryAddToStacks(int itemID, int count, int sourceStackID, Dictionary<int, InventoryStack> repository)
    {
        // Targets only earlier slots (smaller key) of the same item that still hold units, so
        // units move toward the front and the source stack is never its own target.
        List<KeyValuePair<int, InventoryStack>> targetStacks = repository.Where(x => x.Value != null && x.Value.ItemID == itemID && x.Key < sourceStackID && x.Value.StackCount > 0).ToList();

        if (targetStacks.Count > 0)
        {
            foreach (var item in targetStacks)
            {
                if (item.Value.StackCount >= STACK_COUNT_MAX) continue;//맥스수 도달
                if (!item.Value.IsBlockable) continue;

                int spaceLeftInStack = STACK_COUNT_MAX - item.Value.StackCount;
                spaceLeftInStack = (spaceLeftInStack >= count) ? count : spaceLeftInStack;
                item.Value.StackCount += spaceLeftInStack;
                count -= spaceLeftInStack;
            }
        }

        // Returns what did not fit; nothing is created here, and ArrangeUnlocked writes this back
        // as the source's new count.
        return count;
    }



    public void RemoveFromStacks(int itemID, int count)
    {
        // Ascending StackCount drains the smallest stacks first, e.g. removing 6 from stacks of 4
        // and 20 empties the 4 and leaves 18.
        List<KeyValuePair<int, InventoryStack>> stacks = InventoryStacks.Where(x => x.Value != null && x.Value.ItemID == itemID).OrderBy(item => item.Value.StackCount).ToList();

        if (stacks.Count <= 0) return;

        List<int> toRemove = new List<int>();

        // Callers such as UpdateStacks pass a negative delta.
        count = Mathf.Abs(count);

        foreach (var item in stacks)
        {
            if (item.Value.StackCount <= 0) continue;

            // Locked stacks are spared, except those of item ID 125, which are drained regardless.
            if (item.Value.IsLocked(item.Value, item.Key) && itemID != 125) continue;

            int lowestStackCount = (item.Value.StackCount >= count) ? count : item.Value.StackCount;

            item.Value.StackCount -= lowestStackCount;
            count -= lowestStackCount;

            if (item.Value.StackCount <= 0)
            {
                toRemove.Add(item.Key);
            }
        }

        // Emptied stacks are deleted together afterwards, which also renumbers the keys.
        DeleteInventoryStacks(toRemove);

        // Then merges unlocked stacks and refreshes DB lock counts and UI.
        UpdateStacks();
    }

    public void RemoveFromStack(int stackID, int count)
    {
        var stack = InventoryStacks.FirstOrDefault(x => x.Key == stackID);
        if (stack.Value == null) return;
        if (stack.Value.StackCount <= 0) return;

        List<int> toRemove = new List<int>();

        count = Mathf.Abs(count);

        // Clamped to the stack's size, so asking for more than it holds just empties it.
        int lowestStackCount = (stack.Value.StackCount >= count) ? count : stack.Value.StackCount;

        stack.Value.StackCount -= lowestStackCount;

        if (stack.Value.StackCount <= 0)
        {
            toRemove.Add(stack.Key);
        }

        DeleteInventoryStacks(toRemove);
        // The pair still references the stack after it leaves the dictionary, so its ItemID stays
        // readable.
        UpdateLockedCountDB(stack.Value.ItemID);
        UpdateStacks();
    }

    void DeleteInventoryStacks(List<int> removeIDs)
    {
        //Record 삭제 
        foreach (var item in removeIDs)
        {
            InventoryStacks.Remove(item);
        }
        //Dcitionary 재정렬
        Dictionary<int, InventoryStack> reSort = new Dictionary<int, InventoryStack>();
        foreach (var item in InventoryStacks)
        {
            // Rebuilds with keys 0..n-1 in enumeration order, e.g. keys 0,1,2,3 minus 1 become
            // 0,1,2 with old 2 and 3 shifted down; this keeps the count usable as the next free
            // key.
            reSort.Add(reSort.Count, item.Value);
        }
        InventoryStacks = reSort;
    }

    public void DeleteStack(int stackKey, int count)
    {
        RemoveFromStack(stackKey, count);
    }

    private void CreateInventoryStacks(int itemID, int count, bool isBlockable = true)
    {

        List<InventoryStack> stacksToSpawn = GetStackAllocation(itemID, count, isBlockable);

        foreach (var stack in stacksToSpawn)
        {
            // Uses the count as the key, relying on keys being 0..Count-1; Add throws if that key
            // is already taken.
            InventoryStacks.Add(InventoryStacks.Count, stack);
        }
    }

    public List<InventoryStack> GetStackAllocation(int itemID, int count, bool isBlockable = true)
    {
        List<InventoryStack> stacksToSpawn = new List<InventoryStack>();

        InventoryStack s = new InventoryStack();
        //맥스스택 수 넘어가면 맥스 스택수로 나누고 지정. 크리에이트 함수
        while (count > STACK_COUNT_MAX)
        {
            s = new InventoryStack
            {
                ItemID = itemID,
                StackCount = STACK_COUNT_MAX,
                IsBlockable = isBlockable,
            };

            stacksToSpawn.Add(s);
            count -= STACK_COUNT_MAX;
        }
        //남은 스택수 하나 만드는 곳. 
        if (count > 0)
        {
            s = new InventoryStack
            {
                ItemID = itemID,
                StackCount = count,
                IsBlockable = isBlockable,
            };
            stacksToSpawn.Add(s);
        }

        return stacksToSpawn;
    }

    
    public void UpdateGameUI(bool refreshInventory = false)
    {
        if (refreshInventory)
        {
            //refrush interface when adding item
            if (Interface_Equip.Instance)
            {
                Interface_Equip.Instance.Refresh();
            }
            Singleton<FSManager>.Instance.RefreshFastSlots();
            Singleton<InventoryDB>.Instance.RefreshInventory();
        }

        // The inventory button's full state is updated even when no refresh is requested.
        InterfaceController.Instance.UpdateInventoryButton(InventoryIsFull);
    }

    #endregion

    #region CAPACITY_BONUS_EVENTS
    public void OnAddCapacityBonusHandler(int lastBonus, int newBonus)
    {
        // The bonus values are unused; both handlers just rerun UpdateStacks.
        UpdateStacks();
    }

    public void OnPlayerLevelUpHandler()
    {
        UpdateStacks();
    }

    #endregion

    public string GetStackString(List<StackInfo> temp)
    {
        // The inverse of GetStacksInfo; both round-trip the StackInfo list through XmlSerializer.
        return Base.XmlSerial.GetXML(temp);
    }

    public List<StackInfo> GetStacksInfo(string stackInfo)
    {

        return Base.XmlSerial.GetObjectFromXML<List<StackInfo>>(stackInfo);
    }

    public void ArrangeUnlocked()
    {

        // Reads the field rather than the property, so this never triggers a load.
        if (_inventoryStacks == null) return;

        // Counts stacks already emptied in this pass so IsLocked is asked with the key each stack
        // will have after renumbering; e.g. once slot 2 empties, slot 5 is checked as 4.
        int offsetCorrection = 0;
        List<int> toRemove = new List<int>();

        foreach (var item in _inventoryStacks)
        {

            if (item.Key - offsetCorrection < 0)
            {
                Debug.LogError("ArrangeUnlocked: something going wrong");
                return;
            }
            if (!item.Value.IsLocked(item.Value, item.Key - offsetCorrection))
            { //only handle unlocked items

                // Moves as much as fits into earlier stacks of the same item and keeps the rest
                // here.
                int remainingCount = TryAddToStacks(item.Value.ItemID, item.Value.StackCount, item.Key, _inventoryStacks);
                item.Value.StackCount = remainingCount;

                if (item.Value.StackCount == 0)
                {　// add to removable only stacks with 0 items
                    toRemove.Add(item.Key);
                    offsetCorrection++;
                }
            }
        }

        // Deleting the emptied stacks renumbers the remaining keys.
        DeleteInventoryStacks(toRemove);
    }

    public void UpdateStacks()
    {
        // Order matters: merging first lets the lock counts and UI reflect the final layout.
        ArrangeUnlocked();
        InventoryDB.inventoryDB.UpdateDBLockCounts();
        UpdateGameUI(true);
    }

} // class BelongingsStackManager


/// <summary>
/// Serialized shape of one stack inside a record's layout; ID is the stack's dictionary key.
/// </summary>
public class StackInfo
{
    public int ID { get; set; }
    public int Count { get; set; }
    public bool IsBlockable { get; set; }
}
