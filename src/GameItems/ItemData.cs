/*
 * Item stats in three shapes. ItemData is the game-side form with enum fields and a list of item
 * types; ItemDataDB is a flat row with integer enums and a single type; TempData is a table-mapped
 * row with its own column names. ToDB splits one ItemData into one row per item type, and the
 * implicit conversion turns a row back into an ItemData holding only that type. A round trip
 * through rows therefore yields several single-type items rather than one. ItemData also builds
 * inventory records and decodes targetLock into a bit mask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameItems;
using GALMEZA.Patterns;
using SQLite4Unity3d;
using UnityEngine;

namespace GameItems
{
	/// <summary>
	/// Deriving from EventArgs lets it serve as the payload of standard .NET event handlers.
	/// </summary>
	[Serializable]
	public class ItemData : EventArgs
	{
		public ItemData ()
		{
		}

		[SerializeField]
		public int id { get; set; }

		[SerializeField]
		public string _typeItem { get; set; }

	    [SerializeField]
        public string nameRes { get; set; }

        [SerializeField]
		public int count { get; set; }

		public EquipHand hand { get; set; }

		/// <summary>
		/// An item can hold several categories; CompareItemType searches them, and ToDB emits one
		/// row per entry.
		/// </summary>
		public ItemTypes[] itemType { get; set; }

		public DamageType damageType { get; set; }

		public WeaponType attackType { get; set; }

		public float attackRange { get; set; }

		public float aimRadius { get; set; }

		public int eatScores { get; set; }

		public int healthScores { get; set; }

		public int damageScores { get; set; }

		public int waterScores { get; set; }

		public float craftTime { get; set; }

		public EquipReference equip { get; set; }

		public int stackCount { get; set; }

		/// <summary>
		/// Bit flags read through canAttackTarget.
		/// </summary>
		public byte targetLock { get; set; }

		public int durability { get; set; }

		public int bonusHp { get; set; }

		public int damageReduce { get; set; }

		public float runSpeed { get; set; }

		public float MadnessRegen { get; set; }

		public int GetExp { get; set; }

		public int SupplyType { get; set; }

		public BitArray canAttackTarget {
			get { 
				// Widens the byte to a short and takes its two bytes, so the BitArray has 16 bits,
				// with the flags in the low 8 on little-endian systems. For targetLock 5, bits 0
				// and 2 are set. A new BitArray is built on every read.
				BitArray bitArray = new BitArray(BitConverter.GetBytes((short)targetLock).ToArray()); 
                return bitArray;

			}

		}

		public override string ToString ()
		{
			return string.Format ("[Item: itemType {0},damageType {1}, eatScores{2},healthScores{3} ]", itemType, damageType, eatScores, healthScores);
		}

		public Boolean CompareItemType (ItemTypes type)
		{
			// With itemType null the method warns and returns false, so an item without types
			// never matches.
			if (itemType != null)
				return itemType.Any (obj => obj == type);

			Debug.LogWarning ("NotFoundType" + type.ToString ());
			return false;
		}

		public InventoryDB_Record GetRecord ()
		{
			// Unlike DB_Core.GetRecord, this takes the name from _typeItem instead of looking up
			// the id.
			var record = new InventoryDB_Record {
				id = id,
				name = _typeItem,
				count = count
			};
			return record;
		}

	    /// <summary>
	    /// Produces one DB row per item type, each sharing the same stats. Both branches copy
	    /// targetLock, durability, bonusHp, damageReduce and runSpeed,
	    /// while the null-type branch leaves itemType at 0.
	    /// </summary>
	    public ItemDataDB[] ToDB()
	    {
            List<ItemDataDB> rezult = new List<ItemDataDB>();
	        if (itemType!=null)
	        {
	            // Types {A, B} yield two rows with identical stats that differ only in itemType;
	            // an empty array yields no rows at all.
	            rezult.AddRange(itemType.Select(t => new ItemDataDB()
	           {
	               id = id,
	               _typeItem = _typeItem,
	               hand = (int) hand,
	               itemType = (int)t,
	               damageType = (int) damageType,
	               attackType = (int) attackType,
	               attackRange = attackRange,
	               eatScores = eatScores,
	               healthScores = healthScores,
	               damageScores = damageScores,
	               waterScores = waterScores,
	               craftTime = craftTime,
                   GetExp = GetExp,
	               equip = (int) equip,
	               stackCount = stackCount,
	               targetLock = targetLock,
	               durability = durability,
	               bonusHp = bonusHp,
	               damageReduce = damageReduce,
	               runSpeed = runSpeed,
                   MadnessRegen = MadnessRegen,
                   SupplyType = this.SupplyType
	           }));
	        }
            else
            {
                // Without a type array, one row is still written so the item is not dropped from
                // the output.
                rezult.Add(new ItemDataDB()
                {
                    id = id,
                    _typeItem = _typeItem,
                    hand = (int)hand,
                    damageType = (int)damageType,
                    attackType = (int)attackType,
                    attackRange = attackRange,
                    eatScores = eatScores,
                    healthScores = healthScores,
                    damageScores = damageScores,
                    waterScores = waterScores,
                    craftTime = craftTime,
                    equip = (int)equip,
                    stackCount = stackCount,
                    targetLock = targetLock,
                    durability = durability,
                    bonusHp = bonusHp,
                    damageReduce = damageReduce,
                    runSpeed = runSpeed,
                    MadnessRegen = MadnessRegen,
                    GetExp = GetExp,
                    SupplyType = this.SupplyType
                });
            }

            return rezult.ToArray();
	    }

	}

    /// <summary>
    /// Mapped to a table named ItemDataDB, with PascalCase columns, some of which (FoodRegen,
    /// HealthRegen, WaterRegen, EquipReference) are named differently from ItemDataDB's properties.
    /// </summary>
    [SQLite.Table("ItemDataDB")]
    public class TempData
	{
        public int Id { get; set; }
        public string Name { get; set; }
        public int DamageScores { get; set; }
        public float AttackRange { get; set; }
        public int Hand { get; set; }
        public int ItemType { get; set; }
        public int AttackType { get; set; }
        public int DamageType { get; set; }
        public int FoodRegen { get; set; }
        public int HealthRegen { get; set; }
        public int WaterRegen { get; set; }
        public float CraftTime { get; set; }
        public int EquipReference { get; set; }
        public int StackCount { get; set; }
        public byte TargetLock { get; set; }
        public int Durability { get; set; }
        public float RunSpeed { get; set; }
        public int BonusHp { get; set; }
        public int DamageReduce { get; set; }
        public float MadnessRegen { get; set; }
        public int GetExp { get; set; }
        public int SupplyType { get; set; }
    }

    /// <summary>
    /// Flat row form produced by ItemData.ToDB, with every enum stored as an int and a single
    /// itemType.
    /// </summary>
    public class ItemDataDB
    {
        public int id { get; set; }

        public string _typeItem { get; set; }

        public int hand { get; set; }

        public int itemType { get; set; }

        public int damageType { get; set; }

        public int attackType { get; set; }

        public float attackRange { get; set; }

        public int eatScores { get; set; }

        public int healthScores { get; set; }

        public int damageScores { get; set; }

        public int waterScores { get; set; }

        public float craftTime { get; set; }

        public int equip { get; set; }

        public int stackCount { get; set; }

        public byte targetLock { get; set; }

        public int durability { get; set; }

        public int bonusHp { get; set; }

        public int damageReduce { get; set; }

        public float runSpeed { get; set; }

        public float MadnessRegen { get; set; }

        public int GetExp { get; set; }
        public int SupplyType { get; set; }

        /// <summary>
        /// Wraps the single itemType in a one-element array, so rows from one multi-type item come
        /// back as separate items with one type each.
        /// </summary>
        public static implicit operator ItemData(ItemDataDB d)
        {
            ItemData item = new ItemData();
            item.id = d.id;
            item._typeItem = d._typeItem;
            item.attackRange = d.attackRange;
            item.hand = (EquipHand) d.hand;
            item.itemType = new[]{(ItemTypes)d.itemType};
            item.damageType = (DamageType) d.damageType;
            item.attackType = (WeaponType)d.attackType;
            item.eatScores = d.eatScores;
            item.healthScores = d.healthScores;
            item.damageScores = d.damageScores;
            item.waterScores = d.waterScores;
            item.craftTime = d.craftTime;
            item.equip = (EquipReference) d.equip;
            item.stackCount = d.stackCount;
            item.targetLock = d.targetLock;
            item.durability = d.durability;
            item.bonusHp = d.bonusHp;
            item.damageReduce = d.damageReduce;
            item.runSpeed = d.runSpeed;
            item.MadnessRegen = d.MadnessRegen;
            item.GetExp = d.GetExp;
            item.SupplyType = d.SupplyType;
            return item;
        }

    }
}
