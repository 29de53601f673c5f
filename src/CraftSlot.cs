/*
 * A recipe slot showing one ingredient: the needed count, the count held in the inventory, and a
 * warning colour when too few are held. Selecting it marks it as the last craft slot and shows the
 * item's info in CraftManager.
 */
using UnityEngine;
using UnityEngine.UI;
using GameItems;

public class CraftSlot : BaseSlot
{
    public static BaseSlot lastCraft;
    public Text inventoryCount;
    public Text slash;
    public Color badColor;

    public override void InitializeSlot(int id, int needCount)
    {
        OnlyIcon(false);
        base.InitializeSlot(id, needCount);

        countText.text = needCount.ToString();

        // If the inventory lookup throws, for example when no record exists for the id, the error
        // is logged and the held count stays 0.
        int currentCount = 0;
        try
        {
            currentCount = InventoryDB.inventoryDB.GetRecord(id).count;
        }
        catch (System.Exception e)
        {
            Debug.LogError(id.ToString() + e);

        }

        inventoryCount.text = currentCount.ToString();

        IsLocked(false);

        // True when short, e.g. holding 2 of 5 needed, which paints both icon and background
        // badColor.
        SetColor(currentCount < needCount);

        countText.gameObject.SetActive(false);
        image.sprite = DB_Core.GetItemSprite(id);

    }

    public void SetColor(bool state)
    {
        image.color = !state ? inactiveColor : badColor;
        backGround.color = state ? badColor : inactiveColor;
    }

    public bool IsLocked(bool state)
    {
        // An unlocked slot is moved to the end of its parent's children; locking only disables the
        // button.
        transform.SetParent(transform.parent);
        if (!state)
            transform.SetSiblingIndex(transform.parent.childCount);
        GetComponent<Button>().interactable = !state;
        return state;
    }

    public override void OnlyIcon(bool state)
    {
        SetColor(false);
        inventoryCount.enabled = !state;
        slash.enabled = !state;
        countText.enabled = !state;
    }

    public override void SetActive()
    {
        ChangeActive(ref lastCraft);
        backGround.color = activeColor;
        CraftManager.instance.SetInfo(items[0].id);
    }
}
