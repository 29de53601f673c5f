/// <summary>
/// Тут описаны константы, которые содержат в себе текст событий в напарвлении: игрок <-> объект
/// Использовать в Interface_AutoEvent, он отвечает за условия выполнения события
/// Для сравнения константу требуется закастить к стрингу
/// </summary>
public static class EventConstants {
    public class Craft {
        public const string CRAFT_OBJECT = "CompleteCraft";
        public const string CANCEL_CRAFT = "CancelCraft";

        public const string ADD_WORKBENCH = "AddWorkbench";
        public const string REMOVE_WORKBENCH = "RemoveWorkbench";
    }
    public class Player
    {
        public const string GET_LEVEL = "GetLevel";
        public const string INVENTORY_ADD = "InventoryAdd";
        public const string PLACE_ITEM = "PlaceItem";
        /// <summary>
        /// Same text as Inventory.EQUIP_ITEM, so both produce the same event keys.
        /// </summary>
        public const string EQUIP_ITEM = "EquipItem";
        public const string EAT = "Eat";
        public const string SLEEP = "Sleep";
        public const string TAME = "Tame";
        public const string MADNESS = "Madness";
        public const string FEED = "Feed";
        
    }
    public class Inventory
    {
        public const string GET_ITEM = "GetItem";
        public const string USE_ITEM = "UseItem";
        /// <summary>
        /// EquipSystem fires this on the inventory signal with the item id appended.
        /// </summary>
        public const string EQUIP_ITEM = "EquipItem"; // такая константа есть у плоера и инвентаря!
    }
    public class Attack
    {
        public const string ATTACK = "Attack";
    }
    public class UI
    {
        public const string OPEN_MENU = "OpenMenu";
    }
}
