/*
 * Makes a world object a damageable resource whose stats come from BalanceManager, looked up by
 * the object's name. Start calls UpdateValues, which derives that name, loads stats or saved
 * health through SetValues and primes the drop core. GetDamage adjusts incoming damage, lowers
 * Health, reports it to LocationManager_v2 and grants a drop each time accumulated damage passes
 * DropPeriod for player-side attackers. It then runs AddEfector: rocks sink as health drops, and
 * dead trees drop their top or a falling copy. At zero health, Destroy either deactivates the
 * object for respawn or removes it and records the removal.
 */
using AI;
using RootMotion;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SmartLocalization;
using GALMEZA.Reusable;

public class EnvironmentItemSource : EnvironmentObject
{
    /// <summary>
    /// Scale the fallen top's capsule cast: the cast starts a quarter of the way up, and its radius
    /// is 3.5 times the collider's.
    /// </summary>
    private const float TREE_TOP_HEIGHT_CORRECTOR = 0.25f;
    private const float TREE_TOP_RADIUS_CORRECTOR = 3.5f;
    /// <summary>
    /// Respawn delays passed to LocationManager_v2, chosen in GetRespawnTime.
    /// </summary>
    private const float RESPAWN_TIME = 3600;
    private const float RESPAWN_ROCK_TIME = 7200;
    private const float RESPAWN_BUSH_TIME = 1800;
    /// <summary>
    /// Accumulated damage that earns one drop.
    /// </summary>
    public int DropPeriod = 20;
    public int DropsPerObj = 5;
    public int SourceId;
    public string SourceName;
    /// <summary>
    /// Key passed to every LocationManager_v2 call here; set by UpdateID.
    /// </summary>
    public int UniqueId;

    [SerializeField]
    private GameItems.DB_Core _core;
    /// <summary>
    /// Saved health that, when set before UpdateValues, replaces the balance HP once and is then
    /// cleared.
    /// </summary>
    private RangedFloatValue _loadedHealth = null;

    /// <summary>
    /// Damage counted toward the next drop; the remainder carries over after each drop.
    /// </summary>
    public float SummaryDMG = 0;
    private MeshChange meshChangeScript = null;

    private Rigidbody _rb;
    private CapsuleCollider _capsuleCollider;

    /// <summary>
    /// Vector3.zero marks a rock's resting position as not yet captured.
    /// </summary>
    private Vector3 _startPosition = Vector3.zero;
    private float _highDelta;
    /// <summary>
    /// Greatest depth a rock sinks at zero health.
    /// </summary>
    private float _maxHigh = 0.5f;

    /// <summary>
    /// Used by the implicit conversion from BalanceManager.Resource; it sets the same fields as
    /// SetValues and also the damage type.
    /// </summary>
    public EnvironmentItemSource(int SourceId, string SourceName, 
                                 int HP, int DropPeriod, int DropsPerObj, 
                                 GameItems.DamageType objectType, float DamageReduce)

    {
        this.SourceId = SourceId;
        this.SourceName = SourceName;
        this.Health.SetValues(0, HP, HP);
        this.DropPeriod = DropPeriod;
        this.DropsPerObj = DropsPerObj;
        this.objectType  = objectType;
        this.DamageReduce.CurrentValue = DamageReduce;
    }

    public EnvironmentItemSource()
    {
        this.SourceId = 0;
        this.SourceName = string.Empty;
        this.Health.SetValues(0f, 0f, 0f);
        this.DropPeriod = 0;
        this.DropsPerObj = 0;
        this.DamageReduce.CurrentValue = 0;       
    }

    public RangedFloatValue LoadedHealth
    {
        get
        {
            return _loadedHealth;
        }

        set
        {
            _loadedHealth = value;
        }
    }

    /// <summary>
    /// Besides copying stats, an object that cannot be hit and is not deactivated gets its drop
    /// core initialized at once; the other overloads end with the same rule.
    /// </summary>
    private void SetValues(int SourceId, string SourceName, 
                                 int HP, int DropPeriod, int DropsPerObj, 
                                 float DamageReduce)

    {
        this.SourceId = SourceId;
        this.SourceName = SourceName;
        this.Health.SetValues(0, HP, HP);
        this.DropPeriod = DropPeriod;
        this.DropsPerObj = DropsPerObj;
        this.DamageReduce.CurrentValue = DamageReduce;

        if (!IsHitable && !CheckInDeactivated())
            core.Init(true);

    }

    private void SetValues(BalanceManager.Resource source)
    {
        // A null resource, as when no balance entry matches the name, leaves the current values
        // untouched.
        if (source == null) return;

        SourceId = source.Id;
        SourceName = source.Name;
        // Saved health takes precedence over balance HP, so a damaged object keeps its state after
        // loading.
        if (LoadedHealth == null)
        {
            Health.SetValues(0, source.HP, source.HP);
        }
        else
        {
            Health = LoadedHealth;
        }
        DropPeriod = source.DropPeriod;
        DropsPerObj = source.DropsPerObj;
        // Parses the resource's type text into a DamageType.
        objectType = GALMEZA.Patterns.Base.StringToEnum<GameItems.DamageType>(source.Type);
        DamageReduce.CurrentValue = source.DamageReduce;

        if (!IsHitable && !CheckInDeactivated())
            core.Init(true);
    }

    private void SetValues(EnvironmentItemSource source)
    {
        if (source == null) return;
        SourceId = source.SourceId;
        SourceName = source.SourceName;
        // Takes the other source's maximum health but starts full, discarding its current damage.
        Health.SetValues(0, source.Health.MaxValue, source.Health.MaxValue);
        DropPeriod = source.DropPeriod;
        DropsPerObj = source.DropsPerObj;
        this.objectType = source.objectType;
        DamageReduce = source.DamageReduce;

        if (!IsHitable && !CheckInDeactivated())
            core.Init(true);
    }

    /// <summary>
    /// Full damage when the hit type matches this object's type, otherwise integer half: 7 becomes
    /// 3.
    /// </summary>
    public int ReduceDamage(int damage, GameItems.DamageType damageType)
    {
        if (damageType == objectType)
            return damage;

        return damage / 2;
    }

    /// <summary>
    /// Reapplies the rock or tree effect for the current health and destroys the object once it is
    /// depleted; a maximum health of 0 never leads to destruction by health.
    /// </summary>
    public void ApplyEffector()
    {
        if (!AddEfector()) return;
        if (Health.MaxValue != 0 && Health.CurrentValue <= 0)
            Destroy();
    }

    /// <summary>
    /// Trace with DropPeriod 20 and a matching type: a hit of 15 leaves SummaryDMG at 15 and gives
    /// no drop; a second hit of 15 makes 30, grants one drop and leaves 10. At most one drop is
    /// granted per hit.
    /// </summary>
    public override void GetDamage(float damage, GameItems.DamageType damageType = GameItems.DamageType.Null, Transform sender = null, Vector3 hitPoint = new Vector3(), Collider hitCollider = null)
    {

        if (!IsHitable) return;

        // The float is truncated to int before the type adjustment, so 9.8 becomes 9.
        damage = ReduceDamage((int)damage, damageType);

        SummaryDMG += damage;

        // The drop counter above takes damage before the base class's GetReducedDamage; only the
        // health loss uses the further reduction.
        damage = GetReducedDamage(damage);

        Health.CurrentValue -= damage;

        // Only partly damaged objects whose type is outside ExceptionTypes are reported, keyed by
        // UniqueId.
        if (!LocationManager_v2.instance.ExceptionTypes.Contains(objectType) && Health.CurrentValue < Health.MaxValue)
            LocationManager_v2.instance.UpdateItem(UniqueId, Health);

        if (SummaryDMG >= DropPeriod)
        {
            if (sender)
            {
                var senderActor = sender.GetComponent<SmartAI>();
                // Drops go only to the player or to an AI whose leader is tagged Player; other
                // attackers still use up SummaryDMG.
                if (sender.gameObject.CompareTag("Player")|| (senderActor && senderActor.leader.gameObject.CompareTag("Player")))
                {
                    // Initialized here only when no core is cached yet, passing whether the
                    // maximum health is 0.
                    if (_core == null)
                        core.Init(Health.MaxValue == 0);

                    core.GetDrop(hitPoint, GameItems.ItemSource.Null);
                }
            }

            SummaryDMG -= DropPeriod;
        }

        // False means a dead tree was already handled by AddEfector, so the destroy check and mesh
        // update are skipped.
        if (!AddEfector()) return;

        if (Health.MaxValue != 0 && Health.CurrentValue <= 0)
            Destroy();

        // Looked up on every hit and given the health percentage so the mesh reflects damage.
        meshChangeScript = this.gameObject.GetComponent<MeshChange>();

        if (meshChangeScript)
            meshChangeScript.UpdateMesh(this.Health.Percents);

    }

    /// <summary>
    /// Fires the base destroy event once when the object is hittable and dead; the Animal type
    /// fires it five times.
    /// </summary>
    public void GetExp(bool ishitable)
    {
        if (!ishitable) return;
        if (Health.CurrentValue > 0) return;
        Debug.Log((Health.CurrentValue > 0) + " GetEXP " + ishitable);
        if(objectType == GameItems.DamageType.Animal)
            for (int i = 0; i < 4; i++)
                if (destroy != null)
                    destroy();
        if (destroy != null)
            destroy();
    }

   

    /// <summary>
    /// Gets or adds a Rigidbody on first use and caches it.
    /// </summary>
    Rigidbody rb
    {
        get
        {
            if (_rb == null)
            {
                _rb = gameObject.GetComponent<Rigidbody>() ?? gameObject.AddComponent<Rigidbody>();
            }

            return _rb;
        }
    }

    /// <summary>
    /// Searches this object and its children, and adds a collider to this object only when none
    /// exists.
    /// </summary>
    CapsuleCollider capsuleCollider
    {
        get
        {
            if (_capsuleCollider != null) return _capsuleCollider;
            _capsuleCollider = GetComponentInChildren<CapsuleCollider>();

            if (_capsuleCollider != null) return _capsuleCollider;
            _capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
            return _capsuleCollider;
        }

        set { _capsuleCollider = value; }
    }


    /// <summary>
    /// Turns the object into a dynamic body with mass 20 under gravity. Each frame it then tests a
    /// 3-unit sphere one collider height up along the object's up axis; once any Terrain-tagged
    /// collider is inside, the object returns to SmartPool. The falling tree copy uses this, so it
    /// despawns when its upper end reaches the ground.
    /// </summary>
    IEnumerator CheckCollision()
    {
        rb.useGravity = true;
        rb.isKinematic = false;
        rb.angularDrag = 8f;
        rb.mass = 20f;
        while (true)
        {
            if (Physics.OverlapSphere(transform.position + transform.up * capsuleCollider.height, 3.0f).Any(c => c.CompareTag("Terrain")))
            {
                SmartPool.Instance.Despawn(gameObject);
                yield break;
            }
            yield return null;
        }
    }


    /// <summary>
    /// Draws the top test sphere only after the collider has been cached, with a radius of a third
    /// of the height rather than the 3 units the test uses.
    /// </summary>
    private void OnDrawGizmos()
    {

        if (_capsuleCollider)
            Gizmos.DrawWireSphere(transform.position + transform.up * capsuleCollider.height, capsuleCollider.height / 3f);

    }

    /// <summary>
    /// Returns false only when a dead tree was handed off; every other case returns true.
    /// </summary>
    private bool AddEfector()
    {
        switch (objectType)
        {
          
            case GameItems.DamageType.Rock:
                if (_startPosition == Vector3.zero)
                    _startPosition = this.transform.position;

                // The offset is _maxHigh minus _maxHigh times Health.Percents; for Percents 0.4
                // that is 0.5 − 0.2 = 0.3 units below the start.
                _highDelta = _maxHigh * this.Health.Percents;
                this.transform.position = _startPosition - this.transform.up * (_maxHigh - _highDelta);
                break;

            case GameItems.DamageType.Tree:
                if (Health.Percents <= 0)
                {
                    // With ReCombine, the top falls as a separate object and the trunk stays;
                    // without it, a copy of the matching TreeManager prefab, tilted 5° about x,
                    // falls and this object is destroyed.
                    var reCombine = this.gameObject.GetComponent<ReCombine>();
                    if (reCombine != null)
                    {
                        StartCoroutine(CheckCollisionForTreeTop(reCombine));
                    }
                    else
                    {

                        // Matches the TreeManager prefab whose name equals this object's name
                        // exactly.
                        var treeCopy = SmartPool.Instance.Spawn(TreeManager.Instance.trees.FirstOrDefault(tree => tree.name == this.gameObject.name),
                                                                           this.transform.position, this.transform.rotation * Quaternion.Euler(5f, 0, 0));

                        if (treeCopy != null)
                        {
                            var newSource = treeCopy.GetComponent<EnvironmentItemSource>();
                            // Zero health marks the copy as already felled.
                            newSource.Health.CurrentValue = 0;
                            newSource.StartCoroutine(newSource.CheckCollision());
                        }

                        Destroy();
                    }
                    return false;
                }
                break;

            default:
                break;
        }


        return true;
    }

    /// <summary>
    /// Rebuilds the tree's top, clones it, hides the original for respawn and lets the clone fall.
    /// Each frame it casts a capsule along the clone's height with zero distance and destroys the
    /// clone once it touches a Terrain-tagged collider.
    /// </summary>
    IEnumerator CheckCollisionForTreeTop(ReCombine reCombine)
    {
        reCombine.ReCombineTops();

        var treeTopGO = reCombine.treeTopGO;


        var topCopy = (GameObject)Instantiate(treeTopGO, treeTopGO.transform.position, treeTopGO.transform.rotation);

        var topCopyMeshes = topCopy.GetComponentsInChildren<MeshRenderer>();
        var topOriginalMeshes = treeTopGO.GetComponentsInChildren<MeshRenderer>();

        // Copies baked lightmap data so the clone renders like the original; the two renderer
        // lists are paired by index.
        for (int i = 0; i < topCopyMeshes.Length; i++)
        {
            topCopyMeshes[i].lightmapIndex = topOriginalMeshes[i].lightmapIndex;
            topCopyMeshes[i].lightmapScaleOffset = topOriginalMeshes[i].lightmapScaleOffset;
        }

        var treeTopCapColl = topCopy.GetComponentInChildren<CapsuleCollider>();

        // The original top is deactivated with the default respawn delay.
        DeactivateItem(treeTopGO, RESPAWN_TIME);

        topCopy.GetComponent<Rigidbody>().isKinematic = false;
        
        while (true)
        {
            // Height vector along the top's up axis, scaled by this tree's y scale; the capsule
            // runs from 25% of it to its full length.
            var treeTopHeight = treeTopCapColl.transform.up.normalized *
                                treeTopCapColl.height *
                                gameObject.transform.localScale.y;

            var hits = Physics.CapsuleCastAll(topCopy.transform.position + treeTopHeight * TREE_TOP_HEIGHT_CORRECTOR,
                                              topCopy.transform.position + treeTopHeight,
                                              treeTopCapColl.radius * TREE_TOP_RADIUS_CORRECTOR,
                                              Vector3.down, 0);

            if (hits.Any(hit => hit.collider.CompareTag("Terrain")))
            {
                Destroy(topCopy);
                break;
            }

            yield return null;
        }
    }


 

    /// <summary>
    /// Types listed in DeactTypes are hidden for respawn instead of destroyed. For other types, any
    /// workbench is unregistered from CraftManager, the base cleanup runs, the removal is recorded
    /// with its respawn delay, and the GameObject is destroyed.
    /// </summary>
    public override bool Destroy()
    {
        if (LocationManager_v2.instance.DeactTypes.Contains(objectType))
            return DeactivateItem(transform.gameObject, GetRespawnTime());

        var wb = transform.GetComponent<GameWorkbench>();
        if(wb != null ) GameItems.CraftManager.instance.RemoveWorkBench(wb.WbStates);
        base.Destroy();
        DestroyedToLocationManager();
        Destroy(gameObject);

        return true;
    }
    public void DestroyedToLocationManager()
    {
        // Records UniqueId, the name with brackets removed, the transform, the respawn delay and
        // the type.
        LocationManager_v2.instance.AddDestroyed(
                  this.UniqueId,
                  GALMEZA.Utils.RemoveBracketsInText(gameObject.name),
                  this.transform,
                  GetRespawnTime(),
                  objectType
                  );
    }

    private float GetRespawnTime()
    {
        // Rock uses RESPAWN_ROCK_TIME, the Null type uses RESPAWN_BUSH_TIME, and every other type
        // uses RESPAWN_TIME.
        return (objectType == GameItems.DamageType.Rock) ? RESPAWN_ROCK_TIME : ((objectType == GameItems.DamageType.Null) ? RESPAWN_BUSH_TIME : RESPAWN_TIME);
    }

    bool CheckInDeactivated()
    {
        // False when no LocationManager_v2 instance exists.
        return (LocationManager_v2.instance != null && LocationManager_v2.instance.CheckDeactivated(UniqueId));
    }

    public bool DeactivateItem(GameObject element, float respTime = RESPAWN_TIME)
    {
        // A null element falls back to FindDeactivateItem; if that is also null, nothing is
        // recorded and false is returned.
        if (!(element = element ?? FindDeactivateItem()))
            return false;
        LocationManager_v2.instance.AddDeactivated(UniqueId, element.transform,respTime);
        // Tells a parent SmartAIGroup that its nest is inactive; has no effect for other types.
        UpdateNest(false);
        element.SetActive(false);
        return true;
    }


    /// <summary>
    /// Trees hide only their top, rocks and nests hide themselves, and other types return null.
    /// </summary>
    public GameObject FindDeactivateItem()
    {
        switch (objectType)
        {
            case GameItems.DamageType.Tree:
                return FindTreeTop();
            case GameItems.DamageType.Rock:
                return transform.gameObject;
            case GameItems.DamageType.Nest:
                return transform.gameObject;
            default:
                return null;
        }
    }

    public GameObject FindTreeTop()
    {
        var mc = gameObject.GetComponent<ReCombine>();
        return mc == null ? null : mc.treeTopGO;
    }
   
    /// <summary>
    /// Gets or adds a DB_Core on first use and fills its items from the balance drop files for
    /// SourceName when an entry exists.
    /// </summary>
    public GameItems.DB_Core core
    {
        get
        {
            if (_core != null)
                return _core;

            _core = GetComponent<GameItems.DB_Core>()??gameObject.AddComponent<GameItems.DB_Core>();
            if (BalanceManager.GetItemRes(SourceName) != null)
                _core.items = BalanceManager.Drops.getItems(BalanceManager.GetItemRes(SourceName).files.ToArray());
            return _core;
        }
    }


    /// <summary>
    /// Animals skip this; other types load balance values and immediately remove a CapsuleCollider
    /// from this object.
    /// </summary>
    public virtual void Start()
    {
        if(this.objectType != GameItems.DamageType.Animal)
        {
            UpdateValues();

            var col = GetComponent<CapsuleCollider>();
            if (col)
            {
                DestroyImmediate(col);
            }
        }
    }


    [ContextMenu("Init")]
    public void UpdateValues()
    {
        // Split with an empty separator array splits on whitespace, so "Oak 2 (1)" becomes "Oak";
        // the next split cuts at '(', so "Oak(1)" also becomes "Oak".
        var s = gameObject.name.Split(new char[0])[0];

        s = s.Split(new char[1] { '('})[0];
        SourceName = s;

        SetValues(BalanceManager.GetItemRes(SourceName));       

        // Objects listed as deactivated start with zero health.
        if (CheckInDeactivated())
            Health.CurrentValue = 0;

        if (!IsHitable && !CheckInDeactivated())
            core.Init(true);

        // A nest without saved health resets the nest of its parent group.
        if (objectType == GameItems.DamageType.Nest && LoadedHealth == null)
        {
            var sai = transform.parent.GetComponent<SmartAIGroup>();
            sai.ResetNest();
        }
        
        // Cleared so that saved health applies only once.
        LoadedHealth = null;
        meshChangeScript = this.gameObject.GetComponent<MeshChange>();

        if (meshChangeScript)
            meshChangeScript.UpdateMesh(this.Health.Percents);
    }

    [ContextMenu("UpdateID")]
    public void UpdateID()
    {
        string id, guid, uniqueStr;

        // Joins type number and instance ID as digits; a too-long or negative string fails
        // TryParse and falls back to the joined string's hash.
        id = ((int)this.objectType).ToString();
        // Type 2 with instance ID 14562 gives "214562", which parses.
        guid = this.transform.GetInstanceID().ToString();
        uniqueStr = id + guid;
        if (!int.TryParse(uniqueStr, out this.UniqueId))
            this.UniqueId = uniqueStr.GetHashCode();
    }

    public void UpdateNest(bool state)
    {
        if(objectType == GameItems.DamageType.Nest)
        {
            // Only nests act; the parent SmartAIGroup, if present, is told the nest's state.
            var group = transform.parent.GetComponent<SmartAIGroup>();       
            if (group)
                group.SetActiveNest(state);
        }
    }


    /// <summary>
    /// Lets a BalanceManager.Resource be assigned where an EnvironmentItemSource is expected,
    /// building a new one through the full constructor.
    /// </summary>
    public static implicit operator EnvironmentItemSource(BalanceManager.Resource res)
    {
        return new EnvironmentItemSource(res.Id,res.Name,res.HP,res.DropPeriod,res.DropsPerObj, GALMEZA.Patterns.Base.StringToEnum<GameItems.DamageType>(res.Type), res.DamageReduce);
    }
}
