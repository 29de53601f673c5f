/*
 * Central static lookup for balance and item data. Item and animal records come from tables of
 * InventoryDB.itemsDB. Shop and source balances are loaded lazily: first from an XML file in
 * persistentDataPath, and otherwise by a streaming-assets coroutine run on ContentManager, so
 * early reads can return null until that callback fires. Animal drops are read synchronously from
 * the same two locations. The setters of all three cached lists take a value only when
 * MySingleton.isMultiplayer is true. Several extension methods turn drop records into Item
 * objects, resolving names to ids through NameToId.
 */
using System.IO;
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using GALMEZA.Patterns;
using PromoHubAds.Unity.Api;
using SmartLocalization;
using FyberPlugin;
using GameItems;



public static class BalanceManager
{
    [Serializable]
    public class DatabaseStuct
    {
        public string tableName = "test";
        public List<Fields> fields = new List<Fields>();
        public DatabaseStuct() { }
        public DatabaseStuct(string tablename)
        {
            this.tableName = tablename;
        }
    }
    [Serializable]
    public class Fields
    {
        public int id; // key field
        public string name = "test";
        public int count = 1;
        public Fields() { }       
        public override string ToString()
        {
            return string.Format("id = {0} , name = {1} ,count = {2}", this.id, this.name, this.count);
        }
    }

    public static ItemData GetItemData(int id)
    {
        // Copies the whole ItemDataDB table and scans it linearly, returning the first record with
        // a matching id.
        var itemsDB = InventoryDB.itemsDB.GetTable<ItemDataDB>().ToList();
        foreach (var item in itemsDB)
        {
            if (item.id == id) return item;
        }
        Debug.LogError("itemdataDB table Doesnt contains item by id: " + id);
        return null;
    }


    /// <summary>
    /// Matches on _typeItem, not on a display name. An unknown name is logged and gives -1, and
    /// Drops-to-Item conversion passes that -1 through as the id.
    /// </summary>
    public static int NameToId(string name)
    {
        foreach (var item in InventoryDB.itemsDB.GetTable<ItemDataDB>())
        {
            if (name == item._typeItem) return item.id;
        }
        Debug.LogError("Such item not found: " + name);
        return -1;
    }

    public static string IdToName(int id)
    {
        // Relies on GetItemData for the lookup and its error logging.
        return GetItemData(id)._typeItem;
    }

    /// <summary>
    /// Yields one ItemData per inventory record that has a positive count, a known id and a type
    /// accepted by CompareItemType.
    /// </summary>
    public static List<ItemData> GetInventoryItems(ItemTypes filter)
    {
        var InventoryDBData = InventoryDB.inventoryDB.GetTableData();
        List<ItemData> items = new List<ItemData>();
        foreach (var record in InventoryDBData)
        {
            if (record.count <= 0) continue;
            var item = GetItemData(record.id);
            if (item == null || !item.CompareItemType(filter)) continue;
            items.Add(item);
        }

        return items;
    }


    /// <summary>
    /// Copies name, count and id from each record and sets rate to 1, since inventory records carry
    /// no drop chance.
    /// </summary>
    public static List<Item> ToItems(this List<InventoryDB_Record> drops)
    {
        Item item;
        Item[] items = new Item[drops.Count];

        for (int i = 0; i < drops.Count; i++)
        {
            item = new Item();
            item.name = drops[i].name;
            item.count = drops[i].count;
            item.id = drops[i].id;
            item.rate = 1;
            items[i] = item;
        }

        return items.ToList();
    }

    static List<AnimalData_DB> _animalsDb;

    /// <summary>
    /// Holds whichever table GetAnimalData or GetAllAnimals last fetched, and is null until one of
    /// them runs.
    /// </summary>
    public static List<AnimalData_DB> animalsDB { get { return _animalsDb; } }

    public static AnimalData_DB GetAnimalData(int id)
    {
        _animalsDb = InventoryDB.itemsDB.GetTable<AnimalData_DB>();

        foreach (var item in _animalsDb)
        {
            if (id == item.id) return item;
        }

        Debug.LogError("AnimalDb Doesnt contains animal by id: " + id);
        return null;
    }

    /// <summary>
    /// Refreshes the cached table, then returns a new list that skips entries without a name.
    /// </summary>
    public static List<AnimalData_DB> GetAllAnimals()
    {
        var animalsDB = new List<AnimalData_DB>();
        _animalsDb = InventoryDB.itemsDB.GetTable<AnimalData_DB>();

        foreach (var item in _animalsDb)
        {
            if (string.IsNullOrEmpty(item.name)) continue;
            animalsDB.Add(item);
        }

        return animalsDB;
    }

    /// <summary>
    /// Each element goes through the implicit Drops-to-Item conversion, so every element costs a
    /// name-to-id scan.
    /// </summary>
    public static Item[] ToItems(this Drops[] drops)
    {
        Item[] items = new Item[drops.Length];
        for (int i = 0; i < drops.Length; i++)
        {
            items[i] = (Item)drops[i];
        }
        return items;
    }

    public static Item[] ToItems(this List<Drops> drops)
    {
        Item[] items = new Item[drops.Count];
        for (int i = 0; i < drops.Count; i++)
        {
            items[i] = (Item)drops[i];
        }
        return items;
    }



    [SerializeField]
    public class Resource
    {
        public int Id;
        public int AddType;
        public float DamageReduce;

        public string Name = "name";
        public string Type = "Tree";

        public int HP = 100;

        public int DropPeriod = 20;
        public int DropsPerObj = 5;
        public List<Drops> files = new List<Drops>();

        public Resource() { }

        public override string ToString()
        {
            return System.String.Format("ID {0}, NAME {1}, HP {2}", Id, Name, HP);
        }
    }

    public class ShopResource
    {
        public int Id;
        public int AddType;
        public float DamageReduce;

        public string Name = "name";
        public string Type = "Tree";

        public int HP = 100;

        public float PremiumReduce = 80;
        public int Count = 1;
        public bool IsSinglePurchase;
        public int discount;
        public List<Drops> files = new List<Drops>();


        public ShopResource() { }

        public override string ToString()
        {
            return String.Format("ID {0}, NAME {1}, HP {2}", Id, Name, HP);
        }
    }

    public class Drops
    {
        public string Item = "Cane";
        public int Cnt = 0;
        public float Percent = 1;
        public int Discount;

        public Drops() { }

        public static Item[] getItems(Drops[] drops)
        {
            Item[] items = new Item[drops.Length];
            for (int i = 0; drops.Length > i; i++)
            {
                items[i] = (Item)drops[i];
            }
            return items;
        }

        /// <summary>
        /// The id is resolved by name through NameToId, so a misspelled Item name yields id -1.
        /// </summary>
        public static implicit operator Item(Drops drops)
        {
            Item itm = new Item();
            itm.name = drops.Item;
            itm.count = drops.Cnt;
            itm.id = NameToId(drops.Item);
            itm.rate = drops.Percent;
            itm.discountPercent = drops.Discount;
            return itm;
        }
    }


    static List<ShopResource> _shopBalance;
    public static List<ShopResource> ShopBalance
    {
        get
        {
            if (_shopBalance != null) return _shopBalance;
            // The persisted copy is used only when it holds at least one entry; otherwise the
            // bundled copy is read asynchronously.
            var shopBalance = Base.XmlSerial.ReadXml<List<ShopResource>>(Application.persistentDataPath + "/_shop.xml");
            if (shopBalance != null && shopBalance.Count > 0)
            {
                _shopBalance = shopBalance;
            }
            else
            {
                // The callback fills _shopBalance later, so this access can still return null.
                // Unlike SourceBalance, no started load is recorded here, so each access made
                // while the field is null starts another read.
                ContentManager.Instance.StartCoroutine(Base.GetFileInStreamingAssets(Application.streamingAssetsPath + "/_shop.xml",
                    data =>
                    {
                        _shopBalance = Base.XmlSerial.GetObjectFromXML<List<ShopResource>>(data);
                    }));

                // Warns only when the persisted file was read but held zero entries, not when the
                // read returned null.
                if (shopBalance != null && shopBalance.Count == 0) Debug.LogWarning("ShopBalance not found");
            }
            return _shopBalance;
        }
        set
        {
            if (MySingleton.isMultiplayer) _shopBalance = value;
        }

    }
    static IEnumerator sourceBalanceEnuml;
    static List<Resource> _sourceBalance;
    public static List<Resource> SourceBalance
    {
        get
        {
            if (_sourceBalance != null) return _sourceBalance;
            var sourceBalance = Base.XmlSerial.ReadXml<List<Resource>>(Application.persistentDataPath + "/_ItemSources");
            if (sourceBalance != null && sourceBalance.Count > 0)
            {
                _sourceBalance = sourceBalance;
            }
            else
            {
                // The stored enumerator makes the streaming read start at most once per session,
                // because nothing shown resets it.
                if (sourceBalanceEnuml == null)
                {
                    Debug.Log("sourceBalanceEnuml");
                    sourceBalanceEnuml = Base.GetFileInStreamingAssets(Application.streamingAssetsPath + "/_ItemSources",
                        data =>
                    {
                        Debug.Log("_sourceBalance");
                        _sourceBalance = Base.XmlSerial.GetObjectFromXML<List<Resource>>(data);
                    });
                    ContentManager.Instance.StartCoroutine(sourceBalanceEnuml);
                }

                if (sourceBalance != null && sourceBalance.Count == 0) Debug.LogWarning("ItemSources not found");
            }
            return _sourceBalance;
        }
        set
        {
            if (MySingleton.isMultiplayer) _sourceBalance = value;
        }
    }

    static List<AnimalDrops> _animalDropValue;
    public static List<AnimalDrops> animalDropValue
    {
        get
        {
            // Unlike the other two lists this one loads synchronously, trying the persisted file
            // and then the bundled file. Because it falls back to an empty list, the getter never
            // returns null, and even an empty result is cached.
            if (_animalDropValue != null) return _animalDropValue;

            var savePath = Application.persistentDataPath + "/_animalDrop.xml";
            var path = Application.streamingAssetsPath + "/_animalDrop.xml";

            if (File.Exists(savePath))
                _animalDropValue = Base.XmlSerial.ReadXml<List<AnimalDrops>>(savePath);
            if (File.Exists(path) && _animalDropValue == null)
                _animalDropValue = Base.XmlSerial.ReadXml<List<AnimalDrops>>(path);

            if (_animalDropValue == null)
                _animalDropValue = new List<AnimalDrops>();

            return _animalDropValue;
        }
        set
        {
            if (MySingleton.isMultiplayer)
                _animalDropValue = value;
        }
    }


    public static Resource GetItemRes(int sourceId)
    {
        // Throws rather than returning null when no source has the given Id.
        var item = SourceBalance.FirstOrDefault(x => x.Id == sourceId);

        if (item == null)
            throw new Exception(String.Format("[Balance Manager] Cant find source with ID = " + sourceId));

        return item;
    }

    public static Resource GetItemRes(string sourceName)
    {
        // Strips every space before matching, so "Oak Tree" is compared as "OakTree" against Name.
        sourceName = new string(sourceName.Where(ch => ch != ' ').ToArray());

        // Returns null while the source balance is not yet loaded or is empty. Once it is loaded,
        // a name that is not found throws.
        if (SourceBalance == null || SourceBalance.Count == 0) return null;
        var item = SourceBalance.FirstOrDefault(x => x != null && x.Name == sourceName);

        if (item == null)
            throw new Exception(String.Format("[Balance Manager] Cant find source with NAME = " + sourceName));

        return item;
    }

}
