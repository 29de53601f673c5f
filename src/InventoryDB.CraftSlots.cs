using System.Linq;
using GameItems;
using UnityEngine;

/// <summary>
/// The craft grid, built like the bag and chest grids.
/// </summary>
public partial class InventoryDB
{
	/// <summary>
	/// Rebuilds root with one slot per item that has a recipe in db, ordered by the recipe's player
	/// level. filter None shows every category. The first recipe row gives the level and the
	/// workbench; items more than one level above playerLevel, or needing a workbench that is not
	/// enabled, are shown locked (a locked CraftSlot cannot be pressed).
	/// </summary>
	public void CreatingCraftSlots<T> (Transform root, DataService db, GameObject prefab, ItemTypes filter, int playerLevel) where T : BaseSlot {
		RemovingSlots (root);
		var recipes = db._connection.Table<CraftRecord> ().ToList ()
			.GroupBy (record => record.item_id)
			.Select (group => group.First ())
			.OrderBy (record => record.player_level)
			.ThenBy (record => record.item_id);
		foreach (CraftRecord recipe in recipes) {
			ItemData itemData = BalanceManager.GetItemData (recipe.item_id);
			if (itemData == null)
				continue;
			if (filter != ItemTypes.None && !itemData.CompareItemType (filter))
				continue;
			T slot = SmartPool.Instance.Spawn (prefab, root, Vector3.one).GetComponent<T> ();
			bool locked = recipe.player_level > playerLevel + 1 || !CheckWorbench (recipe.item_group, recipe.group_level);
			slot.IsLock = locked;
			slot.InitializeSlot (recipe.item_id, 1);
			var craftSlot = slot as CraftSlot;
			if (craftSlot != null) {
				craftSlot.OnlyIcon (true);
				craftSlot.IsLocked (locked);
			}
		}
	}
}
