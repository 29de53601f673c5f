/*
 * Owns the player's equipment. equipedItems maps each equip slot to one item id. While enabled,
 * the singleton listens to EventManager equip and unequip events. Equipping first unequips
 * whatever holds that slot, then takes the item out of the inventory and applies armor bonuses.
 * For a weapon it spawns the model into a hand and configures PlayerAttack. Armor wear is applied
 * to one slot picked by weighted random chance. Weapon wear lives in equipedItemDurability and is
 * mirrored into the inventory record. Reaching zero either destroys the weapon or, for a taming
 * rod, unequips it and returns it as a locked item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameEvents;
using GameItems;
using UnityEngine;
using Zenject;

public class EquipSystem : MonoBehaviour
{

    #region  static fields & methods

    static EquipSystem instance;

    /// <summary>
    /// Zenject-injected; used to announce equips to signal listeners.
    /// </summary>
    [Inject] private InventorySignal _invSignal;

    #endregion

    #region unity inspector fields

    /// <summary>
    /// Filled only through AddDrop.
    /// </summary>
    [SerializeField] List<DB_Core> nearestDrop;

    public Transform rightHand;
    public Transform leftHand;

    [Tooltip("Экипированное оружие")]
    // храним здесь ссылку на оружие, которое удобно дубасить
    //    на случай если его нужно будет удалить из мира
    [SerializeField] GameObject _weaponEquiped;

    /// <summary>
    /// The DB_Core component of the spawned weapon model; its first item entry identifies the
    /// equipped weapon for every durability method.
    /// </summary>
    public DB_Core db_item;

    /// <summary>
    /// Current weapon durability, kept as a float so fractional wear accumulates before being
    /// truncated into the inventory record.
    /// </summary>
    public float equipedItemDurability;

    public float maxDurability;

    /// <summary>
    /// Dictionary.Add throws when a slot is already occupied, which is why EquipItem unequips the
    /// slot's current item first.
    /// </summary>
    public Dictionary<EquipReference, int> equipedItems = new Dictionary<EquipReference, int>();

    #endregion

    IEnumerator torchDestroy;

    /// <summary>
    /// Initialized to a no-op so it can be invoked without a null check.
    /// </summary>
    public static Action<float> onWeaponDurabilityChanged = f => { };

    // ссылка на синглтон-класс
    public static EquipSystem Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not yet run.
            return instance ?? (instance = FindObjectOfType<EquipSystem>());
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // Subscriptions are paired with OnDisable so a disabled system receives no equip events.
        EventManager.Instance.onEquip += equip;
        EventManager.Instance.unequipItem += UnequipItem;
    }

    void OnDisable()
    {
        EventManager.Instance.onEquip -= equip;
        EventManager.Instance.unequipItem -= UnequipItem;
    }

    void equip(int id)
    {
        EquipItem(id);
        // EventAggregator's inventory listener stores this under action plus id; for example, id
        // 42 becomes the key "EquipItem42" with an empty value.
        _invSignal.Fire("EquipItem", id.ToString(), string.Empty);
        if (Interface_Equip.Instance)
            Interface_Equip.Instance.Refresh();
    }

    public void AddDrop(DB_Core item)
    {
        nearestDrop.Add(item);
    }

    public int GetEquipCount(ItemData itemToEquip)
    {
        // Supplies count as 0, so equipping or unequipping them never moves inventory units.
        return itemToEquip.CompareItemType(ItemTypes.Supply) ? 0 : 1;
    }

    ///<summary>
    /// удалить из слотов данного предмета
    /// </summary>
    public void UnequipItem(ItemData equipReference)
    {
        if (equipReference == null)
            return;

        foreach (var pair in equipedItems)
        {
            if (pair.Key != equipReference.equip)
                continue;

            // Removing and then always breaking keeps the foreach from continuing over a modified
            // dictionary, which would throw.
            equipedItems.Remove(pair.Key);

            // Weapons return to inventory through unEquipWeapon; armor is returned here after its
            // bonuses are removed.
            if (equipReference.CompareItemType(ItemTypes.Weapon))
            {
                unEquipWeapon();
            }
            else
            {
                PlayerStats.instance.RemoveArmorBonuses(pair.Value);
                InventoryDB.inventoryDB.AddItem(pair.Value, GetEquipCount(equipReference));
            }

            if (!Interface_Equip.Instance)
                break;
            // Clears the durability bar of the UI slot bound to the freed equip slot.
            foreach (var s in Interface_Equip.Instance.slots)
                if (s.Equip == equipReference.equip)
                {
                    s.SetDurabilityFill(0);
                }

            break;
        }
    }
    ///<summary>
    /// одевание предметов
    ///</summary>
    public void EquipItem(int id)
    {
        // нет смысла одевать то что одето, поэтому если id == 0 то просто выходим с задания.
        if (id == 0)
            return;

        ItemData itemToEquip = BalanceManager.GetItemData(id);

        // Frees the target slot so the Add below cannot hit a duplicate key.
        UnequipItem(itemToEquip);

        equipedItems.Add(itemToEquip.equip, id);

        InventoryDB.inventoryDB.RemoveItem(id, GetEquipCount(itemToEquip));

        // Called for every equipped item, weapons included.
        PlayerStats.instance.AddArmorBonuses(id);


        if (itemToEquip.CompareItemType(ItemTypes.Weapon))
        {
            EquipWeapon(itemToEquip, id);
        }
    }

    public void EquipItemFromSave(int id)
    {
        // нет смысла одевать то что одето, поэтому если id == 0 то просто выходим с задания.
        if (id == 0)
            return;
        Debug.LogWarning($"EquipFromSave {id} {BalanceManager.IdToName(id)} ");
        ItemData itemToEquip = BalanceManager.GetItemData(id);

        // Restoring from a save takes nothing from the inventory and applies no bonuses here. It
        // relies on the slot being free, or Add throws.
        equipedItems.Add(itemToEquip.equip, id);

        if (itemToEquip.CompareItemType(ItemTypes.Weapon))
        {
            EquipWeapon(itemToEquip, id);
        }
    }

    #region Equip Armor

    public void DestroyArmor(EquipSlot slot)
    {
        // The destroyed armor is marked with durability 0 and is not returned to the inventory.
        PlayerStats.instance.RemoveArmorBonuses(slot.items[0].id);
		InventoryDB.inventoryDB.SetDurability(slot.items[0].id , 0);
        equipedItems.Remove(BalanceManager.GetItemData(slot.items[0].id).equip);
        Interface_Equip.Instance.Refresh();
    }

    /// <summary>
    /// Relative weights per slot; any slot not listed, such as Supply, weighs 0 and is never
    /// picked.
    /// </summary>
    float GetDisDurabilityChance(EquipReference slot)
    {
        switch (slot)
        {
            case EquipReference.Head:
                {
                    return 0.1f;
                }

            case EquipReference.Legs:
                {
                    return 0.1f;
                }
            case EquipReference.Chest:
                {
                    return 0.1f;
                }
            case EquipReference.Hands:
                {
                    return 0.3f;
                }
            case EquipReference.Shoes:
                {
                    return 0.4f;
                }
        }

        return 0;
    }

    public void DisDurability()
    {
        if (Interface_Equip.Instance == null)
            return;

        float sum = 0;

        foreach (var item in Interface_Equip.Instance.slots)
        {
            sum = sum + GetDisDurabilityChance(item.Equip);
        }

        // Weighted pick: with Head, Hands and Shoes, sum is 0.8. A roll of 0.35 passes Head's
        // limit of 0.1 and stops at Hands, whose limit is 0.4. Only the picked slot loses one
        // point.
        float random = UnityEngine.Random.Range(0, sum);

        float limit = 0;

        foreach (var item in Interface_Equip.Instance.slots)
        {
            limit = limit + GetDisDurabilityChance(item.Equip);

            if (random < limit && item.Equip != EquipReference.Supply)
            {
                item.DisDurability(1);
                break;
            }
        }
    }

    #endregion


    #region Equip Weapon

    ///<summary>
    /// Одевает оружие на руку.
    /// Добавляет эффект атаки
    ///</summary>
    public void EquipWeapon(ItemData item, int id)
    {

        // The left hand is the default; the animator flag "Right" mirrors the hand chosen.
        Transform hand = leftHand;

        PlayerAttack.instance.anim.SetBool("Right", false);

        if (item.hand == EquipHand.Right)
        {
            hand = rightHand;
            PlayerAttack.instance.anim.SetBool("Right", true);
        }

        // The prefab is loaded from Resources under "Items/" plus the item name. When nothing
        // spawns, the slot mapping is dropped and the weapon setup is skipped.
        _weaponEquiped = SmartPool.Instance.Spawn(Resources.Load("Items/" + DB_Core.IdToName(id)) as GameObject, hand.position, hand.rotation);
        if (!_weaponEquiped)
        {
            equipedItems.Remove(item.equip);
            return;
        }

        // Sets layer 12 on the model and its direct children only; deeper descendants keep their
        // layers.
        _weaponEquiped.layer = 12;

        
        foreach (Transform child in _weaponEquiped.transform)
            child.gameObject.layer = 12;

        db_item = _weaponEquiped.GetComponent<DB_Core>();
        db_item.isPickupAble = false;
        Debug.Log("db_item id:" + db_item.items[0].id);

        // An aim radius of 0 in the item data falls back to 0.75.
        PlayerAttack.instance.aimRaduis = item.aimRadius != 0 ? item.aimRadius : 0.75f;
        PlayerAttack.instance.attackRange = item.attackRange;
        PlayerAttack.instance.addDamage = item.damageScores;
        PlayerAttack.instance.damageType = item.damageType;
        PlayerAttack.instance.WeaponType = item.attackType;
        PlayerAttack.instance.anim.SetBool("isArmed", true);
        PlayerAttack.instance.anim.SetInteger("AttackGlobalType", (int)PlayerAttack.instance.WeaponType);
        _weaponEquiped.transform.SetParent(hand.transform);

        if (item.attackType == WeaponType.tameRod)
        {
            EquipeTameRod();
        }
        else
        {
            // The record's saved durability is used; a non-positive value is treated as a fresh
            // weapon at full item durability.
            SetEquipedWeapon(item.durability, InventoryDB.inventoryDB.GetRecord(id).durability);

            if (equipedItemDurability <= 0)
                equipedItemDurability = item.durability;

            // The attack button shows the remaining fraction; for example, 30 of 50 gives 0.6.
            Interface_AttackButton.instance.SetInfo(equipedItemDurability / maxDurability,
                DB_Core.GetItemSprite(db_item.items[0].id));
        }
    }

    void EquipeTameRod()
    {
        // Taming rod durability comes from TamingRod rather than the item data. A depleted rod is
        // reset to its default state, and the resulting value is written back.
        var stats = TamingRod.Instance.Durability;
        SetEquipedWeapon((int)stats.MaxValue, stats.CurrentValue);

        
        if (equipedItemDurability <= 0)
        {
            TamingRod.Instance.SetTameRodDefaultState();
            equipedItemDurability = TamingRod.Instance.Durability.CurrentValue;
        }

        SetBDDurability(equipedItemDurability);

        Interface_AttackButton.instance.SetInfo(equipedItemDurability / maxDurability,
            DB_Core.GetItemSprite(db_item.items[0].id));
    }

    public void SetEquipedWeapon(float max, float current)
    {
        // PlayerAttack receives the maximum truncated to an int.
        PlayerAttack.instance.durability = (int)max;

        maxDurability = max;
        equipedItemDurability = current;
    }

    public void UpdateEquipedWeapon(float durability,float maxDur, int id)
    {
        if (_weaponEquiped == null)
            return;

        // Updates apply only when they target the weapon currently held.
        if (db_item.items[0].id != id)
            return;

        SetEquipedWeapon(maxDur, durability);

        SetBDDurability(durability);

        Interface_AttackButton.instance.SetInfo(equipedItemDurability / maxDurability,
            DB_Core.GetItemSprite(db_item.items[0].id));
    }

    public void unEquipWeapon()
    {
        if (_weaponEquiped == null)
            return;

        _weaponEquiped.layer = 0;
        foreach (Transform child in _weaponEquiped.transform)
            child.gameObject.layer = 0;

        PlayerAttack.instance.anim.SetBool("isArmed", false);
        PlayerAttack.instance.addDamage = 0;
        PlayerAttack.instance.attackRange = 0;
        PlayerAttack.instance.damageType = DamageType.Null;
        PlayerAttack.instance.WeaponType = WeaponType.Null;
        PlayerAttack.instance.anim.SetInteger("AttackGlobalType", (int)PlayerAttack.instance.WeaponType);
        // The held weapon goes back to the inventory with its count, and durability is saved
        // truncated, so 12.7 is stored as 12.
        InventoryDB.inventoryDB.AddItem(db_item.items[0].id, db_item.items[0].count);

        InventoryDB.inventoryDB.SetDurability(db_item.items[0].id, (int)equipedItemDurability);

        Interface_AttackButton.instance.Disable();

        SmartPool.Instance.Despawn(_weaponEquiped.gameObject);

        _weaponEquiped = null;
    }

    public void DestroyWeapon()
    {
        // The id is captured first because the break event is raised after the model and mapping
        // are gone. A destroyed weapon is not returned to the inventory.
        var weaponId = db_item.items[0].id;
        PlayerAttack.instance.anim.SetBool("isArmed", false);
        PlayerAttack.instance.addDamage = 0;
        PlayerAttack.instance.damageType = DamageType.Null;
        PlayerAttack.instance.WeaponType = WeaponType.Null;

        InventoryDB.inventoryDB.SetDurability(db_item.items[0].id, 0);

        equipedItems.Remove(BalanceManager.GetItemData(db_item.items[0].id).equip);

        SmartPool.Instance.Despawn(_weaponEquiped.gameObject);

        _weaponEquiped = null;

        EventManager.Instance.RaiseOnEquipedItemBreak(weaponId);
    }

    public void RebuildItem(InventoryDB_Record rec)
    {
        ItemData itemToEquip = BalanceManager.GetItemData(db_item.items[0].id);

        // The taming rod is unequipped, which returns it through unEquipWeapon, and its record is
        // then added back as locked.
        UnequipItem(itemToEquip);

        InventoryDB.Instance.AddLockItem(rec);

    }

    public void SetBDDurability(float durability)
    {
        if (_weaponEquiped == null)
            return;

        // Writes the current equipedItemDurability rather than the argument, so callers set it
        // first through SetEquipedWeapon.
        InventoryDB_Record rec = InventoryDB.inventoryDB.GetRecord(db_item.items[0].id);
        rec.durability = (int)equipedItemDurability;
        InventoryDB.inventoryDB.SetDurability(db_item.items[0].id, (int)equipedItemDurability);
        onWeaponDurabilityChanged(equipedItemDurability / maxDurability);
    }

    public void DisDurability(float disDurability, WeaponType weaponType)
    {
        if (_weaponEquiped == null)
            return;

        // Wear is subtracted in float; the record keeps the truncated value.
        equipedItemDurability -= disDurability;

        InventoryDB_Record rec = InventoryDB.inventoryDB.GetRecord(db_item.items[0].id);
        rec.durability = (int)equipedItemDurability;
        InventoryDB.inventoryDB.ChangeItem(rec);
        onWeaponDurabilityChanged(equipedItemDurability / maxDurability);

        var isTameRod = weaponType == WeaponType.tameRod;

        if (isTameRod)
        {
            TamingRod.Instance.SetTameRodDurability(equipedItemDurability);
        }

        // Positive durability ends here; at zero or below, a taming rod is rebuilt and any other
        // weapon is destroyed.
        if (equipedItemDurability > 0)
            return;

        if (isTameRod)
        {
            RebuildItem(rec);
        }
        else
        {
            DestroyWeapon();
        }
    }

    #endregion
}
