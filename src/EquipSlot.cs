/*
 * Displays one equipped item in the equipment UI and tracks its wear. Initialization reads the
 * item's balance data and inventory record, then shows a count only for supplies and sets the item
 * and wear sprites. It resolves the maximum durability from TamingRod for a taming rod, or from
 * the item data otherwise. DisDurability subtracts wear, updates the fill image and saves the
 * rounded value to InventoryDB. At zero it hands the slot to EquipSystem.DestroyArmor. Clicking a
 * filled slot raises an unequip event.
 */
using GameItems;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class EquipSlot : BaseSlot
{
    [SerializeField] private Image _wearImage;

    public Image FillImage;
    public EquipReference Equip;

    float _currentDurability;
    float _maxDurability;

    public override void InitializeSlot(int id, int count) 
    {
        base.InitializeSlot(id, count);

        var itemData = BalanceManager.GetItemData(id);
        var rec = InventoryDB.inventoryDB.GetRecord(id);

        var isSupply = itemData.CompareItemType(ItemTypes.Supply);

        SetActiveCountText(isSupply);
        // The shown count excludes locked units; for example, count 5 with LockCount 2 shows "3".
        if (isSupply)
            SetCountText((rec.count - rec.LockCount).ToString());
        

        image.color = Color.white;
        image.sprite = DB_Core.GetItemSprite(id);

        if (_wearImage)
        {
            _wearImage.sprite = Interface_Equip.Instance.GetWearSprite(id);
            _wearImage.enabled = true;
        }

        if (itemData.attackType == WeaponType.tameRod)
        {
            _maxDurability = TamingRod.Instance.Durability.MaxValue;
        }
        else
        {
            _maxDurability = itemData.durability;
        }

        _currentDurability = rec.durability;

        // A stored durability of 0 is read as "never worn", so the slot starts at the maximum.
        if (_currentDurability == 0)
        {
            _currentDurability = _maxDurability;
        }

        // Wear of zero refreshes the fill and rewrites the record without changing durability.
        DisDurability(0);
    }

    public void InitializeSlot(int id,int count, Image wearImage)
    {
        // The wear image must be assigned before the base initialization so the wear-sprite block
        // can see it.
        _wearImage = wearImage;
        InitializeSlot(id, count);
    }

    public void DisDurability(float count)
    {
        // Empty slots, either with no item entries or with id 0, have no durability to reduce.
        if (items.Length <= 0)
            return;
        if (items[0].id == 0)
            return;

        _currentDurability -= count;
        // Fill is the remaining fraction; for example, 7 of 10 gives 0.7.
        SetDurabilityFill(_currentDurability / _maxDurability);

        // Stored as int, so fractional wear is truncated in the saved record; a positive remainder below one is kept as one.
        InventoryDB.inventoryDB.SetDurability(items[0].id, _currentDurability > 0 ? Mathf.Max(1, (int)_currentDurability) : (int)_currentDurability);

        // Zero or negative durability destroys the armor through EquipSystem, which clears bonuses
        // and the slot mapping.
        if (_currentDurability <= 0)
        {
            EquipSystem.Instance.DestroyArmor(this);
        }
    }

    public override void SetEmpty(bool state)
    {
        base.SetEmpty(state);

        // Emptying clears the bar, and the wear overlay is shown only while an item is present.
        if (state)
        {
            SetDurabilityFill(0);
        }

        if (_wearImage)
        {
            _wearImage.enabled = !state;
        }
    }

    /// <summary>
    /// A click on a worn item takes it off.
    /// </summary>
    public override void SetActive()
    {
        // Empty slots and id 0 do nothing, so a click cannot raise an unequip for nothing.
        if (isEmpty || items == null || items.Length == 0 || items[0].id == 0)
            return;
        GameEvents.EventManager.Instance.OnUnequip(BalanceManager.GetItemData(items[0].id));
        Interface_Equip.Instance.Refresh();
    }

    public void SetDurabilityFill(float fill)
    {
        if(FillImage != null)
            FillImage.fillAmount = fill;
    }
}
