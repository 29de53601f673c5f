/*
 * Saves and loads a game slot as files under the persistent data path: a binary hashtable of
 * player keys per slot, a hashtable of placed location items, the inventory database and a
 * screenshot. SaveAll runs the save steps in a fixed order and then raises onSave and onSaveID.
 * LoadAll reads the same keys back, rebuilds the location items and then raises onLoad. On player
 * start, PlayerStart either applies new-game defaults or calls LoadAll, then restarts an autosave
 * coroutine that saves to slot 0 every AutosavePeriod seconds. SerialObject and its nested types
 * hold location data as plain floats and strings so it can be serialized.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using static GALMEZA.Patterns.Base;
using SA.Common.Pattern;
using SaveSystem.InApp;

/// <summary>
/// General save\load manager. Store top-level events
/// Saved only basic data (player stats, position, equiped gear etc...) and environment items from save location
/// For settings saving\loading use SettingsController instead
/// </summary>
public class SaveController : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// The keys file path is loadPath + this name + slot number, so slot 2 gives
	/// persistentDataPath/SaveSlot2. The location file path is built the same way from
	/// LOCATION_FILE_NAME.
	/// </summary>
	public const string KEYS_FILE_NAME = "SaveSlot";
	public const string LOCATION_FILE_NAME = "Location";
	/// <summary>
	/// Prefix for Resources.Load in LoadLocation; the stored item name is appended to it.
	/// </summary>
	public const string RESOURCES_PATH = "Items/";
	/// <summary>
	/// PlayerPrefs key for the autosave counter. It has no slot suffix, so every slot shares one
	/// count.
	/// </summary>
	private const string AUTOSAVE_COUNTER = "autosaveCnt";
	/// <summary>
	/// The helper event fires only when the counter equals this value exactly, so it fires once for
	/// as long as the stored counter is kept.
	/// </summary>
	private const int REPORT_AUTOSAVE_TO_HELPER_COUNT = 2;
	#endregion

	#region Fields

	#region Static

	[SerializeField]
	public const float saveRate = 180;

	/// <summary>
	/// Autosave rate is measured in seconds. Saves each <see cref="AutosavePeriod"/> seconds.
	/// </summary>
	public const int AUTOSAVE_DEFAULT_PERIOD = 600;

	// screenshot name is: SCREEN_NAME + save.number
	public const string SCREEN_NAME = "SaveSlotImage";
	public const string BACKUP_POSTFIX = "_Backup";

	// Runtime changes of instance are not supported
	public static SaveController instance;
	/// <summary>
	/// Raised at the end of SaveAll, after location data is written; onSaveID receives the slot
	/// number.
	/// </summary>
	public static Action onSave;
	public static Action<int> onSaveID;
	/// <summary>
	/// Raised by LoadAll after LoadLocation has rebuilt the location items and before armor health,
	/// sun time and teleport unlock times are restored.
	/// </summary>
	public static Action onLoad;
    private static Action onDestroy;
	
	#endregion

	#region Variables
	/// <summary>
	/// When true, SaveLocation despawns every entry of objects through SmartPool after their data
	/// has been collected.
	/// </summary>
	public bool isDestroyOnSave = true;

	//data variables
	private GameObject tempGO;
	private string objPath;
	/// <summary>
	/// Location items to persist. LoadLocation clears this list and refills it with the instances
	/// it creates, so a later SaveLocation stores them again.
	/// </summary>
	public List<GameObject> objects = new List<GameObject>();
	/// <summary>
	/// Objects switched on only in the new-game branch of PlayerStart; null entries are skipped.
	/// </summary>
	public GameObject[] activate;

	// RUNTIME DATA
	
	[SerializeField]
	private int _autosavePeriod = AUTOSAVE_DEFAULT_PERIOD;
	/// <summary>
	/// Starts as an empty delegate so bSaveDataBase can invoke it without a null check; subscribers
	/// are added through OnStartSaveDataBase.
	/// </summary>
	private Action _onStartSaveDataBase = () => { };

	// Observes current InApps Status
	private InAppObserver _inappObserver;
    
	/// <summary>
	/// Handle of the running autosave coroutine. It is kept so PlayerStart and SetAutosavePeriod
	/// can stop it before starting another.
	/// </summary>
	private IEnumerator _saveEnumerator;

	/// <summary>
	/// Notifies that level is ready to use and all save-unsave actions are processed.
	/// Use this callback as entry point in your logic.
	/// </summary>
	public static event Action levelLoaded;

	/// <summary>
	/// Subscribe on this event to ensure that all unsave actions are performed for all opened SQLite databases, 
	/// because connection will be closed after all SaveController actions are finished.
	/// </summary>
	public event Action OnStartSaveDataBase
	{
		add { _onStartSaveDataBase += value; }
		remove { _onStartSaveDataBase -= value; }
	}
	/// <summary>
	/// Backed by PlayerPrefs rather than a field, so the count survives restarts and is the same
	/// for every slot.
	/// </summary>
	private int _autosaveCounter
	{
		get { return PlayerPrefs.GetInt(AUTOSAVE_COUNTER, 0); }
		set { PlayerPrefs.SetInt(AUTOSAVE_COUNTER, value);}
	}
	#endregion
	#endregion

	#region Properties
	/// <summary>
	/// Seconds between autosaves; with 0, PlayerStart and SetAutosavePeriod start no autosave loop.
	/// Setting the property alone does not restart a running loop; the loop reads the new value at
	/// its next wait.
	/// </summary>
	public int AutosavePeriod
	{
		get { return _autosavePeriod; }
		set { _autosavePeriod = value; }
	}

	public InAppObserver InApps { get { return _inappObserver; } }
	#endregion

    #region Saver Methods

    /// <summary>
    /// Shows or hides the game-over panel and freezes time while it is shown. enabled gives a time
    /// scale of 0 and disabled gives 1, applied to both Time.timeScale and the sun.
    /// </summary>
    public void GameOver(bool enabled)
	{
		MySingleton.Instance.googleAnalytics.SendScreen("Tab _ GameOverPanel");
		InterfaceController.SetActive(InterfaceController.Instance.gameOverPanel, enabled);
		var timeScale = enabled ? 0 : 1;
		Time.timeScale = timeScale;
		SunController.SetTimeScale(timeScale); 
	}

	/// <summary>
	/// get save folder path after save
	/// </summary>
	/// <returns>return static loadPath string value</returns>
	public static string GetPath()
	{
		return loadPath;
	}

	/// <summary>
	/// get load and save store path
	/// </summary>
	/// <value>load path property</value>
	public static string loadPath
	{
		// Ends in '/', so file names are appended directly, for example loadPath + "SaveSlot" + 0.
		get { return Application.persistentDataPath+ "/"; }
	}
	#endregion

	#region Singleton & Initialization
	void Awake()
	{
		// The last instance to wake becomes the static instance used by other callers.
		instance = this;
		_inappObserver = new InAppObserver();
	}
	#endregion

	#region Unity Layer Functions
	void OnEnable()
	{
		// Both subscriptions are removed in OnDisable, so a disabled controller neither loads on
		// player start nor reacts to autosave period changes.
		PlayerStats.playerStart += PlayerStart;
		GameEvents.EventManager.Instance.OnChangeAutosavePeriod += SetAutosavePeriod;
	}
	void OnDisable()
	{
		PlayerStats.playerStart -= PlayerStart;
		GameEvents.EventManager.Instance.OnChangeAutosavePeriod -= SetAutosavePeriod;
	}
	void OnDestroy()
	{
		// Releases the observer created in Awake.
		_inappObserver.Dispose();
	}
	
	private void OnApplicationPause(bool pauseStatus)
    {
    }
    #endregion

    #region On Enable Methods
    /// <summary>
    /// Loads all data after Instatiating Player.
    /// Subscribe your object on <see cref="PlayerStats.playerStart"/> event with higher priority if you need persistent data loaded before your instance.
    /// </summary>
    void PlayerStart()
	{
		// A new game never reads the keys file. Instead it applies default stats, the appearance
		// chosen in customization and the default autosave period.
		if (MySingleton.isNewGame)
		{
			//Activate items for NewGame
			foreach(GameObject a in activate)
			{
				if(a)
				{
					a.SetActive(true);
				}
			}
			PlayerStats.instance.ResetMaxHealth();
			AutosavePeriod = AUTOSAVE_DEFAULT_PERIOD;
			PlayerStats.instance.SetGender(PlayerCustomizationInterface._isManNewGame);
			PlayerStats.instance.SetTattooColor(PlayerCustomizationInterface._tattooColorNewGame);
		}
		else
		{
			LoadAll();
		}

		// Any earlier autosave loop is stopped first, so repeated player starts never leave two
		// loops saving.
		if (_saveEnumerator != null) StopCoroutine(_saveEnumerator);
		_saveEnumerator = null;

		if (AutosavePeriod != 0)
		{
			_saveEnumerator = SaveEnumerator();
			StartCoroutine(_saveEnumerator);
		}
		InApps.RestorePurchases();
	}

	/// <summary>
	/// Endless autosave loop: wait AutosavePeriod seconds, show a toast, wait one more second, then
	/// save to slot 0 unless the game-over panel is active. The counter rises on every cycle,
	/// including skipped saves. Starting from a stored 0, the second cycle makes it 2 and reports
	/// the event; cycles 3, 4 and later report nothing.
	/// </summary>
	IEnumerator SaveEnumerator()
	{
		while (true)
		{
			yield return new WaitForSeconds(AutosavePeriod);
            AndroidNotificationManager.Instance.ShowToastNotification(Localization.GetTip("Game saving"));
			yield return new WaitForSeconds(1f);
			if (!InterfaceController.Instance.gameOverPanel.activeInHierarchy)
				SaveAll(0);
			++_autosaveCounter;
			if (_autosaveCounter == REPORT_AUTOSAVE_TO_HELPER_COUNT)
				SingletonMonoBehaviour<HelperSystem.HelperController>.Instance.EventListener.ReportEvent(HelperSystem.HelperEventType.Autosave);
		}
	}

	/// <summary>
	/// Handler for the period-change event. It stops the current loop and starts a fresh one, so
	/// the new period counts from now; a value of 0 leaves autosave stopped.
	/// </summary>
	private void SetAutosavePeriod(int value)
	{
		AutosavePeriod = value;
		if (_saveEnumerator != null) StopCoroutine(_saveEnumerator);
		if (AutosavePeriod == 0) return;
		_saveEnumerator = SaveEnumerator();
		StartCoroutine(_saveEnumerator);
	}
	#endregion

	#region Serializing Player Position

	/// <summary>
	/// Writes player stats, position and equipped items to the keys file of the slot.
	/// </summary>
	public void SavePlayerPosition(int saveID)
	{
		// Each single-key WriteKey call loads and rewrites the whole keys file. That is why the
		// float values below are grouped into one dictionary call.
		WriteKey("SaveTime", DateTime.Now.ToString(), saveID);
		WriteKey("DAY_TIME", SunController.GetDayTime().ToString(), saveID);
		WriteKey("isCreative", MySingleton.isCreative, saveID);
		WriteKey("EXPERIENCE", PlayerStats.experience, saveID);
		Debug.Log("Save player Equiped Items");
		// Writes one key per equipment slot name. An empty slot stores 0, because TryGetValue
		// leaves curItemID at 0 when the slot is missing.
		foreach (GameItems.EquipReference name in Enum.GetValues(typeof(GameItems.EquipReference)))
		{
		    int curItemID = 0;
            EquipSystem.Instance.equipedItems.TryGetValue(name, out curItemID);
		    
            WriteKey(name.ToString(), curItemID, saveID);
		}

        Debug.Log("Save player position");
	    
        WriteKey(new Dictionary<string, float>
        {
            {"PosX", PlayerStats.instance.transform.position.x},
            {"PosY", PlayerStats.instance.transform.position.y},
            {"PosZ", PlayerStats.instance.transform.position.z},
            {"AngX", PlayerStats.instance.transform.eulerAngles.x},
            {"AngY", PlayerStats.instance.transform.eulerAngles.y},
            {"Health", PlayerStats.instance.Health.CurrentValue},
            {"Eat", PlayerStats.instance.Eat.CurrentValue},
            {"Madness", PlayerStats.instance.Madness.CurrentValue},
            {"Water", PlayerStats.instance.Water.CurrentValue},
            {"SpawnPosX", PlayerStats.instance.spawnPlace.x},
            {"SpawnPosY", PlayerStats.instance.spawnPlace.y},
            {"SpawnPosZ", PlayerStats.instance.spawnPlace.z}
        }, saveID);
	    
        WriteKey("GENDER", PlayerStats.instance.IsMan, saveID);

	    WriteKey("CapacityBonus", PlayerStats.instance.CapacityBonus, saveID);
	    
        // The tattoo color vector is stored as an XML string; LoadAll reads it back with
        // XmlSerial.GetObjectFromXML<Vector3>.
        var serializedString = XmlSerial.GetXML(PlayerStats.instance.TattooColorVect);
        WriteKey("COLOR_KEY", serializedString, saveID);
	}
	#endregion

	#region Load Methods

	/// <summary>
	/// Reads player stats, position, equipped items and location items of the current slot.
	/// </summary>
	public void LoadAll()
	{
	    Debug.Log("LoadAll");

	    // Keys missing from the file come back as defaults (0, false, null) with a warning. The
	    // HasKey and empty-string checks below guard keys that a file may lack.
	    PlayerStats.experience = GetKey<int>("EXPERIENCE", MySingleton.saveID);

        GALMEZA.Patterns.Singleton<TamingRod>.Instance.SetTameRodLoadState();

	    MySingleton.isCreative = GetKey<bool>("isCreative", MySingleton.saveID);
        Debug.Log(MySingleton.saveID + " IsCreative After Load " + MySingleton.isCreative);

        // The names come from the same enum whose values SavePlayerPosition wrote with ToString,
        // so each name matches a stored key.
        foreach (string exputName in Enum.GetNames(typeof(GameItems.EquipReference)))
		{
		    EquipSystem.Instance.EquipItemFromSave(GetKey<int>(exputName, MySingleton.saveID));
		}

	    // A missing GENDER key reads as null and falls back to SetGender(true). A stored bool
	    // converts to a non-empty string and is then read again as bool.
	    if (string.IsNullOrEmpty(GetKey<string>("GENDER", MySingleton.saveID)))
        {
            PlayerStats.instance.SetGender(true);
        }
        else
        {
            PlayerStats.instance.SetGender(GetKey<bool>("GENDER", MySingleton.saveID));
        }

	    if (!HasKey("CapacityBonus", MySingleton.saveID))
	        PlayerStats.instance.CapacityBonus = 0;
	    else
	        PlayerStats.instance.CapacityBonus = GetKey<int>("CapacityBonus", MySingleton.saveID);

		// Stats were written as floats and are truncated to int here; a saved Health of 57.8
		// restores as 57.
		PlayerStats.instance.SetHealthLevel((int)GetKey<float>("Health", MySingleton.saveID));
		PlayerStats.instance.Eat.CurrentValue = (int)GetKey<float>("Eat", MySingleton.saveID);
		PlayerStats.instance.Madness.CurrentValue = (int)GetKey<float>("Madness", MySingleton.saveID);
		PlayerStats.instance.LoadWaterValue((int)GetKey<float>("Water", MySingleton.saveID));

		if (HasKey("DAY_TIME", MySingleton.saveID))
			SunController.Instance.SetDayTime(GetKey<float>("DAY_TIME", MySingleton.saveID));

		PlayerStats.instance.transform.position = new Vector3(
			GetKey<float>("PosX", MySingleton.saveID),
			GetKey<float>("PosY", MySingleton.saveID),
			GetKey<float>("PosZ", MySingleton.saveID));

		PlayerStats.instance.transform.eulerAngles = new Vector3(
			GetKey<float>("AngX", MySingleton.saveID),
			GetKey<float>("AngY", MySingleton.saveID),
			1f);

		var spawnPlace = new Vector3(
			GetKey<float>("SpawnPosX", MySingleton.saveID),
			GetKey<float>("SpawnPosY", MySingleton.saveID),
			GetKey<float> ("SpawnPosZ", MySingleton.saveID));

		
        var tempColorSaveData = GetKey<string> ("COLOR_KEY", MySingleton.saveID);
        if (string.IsNullOrEmpty(tempColorSaveData))
            PlayerStats.instance.SetTattooColor(PlayerStats.BASE_TATTOO_COLOR);
        else
            PlayerStats.instance.SetTattooColor(XmlSerial.GetObjectFromXML<Vector3>(tempColorSaveData));

		// A zero vector is what three missing spawn keys would produce. It is treated as lost, and
		// the current spawn place is kept.
		if (spawnPlace !=Vector3.zero)
			PlayerStats.instance.spawnPlace = spawnPlace;
		else 
			Debug.LogError("Spawn Spot Lost");
        
        // Location items are rebuilt before onLoad, so its listeners see the restored scene.
        LoadLocation();

		if (onLoad != null)
			onLoad();

        PlayerStats.instance.UpdateArmorHealth();

        SunController.Instance.LoadDateTime(MySingleton.saveID);

        GALMEZA.Patterns.Singleton<TeleportManager>.Instance.LoadUnlockTime(MySingleton.saveID);

        var devToDevEvtData = new DevToDev.CustomEventParams();
        devToDevEvtData.AddParam("language", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        devToDevEvtData.AddParam("hints", SingletonMonoBehaviour<HelperSystem.HelperController>.Instance.IsHelperEnabled ? "1" : "0");
        devToDevEvtData.AddParam("sound", SettingsController.Instance.ss.Sound ? "1" : "0");

        DevToDev.Analytics.CustomEvent("Saved game loaded", devToDevEvtData);
    }
	#endregion

	#region BaseSaveMethods
    /// <summary>
    /// Saves game to slot
    /// </summary>
    /// <param name="saveID"></param>
	public void SaveAll(int saveID)
	{
		// Runs in this order: sun time, player keys, inventory database, event database, location
		// items, then onSave and onSaveID, a toast and a screenshot. The screenshot name is
		// SCREEN_NAME plus the slot, so slot 2 gives SaveSlotImage2.
		MySingleton.Instance.googleAnalytics.SendEvent("System", "SaveGame" + saveID, "Player", 1);
		SunController.Instance.OnSaveDateTime(saveID);
        Debug.Log("Save Started");
		SavePlayerPosition(saveID);
        Debug.Log("SavePlayerPosition");
		bSaveDataBase(saveID);
        Debug.Log("bSaveDataBase");
        GameEvents.EventManager.Instance.SaveDB();
        Debug.Log("SaveDB");
		// With isDestroyOnSave set, this despawns the location objects, so the running scene loses
		// them after every save, autosaves included.
		SaveLocation(saveID);
        Debug.Log("SaveLocation");
		if (onSave != null)
			onSave();
        Debug.Log("onSave");

	    if (onSaveID != null)
	        onSaveID(saveID);

        Debug.Log("Save Finished");

        AndroidNotificationManager.Instance.ShowToastNotification(Localization.GetTip("Game Saved"));
        Debug.Log("Trying to take Screenshot");
        TakeCameraScreenshot.Instance.TakeScreenshot (Application.persistentDataPath + Path.DirectorySeparatorChar, SCREEN_NAME + saveID.ToString ());
	}

    /// <summary>
    /// Writes the inventory database to the given slot.
    /// When saving to another slot, the current slot's database file is copied first if the target doesn't exist.
    /// </summary>
    /// <param name="newSaveID"></param>
	public void bSaveDataBase(int newSaveID)
	{
		// Subscribers run their pending database writes here, before the inventory connection is
		// closed below.
		_onStartSaveDataBase();
		// Saving to the current slot writes in place, then closes and disposes the inventory
		// database connection.
		if (newSaveID == MySingleton.saveID)
		{
			InventoryDB.inventoryDB.WriteAll();
			InventoryDB.inventoryDB.Close();
			InventoryDB.DisposeInventoryDb();
		}
		else
		{
			// For another slot, the current file is copied to the target name only if the target
			// is missing and the current file exists. Saving from slot 0 to slot 3 copies the file
			// ending in 0 to the one ending in 3. The final flag tells WriteAllNewConnection
			// whether the target file exists.
			string currCon = DataService.SetDataBasePath("ForestSurvivior_Inventory") + MySingleton.saveID.ToString();
			string newCon = DataService.SetDataBasePath("ForestSurvivior_Inventory") + newSaveID;
			if (!File.Exists(newCon) && File.Exists(currCon))
			{
				File.Copy(currCon, newCon);
            }
				
			InventoryDB.inventoryDB.WriteAllNewConnection(newSaveID, File.Exists(newCon));
		}
	}

    #endregion

    #region Key Access Methods
    /// <summary>
    /// Writes all given float values to the keys file, overwriting existing keys
    /// </summary>
    /// <param name="allKeysTioWrite">Data keys and values for save</param>
    /// <param name="saveID">SaveController Saving File ID</param>
    public static void WriteKey(Dictionary<string, float> allKeysTioWrite, int saveID)
    {
        var path = String.Concat(loadPath, KEYS_FILE_NAME, saveID);
        // If the file is missing or does not load as a Hashtable, a new table is used, so the
        // first write creates the file.
        var DataHolder = (BinSaveToFile.Load(path) as Hashtable) ?? new Hashtable();

        foreach (var kVP in allKeysTioWrite)
        {
            // overwrites
            if (DataHolder.ContainsKey(kVP.Key))
                DataHolder.Remove(kVP.Key);
            DataHolder.Add(kVP.Key, kVP.Value);
        }

        BinSaveToFile.Save(DataHolder, loadPath + KEYS_FILE_NAME + saveID);
    }

    /// <summary>
    /// Loads the whole keys file, replaces one entry and saves the file back, so each call costs a
    /// full read and a full write.
    /// </summary>
    public void WriteKey<T>(string key, T value, int saveID)
	{
		var DataHolder = (BinSaveToFile.Load(loadPath + KEYS_FILE_NAME + saveID) as Hashtable) ?? new Hashtable();
		// overwrites
		if (DataHolder.ContainsKey(key))
			DataHolder.Remove (key);
		DataHolder.Add(key,value);
		BinSaveToFile.Save(DataHolder, loadPath + KEYS_FILE_NAME + saveID);
		return;
	}
	
	/// <summary>
	/// Scans the entries for an exact string match and converts the stored object with
	/// Convert.ChangeType, so a stored bool can be read as string. A missing file or key logs a
	/// warning and returns default(T).
	/// </summary>
	public static T GetKey<T>(string key, int saveID) where T : IComparable, IConvertible
	{
		var dataHolderHash = BinSaveToFile.Load(loadPath + KEYS_FILE_NAME + saveID) as Hashtable;
	    if (dataHolderHash != null)
	    {
	        foreach (DictionaryEntry rep in dataHolderHash)
	        {
	            if (((string) rep.Key) == key)
	            {
	                return (T) Convert.ChangeType(rep.Value, typeof (T));
	            }
	        }
	    }
		
		Debug.LogWarning("[SaveController: Key Not Found] Key: " + key);
		
		return default(T);
	}
	// Check For key if exist return true(1)
	public bool HasKey(string key, int saveID)
	{
		// Returns false for a missing file as well as a missing key. Unlike GetKey, it can tell a
		// stored default value apart from an absent one.
		var DataHolder = BinSaveToFile.Load(loadPath + KEYS_FILE_NAME + saveID) as Hashtable;
		return DataHolder != null && DataHolder.ContainsKey(key);
	}
	
	public void DeleteAllKeys(int saveID)
	{
		// Removes only the keys file; the slot's location file and inventory database stay.
		BinSaveToFile.DeleteFile(loadPath + KEYS_FILE_NAME + saveID);
	}
    #endregion

    #region Saving Environment Items

    /// <summary>
    /// Sorts and stores data for save interactive location's items.
    /// </summary>
    /// <param name="saveID"></param>
    public void SaveLocation(int saveID)
	{
		// Only non-null, active objects are stored. Table keys just have to be unique: the first
		// object named Tree goes under Tree and a later one under Tree plus its instance ID, such
		// as Tree-5230. LoadLocation reads only the values.
		var allData = new Hashtable();
        foreach (GameObject o in objects)
            if (o != null && o.activeSelf)
            {
                var pl = o.GetComponent<GameItems.PlaceItem>();
                var chest = o.GetComponent<GameItems.DB_Chest>();
                var health = o.GetComponent<EnvironmentItemSource>().Health;
                var healthString = health == null ? string.Empty : JsonUtility.ToJson(health);
                
					// The stored name is the item id of the first PlaceItem entry. Extended info
					// is the item's health as JSON for ordinary items, or the chest id for chests.
					if (!chest)
					   allData.Add(allData.ContainsKey(o.name)
							   ? string.Concat(o.name, o.GetInstanceID())
							   : o.name, new SerialObject(o, GameItems.DB_Core.IdToName(pl.items[0].id), healthString));
					else
						allData.Add(allData.ContainsKey(o.name) 
							? string.Concat(o.name, o.GetInstanceID()) 
							: o.name, new SerialObject(o, GameItems.DB_Core.IdToName(pl.items[0].id), chest.chestId.ToString()));
				}

		// Despawns every listed object, inactive ones included.
		if (isDestroyOnSave)
			foreach (var item in objects)
			{
				SmartPool.Instance.Despawn(item);
			}

            Debug.Log("isDestroyOnSave");
		    // The location file is written whether or not objects were despawned, and it replaces
		    // the slot's previous file.
		    BinSaveToFile.Save(allData, loadPath + LOCATION_FILE_NAME + saveID);
	}

    /// <summary>
    /// Loads items
    /// </summary>
    public void LoadLocation()
	{
		// The list is cleared first so it ends up holding only the instances created from this
		// slot's location file.
		objects.Clear();

		var allData = (BinSaveToFile.Load(loadPath + LOCATION_FILE_NAME + MySingleton.saveID) as Hashtable) ?? new Hashtable();

		foreach (SerialObject rep in allData.Values)
		{
			objPath = rep.GetObjectPath();

			Debug.Log(objPath+" = Location Item Name,  Items/ = resources path");

			// The prefab is found at Items/ plus the stored name. The instance is renamed to that
			// name, which a later SaveLocation uses as its table key.
			tempGO = Instantiate(Resources.Load(RESOURCES_PATH+objPath)) as GameObject;

			var chestComp = tempGO.GetComponent<GameItems.DB_Chest>();
			tempGO.transform.position = rep.GetPosition();
			tempGO.transform.rotation = rep.GetRotation();
			tempGO.name = objPath;

            var envItemSource = tempGO.GetComponent<EnvironmentItemSource>();
            var env = envItemSource.Health;

            // Saved health JSON is applied only to non-chest items, because for chests the
            // extended info holds the chest id. LoadedHealth then records the resulting health.
            if (env != null)
                if (!string.IsNullOrEmpty(rep.getExtendedInfo()) && !chestComp)
                    JsonUtility.FromJsonOverwrite(rep.getExtendedInfo(), env);
            envItemSource.LoadedHealth = envItemSource.Health;

			// Items are placed as loaded from a save; chests also receive their stored id.
			if (!chestComp)
				tempGO.GetComponent<GameItems.PlaceItem>().Place(true);
			else
				tempGO.GetComponent<GameItems.DB_Chest>().Place(isFromSave: true, idInfo: rep.getExtendedInfo());
			objects.Add(tempGO);
		}
	}

    #endregion

    #region Static Methods

	/// <summary>
	/// True if any of slots 0 to 3 has a keys file; location files are not checked.
	/// </summary>
	public static bool IsSaveExist()
	{
		bool res = false;
		for (int i = 0; i < 4; ++i)
			res |= IsSaveExist(i);
		return res;
	}

	public static bool IsSaveExist(int slotID)
	{
		return File.Exists(GetPath() + KEYS_FILE_NAME + slotID);
	}

	/// <summary>
	/// Deletes the keys file of each of slots 0 to 3 where one exists; the slots' other files stay.
	/// </summary>
	public static void DeleteSave()
	{
		for (int i = 0; i < 4; ++i)
			DeleteSave(i);
	}

	public static void DeleteSave(int slotID)
	{
		if (IsSaveExist(slotID))
			File.Delete(GetPath() + KEYS_FILE_NAME + slotID);
    }
    #endregion
}

/// <summary>
/// Serializable location item: resource path, position, rotation
/// and extended info (item health or chest id) for later loading
/// </summary> 
[Serializable]
public class SerialObject
{
    /// <summary>
    /// Resource name under Items/ that LoadLocation uses to find the prefab.
    /// </summary>
    private string objectPath;

    /// <summary>
    /// Health JSON for ordinary items or the chest id for chests, as chosen in SaveLocation.
    /// </summary>
    private string extendedInfo;

    private SerialVector position;

    private SerialQuaternion rotation;

    public string objectType;

    /// <param name="obj">The element</param>
    public SerialObject(GameObject obj, string nameObject, string extendedString = null)
    {
        extendedInfo = extendedString;
        position = new SerialVector(obj.transform.position);
        rotation = new SerialQuaternion(obj.transform.rotation);
        objectPath = nameObject;
    }

    public string getExtendedInfo()
    {
        return extendedInfo;
    }

    public string GetObjectPath()
    {
        return objectPath;
    }

    public Vector3 GetPosition()
    {
        return position.GetPosition();
    }

    public Quaternion GetRotation()
    {
        return rotation.GetRotation();
    }

    /// <summary>
    /// Holds a Color as four plain floats that GetColor turns back into a Color.
    /// </summary>
    [Serializable]
    public class SerialColor
    {
        private readonly float R;
        private readonly float G;
        private readonly float B;
        private readonly float A;
        // Constructor that takes a Color and converts
        // it to an SerializableColor.
        public SerialColor (Color color)
        {
            R = color.r;
            G = color.g;
            B = color.b;
            A = color.a;
        }
        // Converts back to object
        public Color GetColor ()
        {
            return new Color (R,G,B,A);
        }
    }

    /// <summary>
    /// Holds a position as three plain floats that GetPosition turns back into a Vector3.
    /// </summary>
    [Serializable]
    public class SerialVector
    {
        // The values we want to serialize.
        private float X;
        private float Y;
        private float Z;
        // Constructor that takes a Vector3 and converts
        // it to an SerializableVector3.
        public SerialVector(Vector3 pos)
        {
            X = pos.x;
            Y = pos.y;
            Z = pos.z;
        }
        // Converts back to object
        public Vector3 GetPosition()
        {
            return new Vector3(X,Y,Z);
        }
    }

    [Serializable]
    public class SerialQuaternion
    {
        // The values we want to serialize
        private float W;
        private float X;
        private float Y;
        private float Z;
        // Constructor that takes a Quaternion and converts
        // it to an SerializableQuaternion.
        public SerialQuaternion(Quaternion qua)
        {
            W = qua.w;
            X = qua.x;
            Y = qua.y;
            Z = qua.z;
        }
        // Converts back to object
        public Quaternion GetRotation()
        {
            // Unity's Quaternion constructor takes x, y, z, w, so W is passed last even though it
            // is stored first.
            return new Quaternion(X,Y,Z,W);
        }
    }
}
