/*
 * Streams world segments in and out as additive scenes around the player's horizontal position,
 * and keeps per-item environment state in a cache of typed lists: damaged health, deactivated
 * items and destroyed items, each with a respawn timer where it applies. OnEnable reads the
 * segment map and hooks events, and a level-start or save-load event freezes the player and runs
 * WaitButton, which loads the segments in range before assigning player. PlayerUpdate does nothing
 * while player is null; afterwards it calls ChangeWorld once the player has moved far enough and
 * no load is pending, then unloads queued scenes and ticks item timers. SceneLoaded drains
 * ToLoadScenes, releases the player when that empties it, and on one island scene restores saved
 * items and the tamed animal. OnSaveLevel and LoadEnvironment move the item tables to and from the
 * save.
 */
using System;

using System.Linq;
using System.Collections;
using System.Collections.Generic;

using GALMEZA.Reusable;
using GameItems;
using GALMEZA.EnvironmentStates;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocationManager_v2 : MonoBehaviour
{
    #region Inspector
    /// <summary>
    /// Replaced wholesale by GetMap on every enable, so entries set in the inspector do not
    /// survive.
    /// </summary>
    [Header("Сцены:")]
    public List<WorldSegment> segments = new List<WorldSegment>();

    [Header("Размер сегмента:")]
    public float segmentScale = 100.0f;
    [Header("Шаг проверки (сколько сегментов):")]
    public float changeStep = 1.0f;
    [Header("Обзор (сколько сегментов):")]
    public float visibilityRadius = 250.0f;
    [Header("Игрок:")]
    public Transform player;
    [Header("Корректор пивота:")]
    public Vector3 offSet;
    #endregion

    /// <summary>
    /// Flattened player position at the last load check, written by WaitButton and ChangeWorld.
    /// </summary>
    private Vector3 oldPos;

    /// <summary>
    /// Filled by ChangeWorld and drained by UnloadScenes on the next player update.
    /// </summary>
    private List<string> scenesToRemove = new List<string>();
    /// <summary>
    /// When an out-of-range segment has an entry here, its objects are destroyed and the entry
    /// dropped instead of queuing the scene for unloading.
    /// </summary>
    private Dictionary<WorldSegment, GameObject[]> fogs = new Dictionary<WorldSegment, GameObject[]>();
    private List<Scene> LoadedScenes = new List<Scene>();
    /// <summary>
    /// ChangeWorld only runs while this is zero.
    /// </summary>
    public int newCubes = 0;
    /// <summary>
    /// True while the character controller is disabled waiting for scenes; cleared through
    /// SetKinematicPlayer(false) once ToLoadScenes empties.
    /// </summary>
    protected bool setKinematic;
    /// <summary>
    /// Set by the dialog callbacks, polled and reset by ShowMessage.
    /// </summary>
    bool reciveMarker = false;
    /// <summary>
    /// Guards the once-only restore of environment and tamed animal.
    /// </summary>
    bool worldLoaded = false;

    public static LocationManager_v2 instance;
    private void OnEnable()
    {
        // Each enable overwrites the static reference, so the most recently enabled instance wins.
        instance = this;
        string s = MySingleton.Instance.name;
        GetMap();
        // A loaded game waits for the save system to finish loading, a new game for the player
        // start event; both end in OnLevelLoaded.
        if (!MySingleton.isNewGame)
            SaveController.onLoad += OnLevelLoaded;
        else
            PlayerStats.playerStart += OnLevelLoaded;

        PlayerStats.playerUpdate += PlayerUpdate;

        SceneManager.sceneLoaded += SceneLoaded;
        SaveController.onSaveID += OnSaveLevel;
    }

    private void OnDisable()
    {
        // Both start handlers are removed whichever was added, since removing a handler that was
        // never added leaves the event unchanged.
        PlayerStats.playerStart -= OnLevelLoaded;
        PlayerStats.playerUpdate -= PlayerUpdate;
        SceneManager.sceneLoaded -= SceneLoaded;
        SaveController.onLoad -= OnLevelLoaded;
        SaveController.onSaveID -= OnSaveLevel;
    }

    public void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Captured before removal, so the player is released only when this load empties a list
        // that still had entries; a load arriving with the list already empty, such as an
        // unrelated scene, releases nothing.
        bool empty = ToLoadScenes.Count == 0;
        Debug.Log(scene.name);
        // Matches by sceneName and removes every match, so a segment queued twice is cleared by
        // one load.
        var find = ToLoadScenes.Where(obj => obj.sceneName == scene.name).ToList();
        foreach (var item in find)
        {
            ToLoadScenes.Remove(item);
        }

        if (setKinematic && !empty && ToLoadScenes.Count == 0)
        {
            SetKinematicPlayer(false);
        }

        // A segment streamed in again brings new objects: its deactivated entries are pointed at
        // them, and they stay hidden until the entries' timers run out.
        foreach (var source in scene.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<EnvironmentItemSource>()))
        {
            var deactivated = GetTableLocal<EnvironmentItemDeactivated>().FirstOrDefault(x => x.UniqueID == source.UniqueId);
            if (deactivated == null) continue;
            // The old entry is dropped and its remaining timer handed to the new object.
            RemoveDeactivated(source.UniqueId);
            source.DeactivateItem(null, deactivated.SpawnTimer);
        }

        if (!MySingleton.isNewGame)
        {
            // Saved world state is applied once, when this scene first finishes loading; other
            // scenes never trigger the restore. A nest streamed in again is new and reads its
            // group each time.
            if (scene.name.Equals("island_1000"))
            {
                LoadSmartAiGroups();
                if (worldLoaded) return;
                worldLoaded = true;
                LoadEnvironment();
                LoadTamedAnimal();
            }
        }
    }

    void LoadObjectsToNetworkController(Scene scene)
    {
        if (scene.name.Contains("island"))
        {
            EnvironmentItemSource[] envs = FindObjectsOfType(typeof(EnvironmentItemSource)) as EnvironmentItemSource[];
            List<GameObject> list = new List<GameObject>();
            foreach (var item in envs)
            {
                list.Add(item.gameObject);
            }
            SingletonMonoBehaviour<NetworkController>.Instance.LoadObjectsFromScene(list);

            ThirdPersonCharacter thirdP = FindObjectOfType(typeof(ThirdPersonCharacter)) as ThirdPersonCharacter;
            if (thirdP != null)
                SingletonMonoBehaviour<NetworkController>.Instance.SetMovingObjectPrefab(thirdP.gameObject);
        }
    }

    void LoadSmartAiGroups()
    {
        // FindObjectsOfType searches all loaded scenes, so groups in earlier scenes reload too,
        // not just those in the new scene.
        List<SmartAIGroup> groups = new List<SmartAIGroup>(FindObjectsOfType<SmartAIGroup>());
        foreach (var item in groups)
        {
            item.LoadGroup();
        }
    }

    void LoadTamedAnimal()
    {
        // An empty value under the current save id means no tamed animal was saved.
        string saiData = SaveController.GetKey<string>(AI.SmartAI.SMART_AI_KEY, MySingleton.saveID);
        if (string.IsNullOrEmpty(saiData))
        {
            Debug.Log("empty str");
            return;
        }

        var bs = GALMEZA.Patterns.Base.XmlSerial.GetObjectFromXML<AI.TamedAnimalState>(saiData);
        if (bs != null)
        {
            // The prefab path comes from the saved prefab name under the NewAnimals resources
            // folder.
            GameObject ani = Resources.Load("NewAnimals/" + bs.prefabName) as GameObject;
            var go = SmartPool.Instance.Spawn(ani, bs.animalState.position, bs.animalState.rotation);

            AI.SmartAI animal = go.GetComponent<AI.SmartAI>();
            animal.InLove = bs.inLoveState;
            // Without a player instance the spawned animal keeps only its InLove flag.
            if (PlayerStats.instance != null)
            {
                animal.SetLeader(PlayerStats.instance.transform);
                animal.LoadedState = bs.animalState;
                animal.leader.position = bs.leaderPosition;
                animal.leader.rotation = bs.leaderRotation;
                animal.SetActiveCollar(true);
                PlayerStats.instance.ChooseTamedBeast(animal);
                PlayerStats.instance.BeastHunger.CurrentValue = bs.beastHungerLevel;
            }
        }
    }

    public void GetMap()
    {
        segments.Clear();
        // The persistent-data copy is tried first; if it is missing or empty, the streaming-assets
        // copy is read asynchronously, so segments can stay empty for some frames, which
        // WaitButton waits out.
        segments = GALMEZA.Patterns.Base.XmlSerial.ReadXml<List<WorldSegment>>(Application.persistentDataPath + "/_globalMap.xml");
        if (segments == null || segments.Count == 0)
        {
            Debug.Log("Checking streamingAssetsPath _globalMap.xml");
            StartCoroutine(GALMEZA.Patterns.Base.GetFileInStreamingAssets(Application.streamingAssetsPath + "/_globalMap.xml", (data) =>
            {
                Debug.Log("Checking streamingAssetsPath True");

                segments = GALMEZA.Patterns.Base.XmlSerial.GetObjectFromXML<List<WorldSegment>>(data);
            }));
        }
    }

    void PlayerUpdate()
    {
        if (player == null) return;

        // Example: oldPos (0,0,0), player at (80,50,70) projects to (80,0,70), about 106 units
        // away, over the default 100, so ChangeWorld runs if no cube count and no pending loads.
        if ((Vector3.Distance(GetProectedPosition(player.position), oldPos) > changeStep * segmentScale)
            && newCubes == 0 && ToLoadScenes.Count == 0)
        {
            ChangeWorld();
        }
        // Unloading and item timers run on every update, whether or not the world changed.
        UnloadScenes();
        UpdateEnvironmentItems();
    }

    void UnloadScenes()
    {
        for (int i = 0; i < scenesToRemove.Count; i++)
        {
            // Names of scenes that are not loaded are simply dropped from the queue.
            if (SceneManager.GetSceneByName(scenesToRemove[i]).isLoaded)
            {
                SceneManager.UnloadScene(scenesToRemove[i]);
            }
            scenesToRemove.Remove(scenesToRemove[i]);
        }
    }

    void OnLevelLoaded()
    {
        // The player stays frozen until the first batch of segments has loaded or none was in
        // range.
        SetKinematicPlayer(true);
        StartCoroutine(WaitButton());
    }

    #region Items
    /// <summary>
    /// Maps an element type to its List of that type; every table goes through GetTableLocal.
    /// </summary>
    Dictionary<Type, object> _chachedTables = new Dictionary<Type, object>();
    public Dictionary<Type, object> ChachedTables
    {
        get { return _chachedTables; }
        set { _chachedTables = value; }
    }

    public List<T> GetTableLocal<T>() where T : new()
    {
        // A missing key yields a default pair whose Value is null, which triggers creation of an
        // empty list.
        System.Collections.Generic.KeyValuePair<Type, object> keyVal = ChachedTables.FirstOrDefault(x => x.Key == typeof(T));
        if (keyVal.Value == null)
        {
            ChachedTables.Add(typeof(T), new List<T>());
            keyVal = ChachedTables.FirstOrDefault(x => x.Key == typeof(T));
        }
        // The returned list is the cached instance itself, so callers' changes land in the cache
        // even before InsertOrReplaceCache.
        return keyVal.Value as List<T>;
    }

    /// <summary>
    /// Used with the list from GetTableLocal it just stores the same reference again; a different
    /// list replaces the table.
    /// </summary>
    public void InsertOrReplaceCache<T>(List<T> newTable) where T : new()
    {
        if (ChachedTables.FirstOrDefault(x => x.Key == typeof(T)).Value == null)
        {
            ChachedTables.Add(typeof(T), newTable);
        }
        else
        {
            ChachedTables[typeof(T)] = newTable;
        }
    }


    /// <summary>
    /// Upserts the saved health for an id.
    /// </summary>
    public void UpdateItem(int id, RangedFloatValue health)
    {
        var itemTable = GetTableLocal<EnvironmentItem>();
        EnvironmentItem item = itemTable.FirstOrDefault(x => x.UniqueID == id);

        if (item == null)
        {
            item = new EnvironmentItem { UniqueID = id, SavedHealth = health };
            itemTable.Add(item);
        }
        else
        {
            item.SavedHealth = health;
        }
        InsertOrReplaceCache(itemTable);
    }
    /// <summary>
    /// Does nothing when the id has no health entry.
    /// </summary>
    public void RemoveItem(int id)
    {
        var itemTable = GetTableLocal<EnvironmentItem>();
        EnvironmentItem item = itemTable.FirstOrDefault(x => x.UniqueID == id);

        if (item == null)
        {
            return;
        }
        else
        {
            itemTable.Remove(item);
            InsertOrReplaceCache(itemTable);
        }
    }

    public void AddDeactivated(int id, Transform transf, float timer)
    {
        // The health entry is dropped so the id is not kept in both the health and deactivated
        // tables.
        RemoveItem(id);

        var itemTable = GetTableLocal<EnvironmentItemDeactivated>();
        EnvironmentItemDeactivated item = itemTable.FirstOrDefault(x => x.UniqueID == id);

        // An id already deactivated keeps its first timer and element; the new call is ignored.
        if (item != null)
        {
            return;
        }
        item = new EnvironmentItemDeactivated { UniqueID = id, SpawnTimer = timer, Element = transf };
        itemTable.Add(item);


        InsertOrReplaceCache(itemTable);
    }
    public void RemoveDeactivated(int id)
    {
        var itemTable = GetTableLocal<EnvironmentItemDeactivated>();
        EnvironmentItemDeactivated item = itemTable.FirstOrDefault(x => x.UniqueID == id);

        if (item == null)
        {
            return;
        }
        else
        {
            itemTable.Remove(item);
            InsertOrReplaceCache(itemTable);
        }
    }
    public bool CheckDeactivated(int id)
    {
        var itemTable = GetTableLocal<EnvironmentItemDeactivated>();
        // Entries whose timer has reached zero count as not deactivated, since they are about to
        // be reactivated.
        EnvironmentItemDeactivated item = itemTable.FirstOrDefault(x => x.UniqueID == id && x.SpawnTimer > 0);

        if (item == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each frame subtracts deltaTime from every timer; expired elements are reactivated, their
    /// entries removed after the loop, and their sources refreshed only after the table is updated.
    /// </summary>
    private void UpdateDeactivatedItems()
    {
        List<int> keysToRemove = new List<int>();
        List<EnvironmentItemDeactivated> destroyedList = GetTableLocal<EnvironmentItemDeactivated>();
        List<EnvironmentItemSource> updateElements = new List<EnvironmentItemSource>();
        foreach (var item in destroyedList)
        {
            item.SpawnTimer -= Time.deltaTime;
            if (item.SpawnTimer <= 0)
            {
                item.Element.gameObject.SetActive(true);
                // The source is taken from the element, or else from its parent.
                EnvironmentItemSource envSource = item.Element.GetComponent<EnvironmentItemSource>() ?? item.Element.parent.GetComponent<EnvironmentItemSource>();
                updateElements.Add(envSource);
                keysToRemove.Add(item.UniqueID);
            }
        }
        // Removal waits until after the loop because changing a list during foreach throws.
        destroyedList.RemoveAll(x => keysToRemove.Contains(x.UniqueID));

        InsertOrReplaceCache(destroyedList);

        foreach (var item in updateElements)
        {
            item.UpdateValues();
            item.UpdateNest(true);
        }
    }


    /// <summary>
    /// Types listed here are never recorded as destroyed and are skipped when the save is applied.
    /// </summary>
    List<DamageType> _exceptionTypes = new List<DamageType>() { DamageType.Animal, DamageType.Construction };
    public List<DamageType> ExceptionTypes
    {
        get { return _exceptionTypes; }
        set { _exceptionTypes = value; }
    }

    /// <summary>
    /// On load, these types are despawned through their core instead of destroyed.
    /// </summary>
    List<DamageType> _pickupAbleTypes = new List<DamageType>() { DamageType.Null };
    public List<DamageType> PickupAbleTypes
    {
        get { return _pickupAbleTypes; }
        set { _pickupAbleTypes = value; }
    }
    List<DamageType> _deactTypes = new List<DamageType>() { DamageType.Rock, DamageType.Tree, DamageType.Nest };

    public List<DamageType> DeactTypes
    {
        get { return _deactTypes; }
        set { _deactTypes = value; }
    }

    /// <summary>
    /// Snapshots position, rotation, scale and prefab name so UpdateEnvironmentItems can respawn
    /// the item from the pool when the timer ends; an id already recorded keeps its first entry.
    /// </summary>
    public void AddDestroyed(int id, string name, Transform transf, float timer, DamageType type)
    {
        if (ExceptionTypes.Contains(type)) return;

        // Clears the health entry, as AddDeactivated does.
        RemoveItem(id);

        var itemTable = GetTableLocal<EnvironmentItemDestroyed>();
        EnvironmentItemDestroyed item = itemTable.FirstOrDefault(x => x.UniqueID == id);

        if (item != null)
        {
            return;
        }
        item = new EnvironmentItemDestroyed
        {
            UniqueID = id,
            Position = transf.position,
            Rotation = transf.rotation,
            PrefabName = name,
            Scale = transf.localScale,
            SpawnTimer = timer
        };
        itemTable.Add(item);
        InsertOrReplaceCache(itemTable);
    }
    public void RemoveDestroyed(int id)
    {
        var itemTable = GetTableLocal<EnvironmentItemDestroyed>();
        EnvironmentItemDestroyed item = itemTable.FirstOrDefault(x => x.UniqueID == id);

        if (item == null)
        {
            return;
        }
        else
        {
            itemTable.Remove(item);
            InsertOrReplaceCache(itemTable);
        }
    }

    /// <summary>
    /// Sets a new timer on an existing entry and moves it to the end of the table; an unknown id is
    /// ignored.
    /// </summary>
    public void ChangeDestroyed(int id, float timer)
    {
        var itemTable = GetTableLocal<EnvironmentItemDestroyed>();
        EnvironmentItemDestroyed item = itemTable.FirstOrDefault(x => x.UniqueID == id);

        if (item == null)
        {
            return;
        }
        else
        {
            EnvironmentItemDestroyed tableValue = item;
            tableValue.SpawnTimer = timer;
            itemTable.RemoveAll(x => x.UniqueID == id);
            itemTable.Add(tableValue);
            InsertOrReplaceCache(itemTable);
        }
    }

    /// <summary>
    /// Example: a timer of 0.5 at 0.02 s per frame expires after 25 updates, then the prefab is
    /// spawned from the pool at the stored pose.
    /// </summary>
    private void UpdateEnvironmentItems()
    {
        UpdateDeactivatedItems();

        List<int> keysToRemove = new List<int>();
        List<EnvironmentItemDestroyed> destroyedList = GetTableLocal<EnvironmentItemDestroyed>();
        foreach (var item in destroyedList)
        {
            item.SpawnTimer -= Time.deltaTime;
            if (item.SpawnTimer <= 0)
            {
                // The id is queued for removal before the prefab lookup, so an item whose prefab
                // is not found is dropped without respawning.
                keysToRemove.Add(item.UniqueID);
                GameObject prefab = EnvironmentManager.Instance.GetEnvironmentObject(item.PrefabName);
                if (prefab == null) continue;
                GameObject newGmObj = null;
                newGmObj = SmartPool.Instance.Spawn(prefab, item.Position, item.Rotation);
                if (newGmObj != null)
                {
                    // The new object takes the stored id so later damage and saves use the same
                    // key, and its saved scale is restored.
                    EnvironmentItemSource envItemSrc = newGmObj.GetComponent<EnvironmentItemSource>() ?? newGmObj.AddComponent<EnvironmentItemSource>();
                    envItemSrc.UniqueId = item.UniqueID;
                    envItemSrc.transform.localScale = item.Scale;
                    envItemSrc.UpdateValues();
                }
            }
        }
        destroyedList.RemoveAll(x => keysToRemove.Contains(x.UniqueID));

        InsertOrReplaceCache(destroyedList);
    }

    const string ENVIRONMENT_ITEMS_KEY = "ENVIRONMENT_DATA";
    /// <summary>
    /// Flattens the three tables into one XML list: health entries carry neither info block,
    /// deactivated entries carry a timer, destroyed entries carry timer and scale.
    /// </summary>
    void OnSaveLevel(int saveID)
    {
        List<EnvironmentItemStorage> environmentStorageData = new List<EnvironmentItemStorage>();
        foreach (var env in GetTableLocal<EnvironmentItem>())
        {
            EnvironmentItemStorage elem = new EnvironmentItemStorage { id = env.UniqueID, SavedHealth = env.SavedHealth };
            environmentStorageData.Add(elem);
        }

        foreach (var env in GetTableLocal<EnvironmentItemDeactivated>())
        {
            DeactivatedEnvironmentInfo deactivatedEnvironmentInfo = new DeactivatedEnvironmentInfo { SpawnTimer = env.SpawnTimer };
            EnvironmentItemStorage elem = new EnvironmentItemStorage
            {
                id = env.UniqueID,
                DeactivateInfo = deactivatedEnvironmentInfo
            };
            environmentStorageData.Add(elem);
        }

        foreach (var env in GetTableLocal<EnvironmentItemDestroyed>())
        {
            DestroyedEnvironmentInfo destrEnvInfo = new DestroyedEnvironmentInfo { SpawnTimer = env.SpawnTimer, Scale = env.Scale };
            EnvironmentItemStorage elem = new EnvironmentItemStorage
            {
                id = env.UniqueID,
                DestroyedInfo = destrEnvInfo
            };
            environmentStorageData.Add(elem);
        }

        string environmentValue = GALMEZA.Patterns.Base.XmlSerial.GetXML(environmentStorageData);
        SaveController.instance.WriteKey<string>(ENVIRONMENT_ITEMS_KEY, environmentValue, saveID);
    }

    void LoadEnvironment()
    {
        // Read under the current save id; an empty value means nothing to restore.
        string key = SaveController.GetKey<string>(ENVIRONMENT_ITEMS_KEY, MySingleton.saveID);

        if (string.IsNullOrEmpty(key))
        {
            Debug.Log("empty str");
            return;
        }

        List<EnvironmentItemStorage> dItems = GALMEZA.Patterns.Base.XmlSerial.GetObjectFromXML<List<EnvironmentItemStorage>>(key);

        if (dItems == null) return;

        {
            // Each EnvironmentItemSource in the loaded scenes is matched by UniqueId against the
            // stored list, and the kind of stored entry decides what happens to it.
            EnvironmentItemSource[] envs = FindObjectsOfType(typeof(EnvironmentItemSource)) as EnvironmentItemSource[];
            if (envs != null)
                foreach (var item in envs)
                {
                    var envObject = item;
                    if (ExceptionTypes.Contains(envObject.objectType)) continue;
                    EnvironmentItemStorage finded = dItems.Find(stored => stored.id == envObject.UniqueId);

                    if (finded == null)
                        continue;
                    else if (finded.DestroyedInfo != null)
                    {
                        if (PickupAbleTypes.Contains(envObject.objectType))
                        {
                            envObject.core.Despawn();
                        }
                        else
                        {
                            envObject.Destroy();
                        }
                        // ChangeDestroyed only alters an entry already in the table, so the saved
                        // timer takes effect only if the destroy call above recorded one.
                        ChangeDestroyed(finded.id, finded.DestroyedInfo.SpawnTimer);
                    }
                    else if (finded.DeactivateInfo != null)
                    {
                        envObject.DeactivateItem(null, finded.DeactivateInfo.SpawnTimer);
                    }
                    else
                    {
                        // The health entry is re-recorded only when the restored health is below
                        // its maximum.
                        envObject.LoadedHealth = finded.SavedHealth;
                        envObject.Health = finded.SavedHealth;
                        if (envObject.Health.CurrentValue < envObject.Health.MaxValue)
                            UpdateItem(envObject.UniqueId, envObject.Health);
                    }
                }
        }

    }

    #endregion

    #region Loading IEnumerators
    IEnumerator WaitButton()
    {
        // Both the content manager and the segment map must exist before range checks can run.
        while (!ContentManager.Instance)
        {
            yield return null;
        }
        while (segments == null || segments.Count == 0)
        {
            yield return null;
        }

        // The position is read from the player stats instance, not the player field, which is
        // still unset here.
        Transform temp = PlayerStats.instance.transform;
        oldPos = GetProectedPosition(temp.position);
        var ws = FindScenesToLoad(oldPos);
        // With no segment in range the player is released at once, since no scene load will do it.
        if (ws.Length > 0)
        {
            yield return AddScene(ws);
        }
        else
        {
            SetKinematicPlayer(false);
        }
        // Assigned only after the first loads finish, which keeps PlayerUpdate from starting
        // ChangeWorld during the initial load.
        player = temp;
    }

    /// <summary>
    /// True disables the character controller; false also unloads the loading scene.
    /// </summary>
    private void SetKinematicPlayer(bool state)
    {
        setKinematic = state;
        PlayerAnimator.Instance.charMain.charContr.enabled = !state;
        if (!state)
        {
            SceneManager.UnloadScene("loadingScene");
        }
    }

    WorldSegment[] FindScenesToLoad(Vector3 oldPos)
    {
        foreach (var item in segments)
        {
            // Segment centre: root times scale, shifted by half the segment size on x and z; root
            // (2,0,3), x 1, scale 100 gives (250,0,350).
            Vector3 root = item.root * segmentScale + (Vector3.one - Vector3.up) * item.x * segmentScale / 2;
            Debug.Log(root);
            float distance = Vector3.Distance(oldPos, root);
            // Player at (250,0,100) is 250 from that centre, under 250 + 100, so the segment is
            // queued.
            if (distance > visibilityRadius + item.x * segmentScale)
            {
                continue;
            }
            else
            {
                var w = item;
                // Lowercases bundleName on the segment entry before it is queued.
                w.bundleName = w.bundleName.ToLower();
                ToLoadScenes.Add(w);
            }
        }
        Debug.Log(ToLoadScenes.Count + "FOUND ISLADS TO LOAD");
        // Returns the whole pending list, including entries queued before this call.
        var array = ToLoadScenes.ToArray();
        return array;
    }

    void ChangeWorld()
    {
        scenesToRemove.Clear();

        oldPos = GetProectedPosition(player.position);
        visibilityRadius = 200;

        foreach (var item in segments)
        {
            Vector3 root = item.root * segmentScale + (Vector3.one - Vector3.up) * item.x * segmentScale / 2;
            Debug.Log(root);
            float distance = Vector3.Distance(oldPos, root);
            // Uses strict less-than, so a segment exactly at the limit counts as out of range
            // here.
            if (distance < visibilityRadius + item.x * segmentScale)
            {
                // Segments already loaded are not queued again.
                if (SceneManager.GetSceneByName(item.sceneName).isLoaded)
                {
                    continue;
                }
                ToLoadScenes.Add(item);
            }
            else
            {
                var removeItem = fogs.Keys.FirstOrDefault(x => x.sceneName == item.sceneName);
                if (removeItem != null)
                {
                    foreach (var fogItem in fogs[removeItem])
                    {
                        Destroy(fogItem);
                    }
                    fogs.Remove(removeItem);
                }
                else
                {
                    // Out-of-range segments are queued even if never loaded; UnloadScenes ignores
                    // those.
                    scenesToRemove.Add(item.sceneName);
                }
            }
        }

        StartCoroutine(AddScene(ToLoadScenes.ToArray()));
    }

    Vector3 GetProectedPosition(Vector3 vector)
    {
        // Height is zeroed so climbing or falling never counts toward the movement threshold.
        Vector3 output = vector;
        output.y = 0;
        return output;
    }

    /// <summary>
    /// Names declined in the dialog; they are not offered or loaded again while this component
    /// lives.
    /// </summary>
    public List<string> notLoadBundles = new List<string>();
    /// <summary>
    /// Pending loads; PlayerUpdate does not call ChangeWorld while it has entries.
    /// </summary>
    public List<WorldSegment> ToLoadScenes = new List<WorldSegment>();
    IEnumerator AddScene(WorldSegment[] scenesToLoad)
    {
        AssetBundles.AssetBundleManager.DebugLoadedBundles();
        foreach (var item in scenesToLoad)
        {
            if (!item.isBundle)
            {
                // Non-bundle segments not yet loaded or loading, not declined and with no
                // PlayerPrefs key need the player's consent first.
                if (!AssetBundles.AssetBundleManager.IsBundleLoaded(item.sceneName) &&
                    !AssetBundles.AssetBundleManager.IsBundleLoading(item.sceneName) &&
                    !notLoadBundles.Contains(item.sceneName) &&
                    !PlayerPrefs.HasKey(item.sceneName))
                    yield return ShowMessage(item.sceneName);
            }
            // Checked after the dialog, so a refusal takes the else branch and the entry is
            // dropped.
            if (!notLoadBundles.Contains(item.sceneName))
            {
                while (!ContentManager.Instance)
                {
                    yield return null;
                }

                // A scene loaded in the meantime is skipped and taken out of ToLoadScenes here.
                if (SceneManager.GetSceneByName(item.sceneName).isLoaded)
                {
                    ToLoadScenes.Remove(item);
                    if (setKinematic && ToLoadScenes.Count == 0) SetKinematicPlayer(false);
                    continue;
                }
                if (!item.isBundle)
                {
                    Debug.LogWarning(" ContentManager LoadSceneAnync");
                    // Waits for the content manager's additive load before the next segment.
                    yield return ContentManager.Instance.LoadSceneAnync(item.bundleName, item.sceneName, LoadSceneMode.Additive, null);
                }
                else
                {
                    // Started without waiting; the entry leaves ToLoadScenes when SceneLoaded
                    // fires for it.
                    SceneManager.LoadSceneAsync(item.sceneName, LoadSceneMode.Additive);
                }
            }
            else
            {
                if (ToLoadScenes.Contains(item)) ToLoadScenes.Remove(item);
                // Releases the player when the last pending entry was a declined one.
                if (ToLoadScenes.Count == 0) SetKinematicPlayer(false);
            }
        }
        yield break;
    }

    void ReciveMessage(bool b)
    {
        // The answer is only logged; a refusal is recorded by the cancel callback through
        // notLoadBundles.
        Debug.LogWarning("ReciveMessage " + b);
        reciveMarker = true;
    }

    IEnumerator ShowMessage(string bundleName)
    {
        Debug.LogWarning("ShowMessage");
        // Shows the loading indicator titled with the name before waiting for the dialog.
        ContentManager.Instance.indicatior.SetCanvas(true);

        ContentManager.Instance.indicatior.SetTitle(bundleName);
        while (!ErrorDialog.Instance)
        {
            yield return null;
        }
        string text = Localization.GetError("Congratulations! You have found new island. Do you want to load it?");
        ErrorDialog.Instance.SetError(text,
            new UnityEngine.Events.UnityAction(() =>
            {
                // OK sends an analytics event, marks the answer and closes the dialog, leaving the
                // indicator up for the load.
                MySingleton.Instance.googleAnalytics.SendEvent("Interface", "Load Island okButton", "LoadingIslands", 1);
                ReciveMessage(true);
                ErrorDialog.Instance.SetActive(false);
            }),
            new UnityEngine.Events.UnityAction(() =>
            {
                // Cancel also hides the indicator and records the name as declined.
                MySingleton.Instance.googleAnalytics.SendEvent("Interface", "Load Island canselButton", "LoadingIslands", 1);
                ReciveMessage(false);
                ContentManager.Instance.indicatior.SetCanvas(false);
                notLoadBundles.Add(bundleName);
                ErrorDialog.Instance.SetActive(false);
            })
        );
        while (!reciveMarker)
        {
            yield return null;
        }
        // Reset so the next prompt waits for a fresh answer.
        reciveMarker = false;
        yield break;
    }
    #endregion
}
