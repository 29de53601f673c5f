/*
 * Quest reward that gives a counted inventory item parsed from an "itemID|itemCount" string. It
 * shows the count as its info and the item's sprite name as its icon.
 */
using GameItems;

namespace Core.QuestSystem.Rewards
{
    public class ItemReward : RewardItem
    {
        private const string LOCALIZATION_KEY = "Rewards.Item";
        private const string SEPARATOR = "|";

        private int _itemID;
        private int _itemCount;

        // itemID|itemCount
        public ItemReward(string data)
        {
            // The raw string is kept as the value, and "42|3" gives item 42 with count 3. A string
            // without "|" throws from the indexer, and non-numeric parts throw from int.Parse.
            _value = data;
            var bits = data.Split(SEPARATOR.ToCharArray());
            _itemID = int.Parse(bits[0]);
            _itemCount = int.Parse(bits[1]);
            RewardType = "Item";
        }

        public override string GetInfo()
        {
            return _itemCount.ToString();
        }

        public override string GetSprite()
        {
            return GameItems.DB_Core.GetItemSprite(_itemID).name;
        }

        public override void ApplyReward()
        {
            base.ApplyReward();

            InventoryDB.inventoryDB.AddItem(_itemID, _itemCount, ItemSource.Null);
            IsRewardApplied = true;
        }
    }
}
