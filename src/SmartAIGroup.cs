/*
 * Runs a flock of SmartAI creatures tied to a child transform tagged "Nest". Init reads balance
 * data for the creep prefab and sizes the nest; on a new game it also gives the nest health and
 * queues the first spawns. Spawns are queued through UpdateDelayRespawn, which adds to SpawnCount
 * and starts DelayRespawn only when no copy is running; the coroutine spawns one creep each time
 * its timer runs out. On each save event the living members are written as XML under a key made
 * from ANIMALS_GROUP_KEY and SpawnSpotInstID, and LoadGroup reads that key back. LateUpdate prunes
 * the member list every frame, and NewLeader gives every member the same leader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GALMEZA.Patterns.Base;

public class SmartAIGroup : MonoBehaviour {
    const string ANIMALS_GROUP_KEY = "ANIMALS_DATA";
    /// <summary>
    /// Nest health is the animal's balance health times this, so an animal health of 40 gives a
    /// nest with 600.
    /// </summary>
    const float NEST_HEALTH_MULTIPLIER = 15;

    public GameObject[] possibleCreeps;

    public bool isRandomize = true;
    public int groupMaxMembers = 3;

    public GameObject CreepToSpawn;

    /// <summary>
    /// Replaced by a filtered copy every LateUpdate, so code holding the old list object does not
    /// see later changes.
    /// </summary>
    public List<AI.SmartAI> Ai = new List<AI.SmartAI>();

    public float patrolDistance = 20;

    [SerializeField]public Dictionary<EnvironmentObject, int> enemiesList = new Dictionary<EnvironmentObject, int>();

    private Vector3 nestPosition;

    Transform playerTrans;
    

    #region saving
    SmartAIGroupSaveData _groupSaveData;

    /// <summary>
    /// Part of the save key, so it must match between save and load; the context menu command
    /// SetSpawnSpotInstID fills it from the object's instance ID.
    /// </summary>
    [SerializeField]
    private int _spawnSpotInstID;

    public int SpawnSpotInstID {
        get { return _spawnSpotInstID; }
        set { _spawnSpotInstID = value; }
    }
    #endregion

    #region nest
    EnvironmentItemSource _nestItemSource;
    /// <summary>
    /// Looks the component up again on every read and returns null while there is no nest.
    /// </summary>
    public EnvironmentItemSource NestItemSource {
        get {
            _nestItemSource = Nest == null ? null : Nest.GetComponent<EnvironmentItemSource>();
            return _nestItemSource;
        }
    }

    Transform _nest;
    /// <summary>
    /// Searches this object and all its descendants for the "Nest" tag; when several match, the
    /// last one found wins. A null value makes the next read search again.
    /// </summary>
    public Transform Nest {
        get {
            if(_nest == null) {
                Transform[] tr = GetComponentsInChildren<Transform>();
                foreach(Transform child in tr) {
                    if(child.CompareTag("Nest")) {
                        _nest = child;
                    }
                }
            }
            return _nest;
        }
        set { _nest = value; }
    }
    #endregion

    #region respawn
    AnimalData_DB _animalData;
    int _spawnCount;
    public int SpawnCount {
        get { return _spawnCount; }
        set { _spawnCount = value; }
    }

    float _currentSpawnTimer;
    float _spawnTime = 3;
    public float SpawnTime {
        get { return _spawnTime; }
        set { _spawnTime = value; }
    }
    /// <summary>
    /// Is not cleared by NewLeader, so it keeps its earlier value when no member qualifies.
    /// </summary>
    AI.SmartAI _groupLeader;

    /// <summary>
    /// Handle of the running DelayRespawn coroutine; null means none is running, which is how a
    /// second copy is prevented.
    /// </summary>
    IEnumerator _delayRespawn;
    #endregion

    #region initializing
    void Awake() {
        Init();
    }
    void Start() {
        NewLeader();
    }
    /// <summary>
    /// Needs CreepToSpawn to carry a SmartAI. It overrides the flock size, spawn interval and
    /// patrol distance set in the inspector with balance values and the fixed value 75.
    /// </summary>
    void Init() {
        _animalData = BalanceManager.GetAnimalData(CreepToSpawn.GetComponent<AI.SmartAI>().SourceId);
        groupMaxMembers = _animalData.flockCount;
        _spawnTime = _animalData.SpawnTime;
        patrolDistance = 75;

        // Captured once; every spawn is placed within 2 units of this point.
        nestPosition = transform.position;
        Nest.localScale = Vector3.one * _animalData.NestSize;
        // Only a new game gets fresh nest health and a full flock queued here; other games queue
        // nothing in this method.
        if(MySingleton.isNewGame) {
            NestItemSource.LoadedHealth = new GALMEZA.Reusable.RangedFloatValue();
            float hp = _animalData.health * NEST_HEALTH_MULTIPLIER;
            NestItemSource.LoadedHealth.SetValues(0, hp, hp);
            UpdateDelayRespawn(groupMaxMembers, _spawnTime);
        }
    }
    void OnEnable() {
        SaveController.onSaveID += OnSaveHandler;
    }
    void OnDisable() {
        SaveController.onSaveID -= OnSaveHandler;
    }
    #endregion

    #region Leader
    /// <summary>
    /// Picks the member with the largest scale among those that are hitable and not being tamed.
    /// Because the comparison is strict, a tie keeps the earlier member: for scales 0.5, 0.8 and
    /// 0.8 the second member leads.
    /// </summary>
    public void NewLeader() {
        float leaderMaxScale = 0;
        int index = 0;
        AI.SmartAI candidate = null;
        for(index = 0; index < Ai.Count; index++) {
            candidate = Ai[index];
            if(leaderMaxScale < candidate.scale && candidate.IsHitable && !candidate.IsTaming) {
                _groupLeader = candidate;
                leaderMaxScale = candidate.scale;
            }
        }
        if(_groupLeader == null) {
            return;
        }

        for(index = 0; index < Ai.Count; index++) {
            Ai[index].SetLeader(_groupLeader.transform);
        }
    }
    #endregion

    /// <summary>
    /// Does nothing without a nest. Each new creep is reset to minimum scale, untamed, with no
    /// leader and no collar, and is added to the member list. The groupMaxMembers parameter hides
    /// the field of the same name.
    /// </summary>
    public void SpawnAi(GameObject prefab, int groupMaxMembers, float maxScale) {
        if(Nest == null) {
            return;
        }
        // The integer Random.Range excludes its upper bound, hence the +1: a value of 3 yields 1,
        // 2 or 3 creeps.
        int count = UnityEngine.Random.Range(1, groupMaxMembers + 1);
        for(int i = 0; i < count; i++) {
            AI.SmartAI ai = SmartPool.Instance.Spawn(prefab, nestPosition + UnityEngine.Random.insideUnitSphere * 2.0f, Quaternion.identity).GetComponent<AI.SmartAI>();
            ai.transform.parent = transform;
            ai.scale = ai.MIN_SCALE;
            ai.SetActiveCreep(true);
            ai.spawnSpot = this;
            ai.CapsuleCollider.enabled = true;
            ai.InLove = false;
            ai.leader = null;
            ai.IsTameAble = true;

            ai.SetActiveCollar(false);
            Ai.Add(ai);
        }
    }

    void LateUpdate() {
        // Removes destroyed members and members that are no longer hitable.
        Ai = Ai.Where(x => x != null && x.IsHitable).ToList();
    }

    /// <summary>
    /// SpawnTime stores the time left on the running countdown rather than the interval, so a load
    /// resumes the countdown partway. An empty group is saved as an empty list.
    /// </summary>
    void OnSaveHandler(int saveID) {
        bool need = Ai != null && Ai.Count > 0;
        _groupSaveData = new SmartAIGroupSaveData() {
            groupSize = groupMaxMembers,
            animalStates = new List<AnimalState>(),
            SpawnTime = _currentSpawnTimer
        };

        foreach(var a in Ai) {
            AnimalState ss = new AnimalState() {
                position = a.transform.position,
                rotation = a.transform.rotation,
                currentHealth = a.Health.CurrentValue,
                maxHealth = a.Health.MaxValue,
                state = a.FSM.GetCurrentState(),
                TamingBarMax = a.TamingBarMax,
                tamingValue = a.tamingBar,
                TamingDamage = a.TamingDamage,
                Scale = a.scale
            };
            _groupSaveData.animalStates.Add(ss);
        }
        string result = XmlSerial.GetXML(_groupSaveData);

        SaveController.instance.WriteKey(ANIMALS_GROUP_KEY + SpawnSpotInstID, result, saveID);
    }

    /// <summary>
    /// Without saved data, the full flock is queued after a full interval. Otherwise each saved
    /// animal is spawned at its saved pose from the prefab named in the balance data, and those
    /// saved in a tame state are registered again as the player's taming beast.
    /// </summary>
    public void LoadGroup() {
        string loadResult = SaveController.GetKey<string>(ANIMALS_GROUP_KEY + SpawnSpotInstID, MySingleton.saveID);
        if(string.IsNullOrEmpty(loadResult)) {
            UpdateDelayRespawn(groupMaxMembers, _spawnTime);
            return;
        }
        _groupSaveData = XmlSerial.GetObjectFromXML<SmartAIGroupSaveData>(loadResult);
        // Without balance data, nothing is restored and nothing is queued.
        if(_animalData != null) {
            GameObject animalPrefab = GetAnimalFromResources(_animalData.name);
            foreach(var animalState in _groupSaveData.animalStates) {
                AI.SmartAI ai = SmartPool.Instance.Spawn(animalPrefab, animalState.position, animalState.rotation).GetComponent<AI.SmartAI>();
                ai.transform.parent = transform;
                ai.spawnSpot = this;
                ai.LoadedState = animalState;
                if(animalState.state == AI.SmartAI.States.TameIdle || animalState.state == AI.SmartAI.States.TameRun) {
                    PlayerStats.instance.SetTamingBeast(ai);
                    ai.IsTaming = true;
                }

                ai.SetActiveCollar(false);
                Ai.Add(ai);
            }
            // Queues only the missing members, for example a flock of 5 with 3 restored queues 2,
            // using the saved time left.
            UpdateDelayRespawn(groupMaxMembers - Ai.Count, _groupSaveData.SpawnTime);
        }
    }
    /// <summary>
    /// The first wait uses the timer argument and each later wait uses _spawnTime. It exits early
    /// when the nest disappears, leaving SpawnCount as it is so that SetActiveNest(true) can
    /// restart the queue.
    /// </summary>
    public IEnumerator DelayRespawn(float timer) {
        _currentSpawnTimer = timer;
        while(SpawnCount > 0) {
            while(_currentSpawnTimer > 0){
                if(Nest == null) {
                    _delayRespawn = null;
                    yield break;
                }
                _currentSpawnTimer -= Time.deltaTime;
                yield return null;
            }
            SpawnAi(CreepToSpawn, 1, 0.5f);
            SpawnCount--;
            _currentSpawnTimer = _spawnTime;
        }
        _delayRespawn = null;
    }
    /// <summary>
    /// Counts of zero or less are ignored. If the coroutine is already running, only the count
    /// grows and the timer argument is ignored.
    /// </summary>
    public void UpdateDelayRespawn(int addAnimalCount, float timer) {
        if(addAnimalCount <= 0) {
            return;
        }
        SpawnCount += addAnimalCount;
        if(_delayRespawn == null) {
            _delayRespawn = DelayRespawn(timer);
            StartCoroutine(_delayRespawn);
        }
    }
    /// <summary>
    /// Weighted random choice. It adds up all spawn chances, draws a value in [0, sum] and walks
    /// the running total. With chances 1 and 3 the sum is 4, and a draw of 2.5 passes 1 and then
    /// stops at 4, choosing the second animal. A draw equal to the sum matches nothing and falls
    /// back to the first animal without changing groupMaxMembers. The animal list must not be
    /// empty.
    /// </summary>
    GameObject GetActiveCreep() {
        float sum = GetSpawnChanceWeight();
        float rand = UnityEngine.Random.Range(0f, sum);
        float accum = 0;
        List<AnimalData_DB> animals = BalanceManager.GetAllAnimals();
        string animalName = animals[0].name;
        foreach(var item in animals) {
            accum += item.spawnChance;
            if(rand < accum) {
                animalName = item.name;
                groupMaxMembers = item.flockCount;
                ResetNest();
                break;
            }
        }
        return GetAnimalFromResources(animalName);
    }
    float GetSpawnChanceWeight() {
        float sum = 0;
        foreach(var item in BalanceManager.GetAllAnimals()) {
            sum += item.spawnChance;
        }
        return sum;
    }
    #region nest-stuffs

    /// <summary>
    /// Restores the nest to full health from the balance data, so Init must have run first.
    /// </summary>
    public void ResetNest() {
        if(Nest == null) {
            return;
        }
        int healthValue = _animalData.health;
        NestItemSource.Health.MaxValue = healthValue * NEST_HEALTH_MULTIPLIER;
        NestItemSource.Health.CurrentValue = healthValue * NEST_HEALTH_MULTIPLIER;
    }

    /// <summary>
    /// True resets nest health and restarts a pending queue with a full interval; false clears the
    /// cached nest reference.
    /// </summary>
    public void SetActiveNest(bool state) {
        if(state) {
            ResetNest();
            if(Nest && SpawnCount > 0 && _delayRespawn == null) {
                _delayRespawn = DelayRespawn(_spawnTime);
                StartCoroutine(_delayRespawn);
            }
        } else {
            Nest = null;
        }
    }
    [ContextMenu("SetSpawnSpotInstID")]
    public void SetSpawnSpotInstID() {
        SpawnSpotInstID = gameObject.GetInstanceID();
    }
    #endregion

    GameObject GetAnimalFromResources(string name) {
        // Returns null when no GameObject exists at that Resources path.
        return Resources.Load("NewAnimals/" + name) as GameObject;
    }
}
/// <summary>
/// Snapshot of one animal as stored in the group's save XML.
/// </summary>
public class AnimalState {
    public Vector3 position;
    public Quaternion rotation;
    public float currentHealth;
    public float maxHealth;
    public AI.SmartAI.States state;
    public float tamingValue;

    public float TamingBarMax;
    public float TamingDamage;
    public float Scale {
        get;
        set;
    }
}
/// <summary>
/// SpawnTime holds the countdown time left at save, not the configured interval.
/// </summary>
public class SmartAIGroupSaveData {
    public int animalID;
    public List<AnimalState> animalStates;
    public int groupSize;

    public float SpawnTime;
}
