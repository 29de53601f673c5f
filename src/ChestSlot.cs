/*
 * A slot view shared by the chest and inventory grids. Its initializers set the sprite, the count
 * text and the lock state. The three-argument overload also stores handlerId in items[0], which
 * ChestController reads to tell the transfer direction. Use passes the slot's GameObject to
 * OnItemMoved, and lastInventory tracks the active slot through ChangeActive.
 */
using GameItems;
using GameEvents;
using UnityEngine;

public class ChestSlot : BaseSlot//override UseFunction, works same as standart, but remove item from chest isteadof inventory (sorta flag = id?)
{
    public static BaseSlot lastInventory;
    

    public override void InitializeSlot(int id, int count, bool isLock, int stackKey, bool shouldBlock)
    {
        // The lock fields are set before the two-argument call, so its final SetLockState uses the
        // new IsLock.
        IsLock = isLock;
        StackKey = stackKey;
        InitializeSlot(id, count);
        IsShouldBeLocked = shouldBlock;
    }
    public override void InitializeSlot(int id, int count)
    {
        base.InitializeSlot(id, count);
        image.sprite = DB_Core.GetItemSprite(id);
        isEmpty = false;
        SetActiveCountText(true);
        if (countText != null)
            countText.text = count.ToString();
        image.color = Color.white;
        image.sprite = DB_Core.GetItemSprite(id);
        SetLockState(IsLock);
    }

    public virtual void InitializeSlot(int id, int count, int handlerId)
    {
        base.InitializeSlot(id, count);

        // Creates a single-item array when none exists. Otherwise it resets to exactly one item
        // and assigns id last, skipping that when it is unchanged.
        if (items == null)
        {
            items = new[]
            {
            new Item
            {
                id        = id,
                count     = count,
                handlerId = handlerId
            }
        };
        }
        else
        {
            if (items.Length != 1)
                items = new[] { new Item() };
            items[0].count = count;
            items[0].handlerId = handlerId;
            SetActiveCountText(true);
            countText.text = count.ToString();
            image.sprite = DB_Core.GetItemSprite(id);
            if (items[0].id == id) return;
            items[0].id = id;
        }
    }

    public override void SetActive()
    {
        // An empty slot never becomes the active slot.
        if (isEmpty)
            return;
        backGround.color = activeColor;
        ChangeActive(ref lastInventory);
    }
    public override void Use()
    {
        if (items[0].handlerId == 0)
        {
            EventManager.Instance.OnItemMoved(gameObject);           
        }
        else
        {
            EventManager.Instance.OnItemMoved(gameObject);            
        }
    }
}
