/*
 * Gives helper UI two lookups. GetSide picks an arrow direction from a position's screen x.
 * GetCanEquipItemsID collects the ids of items-table rows whose type is in a fixed list.
 */
using System.Collections.Generic;

using UnityEngine;

using GameItems;

namespace HelperSystem.Utils
{
	public static class HelperUtils
	{
		/// <summary>
		/// Computed once when the class is first used, with integer division; later screen size
		/// changes are not seen.
		/// </summary>
		private static readonly int HALF_SCREEN_WIDTH = Screen.width / 2;

		private static List<int> _itemsCanEquip = new List<int>
		{
			3,
			2
		};

		public static int GetSide(Vector3 viewPosition)
		{
			int arrowSide;
			// With half width 540, x 600 gives -1 and x 540 gives 1.
			if (viewPosition.x > HALF_SCREEN_WIDTH)
			{
				arrowSide = -1;
			}
			else
			{
				arrowSide = 1;
			}
			return arrowSide;
		}

		public static List<int> GetCanEquipItemsID()
		{
			List<int> ids = new List<int>();
			List<ItemDataDB> itemDataDBs = InventoryDB.itemsDB.GetTable<ItemDataDB>();
			if (!itemDataDBs.IsNullOrEmpty())
			{
				for (int i = 0; i < itemDataDBs.Count; i++)
				{
					if (_itemsCanEquip.Contains(itemDataDBs[i].itemType))
					{
						ids.Add(itemDataDBs[i].id);
					}
				}
			}
			return ids;
		}
	}
}
