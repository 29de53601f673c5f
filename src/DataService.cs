/*
 * Keeps an in-memory cache of SQLite tables for an inventory and its chests, and writes that cache
 * back to the database file on request. The constructor first copies a bundled database into
 * persistent storage if none is there, then opens a connection. Reads go through GetTableLocal,
 * which loads each row type's table once and then hands out the same List. The add, remove and
 * chest methods edit those lists in place and raise EventManager events. Nothing reaches disk
 * until WriteAll, WriteAllNewConnection or Write<T> inserts the cached lists with OR REPLACE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SQLite4Unity3d;
using GALMEZA.Patterns;
using GameEvents;
using GameItems;

public class DataService
{
	public SQLiteConnection _connection;

	public string dbPath {get;private set;}
	static public int inventoryCapacity = 1000;

	private TableQuery<InventoryDB_Record> cachedTable;

	/// <summary>
	/// Maps each row type to its cached List of that type. WriteAll casts every value to IList, so
	/// only lists may be stored here.
	/// </summary>
	private Dictionary<Type, object> chachedTables = new Dictionary<Type, object>();

	/// <summary>
	/// Starts with an empty handler so it can be raised without a null check when nothing is
	/// subscribed.
	/// </summary>
	static public event Action OnAddItems    = delegate{};

    /// <summary>
    /// Return path for database
    /// </summary>
    /// <param name="DatabaseName"></param>
    /// <returns></returns>
    public static string SetDataBasePath(string DatabaseName)
    {
        // Check to see if the DB exists already
        String databaseFilePath = String.Format("{0}/{1}", Application.persistentDataPath, DatabaseName);

        //If it doesn't exist copy from folder
        if (!System.IO.File.Exists(databaseFilePath))
        {
            Debug.Log("Database not in Persistent path");

			// The empty loop that follows blocks the calling thread until the read ends, so the
			// method returns only after the copy attempt.
			var loadDb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + DatabaseName);  // this is the path to your StreamingAssets in android

			// then save to Application.persistentDataPath
			while(!loadDb.isDone){}
			// A failed read writes nothing, so the next run tries the copy again.
			if (string.IsNullOrEmpty(loadDb.error))
				System.IO.File.WriteAllBytes(databaseFilePath, loadDb.bytes);
			Debug.LogError("Connection here");
			Debug.Log("Database written");
		}

        return databaseFilePath;
    }

	public void Close()
	{
		_connection.Close();
	}
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="databaseName"></param>
	/// <param name="id"></param>
	public DataService(string databaseName, string id = "")
	{
	    // The connection below opens dbPath with id appended, so a non-empty id names a different
	    // file beside the copied one, while the default empty id opens the copied file itself.
	    dbPath = SetDataBasePath(databaseName);

		// Create new connection to the database. If the database does not exists it will create a new one.
		_connection = new SQLiteConnection(dbPath + id, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);
	}

	
	public Dictionary<Type, object> ChachedTables {
		get {
			return chachedTables;
		}
		set {
			chachedTables = value;
		}
	}

	/// <summary>
	/// return table if it cached else get that table from database
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <returns></returns>
	List<T> GetTableLocal<T>() where T : new() 
	{
		// A missing key yields a default pair whose Value is null, which triggers the load. After
		// that, every call returns the same List instance, so callers' edits change the cache
		// directly.
		var tableType = chachedTables.FirstOrDefault(x => x.Key == typeof(T)); //try to get table
		if(tableType.Value == null){// if not - create new cached table type
			try 
			{
				// The whole table is read into memory. If this throws, the error is logged and
				// null is returned, so callers must handle a null table.
				chachedTables.Add(typeof(T), _connection.Table<T>().ToList());// get from db and cached
				tableType = chachedTables.FirstOrDefault(x => x.Key == typeof(T));//get cached table
			}
			catch (Exception e) 
			{
				Debug.LogError(e.Message);
			}
		}
		return tableType.Value as List<T>;
	}

	/// <summary>
	/// Add records to the cached inventory table
	/// </summary>
	/// <param name="items"></param>
	/// <param name="source"></param>
	/// <typeparam name="T"></typeparam>
	public void AddItems<T>(InventoryDB_Record[] items, ItemSource source = ItemSource.Null) where T : InventoryDB_Record
	{
		var table = GetTableLocal<InventoryDB_Record>();

		if(table == null)
		{
			Debug.LogError("(table == null)");
			return;
		}

	    // In creative mode negative deltas are set to zero on the passed records before merging,
	    // so removals leave counts unchanged.
	    if (MySingleton.isCreative)
	    {
	        foreach (var item in items)
	            if (item.count < 0)
	                item.count = 0;
	    }

	    foreach (var i in items)
		{
			if(i == null)
			{
				Debug.LogError("(i == null)");
				continue;
			}

			// Rows are merged by id. An existing row gets the delta added, e.g. a cached count of
			// 3 and a record count of -2 become 1. An unknown id is added as the passed record
			// instance itself.
			var temp = table.FirstOrDefault(x => x.id == i.id);
			if(temp == null)
			{
				table.Add(i);	
			}
			else
			{
				temp.count += i.count;
			}
		}

	    // Listeners hear about the deltas before OnAddItems fires. OnItemRefresh below passes each
	    // record's own count, which for an existing row is the delta rather than the new total.
	    EventManager.Instance.ChangeItemRecord(items, source);

		InsertOrReplaceCache(table);
		OnAddItems();
		foreach (var inventoryDBRecord in items)
		    EventManager.Instance.OnItemRefresh(inventoryDBRecord.id, inventoryDBRecord.count);
	}

	/// <summary>
	/// Convert items to inventory records and add them
	/// </summary>
	/// <param name="items"></param>
	/// <param name="source"></param>
	/// <typeparam name="T"></typeparam>
	public void AddItems<T>(Item[] items, ItemSource source = ItemSource.Null) where T : InventoryDB_Record
	{
	    var itemsForDb = new InventoryDB_Record[items.Count()];

		for (int i = 0; i < items.Count(); i++)
		{
			// Only name, count and id are copied, so the Item's other fields, such as Source, do
			// not reach the record.
			var temp = new InventoryDB_Record
			{
			    name = items[i].name,
				count = items[i].count,
				id = items[i].id
			};
		    itemsForDb[i] = temp;
        }

        
        AddItems<T>(itemsForDb, source);
        // Raised after the add, so a listener (the open bag) sees the item already there.
        foreach (var record in itemsForDb)
            EventManager.Instance.OnItemAdded(record.id, record.count);
	}
	
	public bool AddItem(InventoryDB_Record record)
	{
	    // After the add, r holds the resulting total: the cached row has the delta added in place,
	    // or the passed record becomes the new row. A cached count of 4 plus a record count of 3
	    // makes OnItemAdded report 7.
	    var r = GetTableLocal<InventoryDB_Record>().FirstOrDefault(x => x.id == record.id) ?? record;
	    // The record goes in as a delta; AddItems adds its count to the cached row (r) or adds it as a new row.
		AddItems<InventoryDB_Record>(new InventoryDB_Record[]{ record });

	    EventManager.Instance.OnItemAdded(record.id, r.count);
		return false;
	}


    public bool AddItem(int id, int count, ItemSource source = ItemSource.Null)
	{
		var table = GetTableLocal<InventoryDB_Record>().Where(x => x.count != 0).ToList();

	    // A negative count is a removal, which RemoveItem relies on. Creative mode refuses
	    // removals and returns false without touching the inventory.
	    if (count <= 0 && MySingleton.isCreative) {
	        return false;
	    }

        if (count == 0)
		{
			Debug.LogWarning(string.Format("DTS: Try to add ZERO id: {0}", id));
			return false;
		}

        var temp = new Item { count = count, id = id, Source = source};
	    var itemsForDb = new List<Item> {temp};

        // AddItems reports the added item (OnItemAdded) itself.
        AddItems<InventoryDB_Record>(itemsForDb.ToArray(), source);

		return true;
	}
	
	public void AddItemToChest(int id, int count, int handlerId, int capacity = 0)
	{
	    if (count <= 0 && MySingleton.isCreative)
	        return;

	    if (count == 0)
            return;
    
        // GetRecordChest returns the cached row when one exists, so the increment below already
        // changes the cache. Otherwise an unstored record is built with key id_chest, e.g. item 7
        // in chest 3 gives "7_3", and is appended below.
        var tempRecord = GetRecordChest(handlerId, id) ?? SetRecordChest(handlerId, id);
        tempRecord.count += count;
	    var table = GetTableLocal<ChestDB_Record>();

	    if (table.Exists(x => x.keyString == tempRecord.keyString))
	    {
	        table.FirstOrDefault(x => x.keyString == tempRecord.keyString).count = tempRecord.count;
	    }
	    else
	    {
	        table.Add(tempRecord);
	    }
	    InsertOrReplaceCache(table);
    }

	public void AddChestDB(int chestID, int capacity)
	{
		ChestInfo_Record circularRecord = new ChestInfo_Record
		{
			id = chestID,
			capacity = capacity
		};
		List<ChestInfo_Record> table = GetTableLocal<ChestInfo_Record>();
		table.Add(circularRecord);
		InsertOrReplaceCache(table);
	}
	
	public void RemoveItemFromChests(int id, int count)
	{
		// CheckInChests plans how much to take from each chest, and each amount is applied as a
		// negative chest add. In creative mode AddItemToChest ignores negative counts, so nothing
		// is removed.
		var handlers = CheckInChests(id, count);
        foreach (var pair in handlers)
        {
            AddItemToChest(id, -pair.Value, pair.Key);
        }
	}

    public int GetItemInChests(int id)
    {
        // Only positive counts are summed, across every chest holding the item.
        var recordsInChests = GetTableLocal<ChestDB_Record>().Where(x => x != null && x.id == id && x.count > 0).ToList();
        var result = 0;
        foreach (var record in recordsInChests)
        {
            result += record.count;
        }
        return result;
    }

	
	public Dictionary<int, int> CheckInChests(int id, int count)
	{
        var recordsInChests = GetTableLocal<ChestDB_Record>().Where(x => x != null && x.id == id && x.count > 0).ToList();
        Dictionary<int, int> temp = new Dictionary<int, int>();
        foreach (var record in recordsInChests)
        {
            // Chests are drained in list order, and each gives up to what is still wanted. With
            // chests holding 5 and 4 and a request of 7, the plan is 5 then 2. Chests reached
            // after the request is met get 0. If the chests hold less than asked, only what they
            // hold is planned.
            var removeFromChest = (record.count >= count) ? count : record.count;
            count -= removeFromChest;
            temp.Add(record.handlerId, removeFromChest);
        }
		return temp;
	}

    public void ChangeItem(InventoryDB_Record itemDelta)
    {
        // This method reads the cache only and never loads from the database. If the inventory
        // table is not cached yet, it logs and returns.
        var itemType = chachedTables.FirstOrDefault(x => x.Key == typeof(InventoryDB_Record));
        var table = itemType.Value;

        if(table == null)
        {
            Debug.LogError("Item dont exist " + itemDelta.GetType().Name);
            return;
        }
        
          var list = table as List<InventoryDB_Record>;
        if (list == null)
        {
            Debug.Log("Cant cast to InventoryDB_Record");
            return;
        }

        // Every cached row with this id is replaced by the passed record instance. This is a full
        // replacement, not a delta, and no events are raised.
        list.RemoveAll(x => x.id == itemDelta.id);

        
        list.Add(itemDelta);
    }

    public void UpdateDBLockCounts()
    { 
        
        var table = GetTableLocal<InventoryDB_Record>();
        if (table == null)
        {
            Debug.LogError("(table == null)");
            return;
        }
       
        foreach (var item in table)
        {
            if (item == null)
                continue;


            // Lock counts come from BelongingsStackManager for each item id and are stored on the
            // cached rows for the next write.
            item.LockCount = Singleton<BelongingsStackManager>.Instance.GetItemLockedCount(item.id);
        }
        InsertOrReplaceCache(table);
    }

    public void InsertOrReplaceCache<T>(List<T> newTable) where T : new()
    {

        // Entries are keyed by T. A first call adds the list, and later calls replace the
        // reference stored for T.
        var cache = chachedTables.FirstOrDefault(x => x.Key == typeof(T));
        if (cache.Value == null)
        {
            chachedTables.Add(typeof(T), newTable);
        }
        else
        {
            var valueKey = chachedTables.FirstOrDefault(x => x.Value == cache.Value);
            chachedTables[typeof(T)] = newTable;
        }
    }

	public void WriteStackInfo()
	{
		// The serialized stack state is stored on each cached inventory row, so a following
		// InsertAll persists it.
		foreach (var item in GetTableData())
		{
			item.StackInfo = Singleton<BelongingsStackManager>.Instance.InventoryStackToString(item.id);
		}
	}
	/// <summary>
	/// Write  list of data into Connection 
	/// </summary>
	public void WriteAll()
	{
		// Order matters here. Chest tables are recreated before the insert loop refills them from
		// the cache, and StackInfo is set before inventory rows are written.
		ReWriteChestTables(_connection);
		WriteStackInfo();

	    foreach (var pair in chachedTables)
	    {
	        var table = (System.Collections.IList) pair.Value;
	        // OR REPLACE overwrites rows that clash on a key and inserts the rest. Rows absent
	        // from the cache stay in any table that was not recreated.
	        _connection.InsertAll(table, "OR REPLACE");
	    }

	}

	void ReWriteChestTables(SQLiteConnection connection)
	{
		// Chest tables not read this session are cached first, so dropping them loses no rows.
		GetTableLocal<ChestInfo_Record>();
		GetTableLocal<ChestDB_Record>();
		// Dropping and recreating makes the stored chest tables match the cached lists exactly
		// once the insert loop runs, including rows no longer in the cache.
		connection.DropTable<ChestInfo_Record>();
		connection.CreateTable<ChestInfo_Record>(CreateFlags.None);
		connection.DropTable<ChestDB_Record>();
		connection.CreateTable<ChestDB_Record>(CreateFlags.None);
	}

	public void WriteAllNewConnection(int id, bool existsPath)
	{
		// Files are named as in the constructor, dbPath with id appended. This connection lives
		// only for this call and is closed at the end.
		var newConnection = new SQLiteConnection(dbPath + id, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);

		// When existsPath is false, the inventory table is recreated empty before the cache is
		// written into it.
		if(!existsPath)
		{
			newConnection.DropTable<InventoryDB_Record>();
			newConnection.CreateTable<InventoryDB_Record>(CreateFlags.None);
		}

		ReWriteChestTables(newConnection);
		WriteStackInfo();

	    foreach (var pair in chachedTables)
	    {
	        var table = (System.Collections.IList) pair.Value;
	        newConnection.InsertAll(table, "OR REPLACE");
	    }
        newConnection.Close();
     
    }



    public void Write<T>() where T : new()
	{
		// Writes a single table. If it was not cached yet, it is loaded first and written back
		// unchanged.
		var table = GetTableLocal<T>();
		_connection.InsertAll(table, "OR REPLACE");
    }
	
	/// <summary>
	/// If table cached - return table else get table from database
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <returns></returns>
	public List<T> GetTable<T>() where T : new()
	{
		// Finds the cache entry by value type rather than by key, then falls back to
		// GetTableLocal, which loads and caches the table.
		var item = chachedTables.FirstOrDefault(x => x.Value is List<T>).Value;
        if (item == null)
        {
            try
            {
                item = GetTableLocal<T>();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        return item as List<T>;
	}

	public void SetDurability(int id, int value)
	{
		var item = InventoryDB.inventoryDB.GetRecord(id);
		item.durability = value;
		InventoryDB.inventoryDB.ChangeItem(item);
	}

	/// <summary>
	/// Get names of tables in connection
	/// </summary>
	/// <returns></returns>
    public List<string> GetAllTableNames()
    {
        // Rows are mapped into InventoryDB_Record only to read their name column. Temporary tables
        // are included, and the list comes back sorted by name.
        var items = _connection.Query<InventoryDB_Record>("SELECT name FROM (SELECT * FROM sqlite_master UNION ALL   SELECT * FROM sqlite_temp_master) WHERE type = 'table' ORDER BY name");
        return items.Select(ir => ir.name).ToList();
    }
	
	/// <summary>
	/// Recreate inventory and chest tables
	/// </summary>
	public void CreatDatabase ()
	{
		Debug.Log("Creating New Database");
		_connection.Table<InventoryDB_Record> ().Where (x => x.id == 10);
		
		_connection.DropTable<InventoryDB_Record>();
		_connection.CreateTable<InventoryDB_Record>(CreateFlags.None);
		_connection.DropTable<ChestDB_Record>();
		_connection.CreateTable<ChestDB_Record>(CreateFlags.None);
		_connection.DropTable<ChestInfo_Record>();
		_connection.CreateTable<ChestInfo_Record>(CreateFlags.None);

		// Each item definition from the items database becomes one inventory row, starting at 900
		// in creative mode and 0 otherwise, written straight to the database.
		int startCount = 0;
		if(MySingleton.isCreative)
			startCount = 900;

		var myTable = InventoryDB.itemsDB.GetTable<ItemDataDB>();

        var records = myTable.Select(t =>
        {
            var inventoryRecord = new InventoryDB_Record();
            inventoryRecord.id = t.id;
            inventoryRecord.name = t._typeItem;
            inventoryRecord.count = startCount;
            return inventoryRecord;
        }).ToArray();

	    _connection.InsertAll(records);
	}


    public void CreatDatabase<T>()
    {
        _connection.DropTable<T>();
        _connection.CreateTable<T>(CreateFlags.None);
    }

	
	
	/// <summary>
	/// Delete item from database
	/// </summary>
	/// <param name="item"></param>
	/// <typeparam name="T"></typeparam>
	public void Delete<T>(T item)
	{
		// Only the database row is deleted, and cached lists are left as they are.
		_connection.Delete(item);
	}
	
	/// <summary>
	/// Remove count items of the given id
	/// </summary>
	/// <param name="id"></param>
    /// <param name="count"></param>
	public void RemoveItem(int id, int count)
	{		
		// The count goes through AddItem as a negative delta, so creative mode ignores it and a
		// count of 0 only logs a warning.
		AddItem(id, -count);
    }

	public void RemoveItemFromStack(BaseSlot slot, int count)
	{
		if (slot == null)
		{
		    return;
		}

		// The item id comes from the slot's first item, and the count is negated into a delta,
		// e.g. removing 3 gives -3.
		var id = slot.items[0].id;
		count = -count;
	    var table = GetTableLocal<InventoryDB_Record>().Where(x => x.count != 0).ToList();

	    // Because count is now negative for any positive request, creative mode returns here
	    // without removing anything.
	    if (count <= 0 && MySingleton.isCreative) {
			return;
		}

		if (count == 0)
		{
			return;
		}

		var item = new Item { count = count, id = id};

		InventoryDB_Record temp = new InventoryDB_Record
		{
			name = item.name,
			count = item.count,
			id = item.id
		};

		table = GetTableLocal<InventoryDB_Record>();
		
		if(table == null) return;

		if(MySingleton.isCreative && item.count < 0)
			item.count = 0;
		
		if (temp == null) return;

	    // The delta merges into the cached row as in AddItems. All the events below receive the
	    // negative delta, and DeleteFromStack also gets the slot's StackKey.
	    var record = table.FirstOrDefault(x => x.id == temp.id);
		if(record == null)
		{
			table.Add(temp);	
		}
		else
		{
			record.count += temp.count;
		}

        EventManager.Instance.DeleteFromStack(slot.StackKey, count);
        InsertOrReplaceCache(table);
        OnAddItems();
        EventManager.Instance.OnItemRefresh(item.id, item.count);
        EventManager.Instance.OnItemAdded(id, count);
    }

	public void RemoveItemFromStack(BaseSlot slot)
	{
		// Removes the whole count of the slot's first item.
		RemoveItemFromStack(slot, slot.items[0].count);
	}
	
	public void RemoveItemFull(int id)
	{
        var record = GetRecord(id);
        // Subtracts the current cached count, which leaves the row in place with a count of zero.
        RemoveItem(record.id, record.count);
    }

	public InventoryDB_Record GetRecord(int ID)
	{
		return GetTableLocal<InventoryDB_Record>().FirstOrDefault(rec => rec.id == ID);
	}
	public ChestDB_Record GetRecordChest(int chestID, int ID)
	{
		// Filters by chest id, then by item id, and returns the cached instance, or null when that
		// chest holds no row for the item.
		IEnumerable<ChestDB_Record> chest = GetTableLocal<ChestDB_Record>().Where(record => record.handlerId == chestID);
		return chest.FirstOrDefault(record => record.id == ID);
	}

	public ChestDB_Record SetRecordChest(int chestID, int ID)
	{
		// Only builds the record, so callers must add it to the cached chest table themselves, as
		// AddItemToChest does.
		return new ChestDB_Record
		{
			id = ID,
			handlerId = chestID,
			keyString = (ID + "_" + chestID),
			name = BalanceManager.IdToName(ID)
		};
	}
	
	public List<InventoryDB_Record> GetTableData()
	{
		var table = GetTableLocal<InventoryDB_Record>();

		return table;
	}
	
	public List<ChestDB_Record> GetTableDataChest(string tableName)
	{
		var table = GetTableLocal<ChestDB_Record>();
		return table;
	}
}
