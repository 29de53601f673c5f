using UnityEngine;
using GameItems;

/// <summary>
/// One ingredient of the selected recipe: its icon and the amount needed, painted in shortColor
/// when the inventory and chests together hold fewer.
/// </summary>
public class RecepieSlot : BaseSlot
{
    public Color shortColor = Color.red;

    public override void InitializeSlot(int id, int count)
    {
        base.InitializeSlot(id, count);
        countText.text = count.ToString();
        image.sprite = DB_Core.GetItemSprite(id);

        InventoryDB_Record record = InventoryDB.inventoryDB.GetRecord(id);
        int held = (record == null ? 0 : record.count) + InventoryDB.inventoryDB.GetItemInChests(id);
        image.color = held < count ? shortColor : Color.white;
    }

    public override void SetActive()
    {
    }
}
