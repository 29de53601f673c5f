using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The inventory (the bag).</summary>
public class InventoryTests : GameSceneTest
{
    static InventorySlot[] Slots => Hud.containerInventory.GetComponentsInChildren<InventorySlot>();

    [Fact]
    public void ItemsStackByTwentyAndTheBagShowsStacksAgainstCapacity()
    {
        StartNewGame();

        Give(AllItems.Wood, 25);
        Find<Button>("Bag").onClick.Invoke();

        Assert.Equal(25, Count(AllItems.Wood));
        Assert.Equal(new[] { 20, 5 }, Slots.Select(s => s.items[0].count));
        // The rest of the grid is empty slots up to capacity (14.3 + 0.7 a level, rounded: 15 at level 1).
        Assert.Equal(15, Hud.containerInventory.transform.childCount);
        Assert.Equal("2/15", Find<Text>("Capacity").text);

        // With the bag open, what the player picks up shows in it at once.
        Player.transform.position = Find<DB_Core>("Banana").transform.position + Vector3.right;
        Frames(2);
        Hud._playerControls.use.GetComponent<Button>().onClick.Invoke();
        Seconds(1f);
        Assert.Contains(Slots, s => s.items[0].id == (int)AllItems.Banana);
    }

    [Fact]
    public void StacksPastCapacityAreLockedAndTheBagSaysItIsFull()
    {
        StartNewGame();

        Give(AllItems.Stone, 20 * 16);
        Find<Button>("Bag").onClick.Invoke();

        Assert.Equal(16, Slots.Length);
        Assert.Equal(15, Slots.Count(s => !s.IsLock));
        Assert.True(Slots.Last().IsLock);
        Assert.Equal(20, InventoryDB.inventoryDB.GetRecord((int)AllItems.Stone).LockCount);
        Assert.True(Hud.inventoryFullMark.activeSelf);
    }

    [Fact]
    public void StacksMergedAfterATakeKeepAllTheirItems()
    {
        StartNewGame();
        Give(AllItems.Wood, 21);
        InventoryDB.inventoryDB.AddItem((int)AllItems.Wood, 5, ItemSource.Shop);
        Find<Button>("Bag").onClick.Invoke();
        Assert.Equal(new[] { 20, 1, 5 }, Slots.Select(s => s.items[0].count));

        // One taken from the first stack (as a move into a chest takes it): the 1 fills it up again, the 5 stay.
        InventoryDB.inventoryDB.RemoveItemFromStack(Slots[0], 1);

        Assert.Equal(25, Count(AllItems.Wood));
        Assert.Equal(new[] { 20, 5 }, Slots.Select(s => s.items[0].count));
    }

    [Fact]
    public void AStackGoesToAFastSlotAndDeletingOneAsksFirst()
    {
        StartNewGame();
        Give(AllItems.Wood, 20);
        Give(AllItems.Stone, 5);

        // The quick slot button puts the wood in the first fast slot; a click there opens the context menu.
        OpenSlot(AllItems.Wood);
        Button(ItemDescription.Instance, "_fastUsageButton").onClick.Invoke();
        var fast = Find<InventorySlot>("FastSlot1");
        Assert.Equal((int)AllItems.Wood, fast.items[0].id);
        Assert.Equal("20", fast.countText.text);
        Assert.True(Boot.Press("CloseBag"));
        Assert.True(Boot.Press("FastSlot1"));
        Assert.Equal(fast.transform, GameItems.ContextMenu.Instance.transform.parent);

        OpenSlot(AllItems.Stone);
        Button(ItemDescription.Instance, "_deleteButton").onClick.Invoke();
        Assert.Equal(5, Count(AllItems.Stone));
        Find<Button>("Action").onClick.Invoke();

        Assert.Equal(0, Count(AllItems.Stone));
        Assert.Equal(20, Count(AllItems.Wood));
        Assert.Equal(new[] { (int)AllItems.Wood }, Slots.Select(s => s.items[0].id));
    }

    [Fact]
    public void ALockedItemRecoversWhenItsTimerRunsOut()
    {
        StartNewGame();
        Give(AllItems.RupertCoconut, 1);
        var record = InventoryDB.inventoryDB.GetRecord((int)AllItems.RupertCoconut);

        InventoryDB.Instance.AddLockItem(record);
        Frames(1);
        Assert.True(InventoryDB.Instance.CheckInLockedItems(record.id));

        SunController.Instance.SkipTime(InventoryDB.Instance.RECOVERY_TIME + 1);
        Frames(1);

        Assert.False(InventoryDB.Instance.CheckInLockedItems(record.id));
    }
}
