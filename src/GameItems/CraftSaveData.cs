/*
 * Plain save record of an item ID, count and craft-time snapshot.
 */
namespace GameItems
{
	public class CraftSaveData {
		public int ID;
		public int Count;
		public float snapshotCraftTime;
	}
}
