/*
 * Drives one creature's behaviour as a state machine, and handles how it grows, is tamed, fights
 * and is saved. Start applies the balance data and builds the machine, Update runs it, and
 * coroutines handle timed work: the enemy scan, growth, taming decay and the wind-down to death.
 * Damage feeds a short-lived list of attackers that the enemy scan merges with the creatures and
 * players it finds nearby, then picks the closest hitable target. Creatures in a group defer to
 * their leader, while a tamed creature takes the player as its leader. Taming moves the creature
 * out of its group.
 */
using UnityEngine;
using System.Collections;
using GALMEZA;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using static GALMEZA.Patterns.Base;
using Random = UnityEngine.Random;

namespace AI
{
    /// <summary>
    /// SmartAI Class for creeps.
    /// </summary>
    public class SmartAI : EnvironmentItemSource
    {
        #region Constants

        /// <summary>
        /// Seconds between growth ticks; also used with the animal's lifeTime to work out the
        /// growth per tick and the health cap.
        /// </summary>
        public const float GROWTH_TIME_INTERVAL = 30f;

        /// <summary>
        /// Seconds between decreases of the taming bar while taming is in progress.
        /// </summary>
        public const float TAMING_BAR_REDUCE_TIME_INTERVAL = 30f;

        /// <summary>
        /// Share of the accumulated TamingDamage taken off the taming bar on each decrease, not a
        /// share of the bar itself.
        /// </summary>
        public const float TAMING_BAR_REDUCE_PERCENT = 0.05f;

        /// <summary>
        /// Share of the scaled capsule height used as the length of the forward body-collision ray.
        /// </summary>
        private const float RAYCAST_RANGE_FACTOR = 0.75f;

        private const string PLAYER_TAG = "Player";

        /// <summary>
        /// Save key under which a tamed creature's state is written and read.
        /// </summary>
        public static string SMART_AI_KEY = "SMART_AI";

        #endregion Constants

        #region Public variables start

        public FiniteStateMachine<SmartAI, States> FSM;

        [SerializeField]
        private Transform _dinoCollar;

        private ColorChange _collarColor;
        private AnimalState _loadedState = null;
        private NavMeshAgent _navAgent;
        private SphereCollider _reactionSphere;
        private float _reactionDistance;
        private Animator anim;
        private Transform _selfTransform;
        private AudioSource _audioSource;
        private Collider _rigidCollider;
        private CapsuleCollider _CapsuleCollider;
        private PositionCorrection _posCorrector;

        public SmartAIGroup spawnSpot;
        [System.NonSerialized]
        public List<EnvironmentObject> enemies = new List<EnvironmentObject>();
        /// <summary>
        /// Reusable holder for the raw overlap results that EnemyesClearing filters into enemies.
        /// </summary>
        private Collider[] enemiesDirty;
        public int damageScores;
        [SerializeField]
        private EnvironmentObject _targetObject;
        public float PatrolDistance = 20f;
        [SerializeField]
        private AnimationClip[] attackAnimations;
        [SerializeField]
        private AudioClip[] attackSounds;
        /// <summary>
        /// Attackers remembered from recent damage; each FindEnemyes pass copies them into enemies,
        /// and ClearAttaingEnemies empties them 15 seconds after the most recent hit.
        /// </summary>
        private List<EnvironmentObject> damageEnemies = new List<EnvironmentObject>();
        public bool isCanAttack;
        public bool isDie;
        public float walkSpeed;
        public float speedChangeFactor;
        public float runSpeed;
        public float AttackDistance;
        /// <summary>
        /// Base reach that RecalculateAttackDistance scales by the creature's size.
        /// </summary>
        private float _attackDistanceDefault;
        /// <summary>
        /// Scale added on each growth tick so that growth spreads from MIN_SCALE to MAX_SCALE over
        /// the animal's lifeTime.
        /// </summary>
        private float _scaleGrowthPerInterval;
        /// <summary>
        /// Sum of all love given during taming; it sets how fast the bar decays, so the more
        /// feeding, the faster the decay in absolute terms.
        /// </summary>
        private float _tamingDamage;
        public string state;
        /// <summary>
        /// Point, where AI going
        /// </summary>
        public Vector3 destPoint;
        private Vector3 oldPos;
        private IEnumerator checkTargetDestinationBug;

        /// <summary>
        /// Transform this creature follows; it can be another creature in the group, the player or
        /// the creature itself.
        /// </summary>
        private Transform _leader;
        private SmartAI _leaderAI;
        public float attackRate = 1f;
        private IEnumerator clearAttaingEnemies;
        public bool IsTaming = false;
        private IEnumerator tamingBarReduction;
        private bool _inLove;
        public Vector3 randomPoint;
        /// <summary>
        /// Multiplier applied once to PatrolDistance when the creature is tamed, keeping a pet
        /// close to the player.
        /// </summary>
        private float tamePatrolDistanceFactor = 0.2f;
        private float rotSpeed = 10f;
        [SerializeField]
        private string randomAttackName = "attack";

        public readonly float MINIMAL_SPEED = 0.1f;

        /// <summary>
        /// Look for enemies
        /// </summary>
        private IEnumerator findEnemyes;
        [HideInInspector]
        public float ternSpeed;
        [HideInInspector]
        public AnimalData_DB animal;

        private List<AnimalDrops> animalDrops;
        private List<Drops> drops;
        /// <summary>
        /// Health added to the maximum and current health on each growth tick.
        /// </summary>
        private int growHpPerSec;

        private IEnumerator _growChange;
        private IEnumerator _growDeath;

        public readonly float MIN_SCALE = 0.2f;
        public readonly float MAX_SCALE = 0.4f;

        /// <summary>
        /// Ground hit reused by SyncRotation so that no new struct is needed each frame.
        /// </summary>
        private RaycastHit hit;
        private IEnumerator _changeAnimationState;

        [HideInInspector]
        public bool updateSources = true;
        /// <summary>
        /// Fixed buffer for the non-allocating forward raycast; hits beyond ten are dropped.
        /// </summary>
        private RaycastHit[] _hits = new RaycastHit[10];

        #endregion Public variables end

        #region Serialized States

        [SerializeField]
        private IdleBehaviourState _idleState = new IdleBehaviourState();
        [SerializeField]
        private PatrolBehaviourState _patrolState = new PatrolBehaviourState();
        [SerializeField]
        private RunBehaviourState _runState = new RunBehaviourState();
        [SerializeField]
        private AttackBehaviourState _attackState = new AttackBehaviourState();
        [SerializeField]
        private DieBehaviourState _dieState = new DieBehaviourState();
        [SerializeField]
        private TameRunBehaviourState _tameRunState = new TameRunBehaviourState();
        [SerializeField]
        private TameIdleBehaviourState _tameIdleState = new TameIdleBehaviourState();
        [SerializeField]
        private RotationBehaviourState _rotationState = new RotationBehaviourState();
        [SerializeField]
        private FindPointBehaviourState _findPointState = new FindPointBehaviourState();
        [SerializeField]
        private EvadeBehaviourState _evadeState = new EvadeBehaviourState();

        #endregion Serialized States

        /// <summary>
        /// Angle value exposed for the rotation behaviour state.
        /// </summary>
        public float rotationNeededAngle = 45f;

        /// <summary>
        /// Damping time passed to Animator.SetFloat when blending animation parameters.
        /// </summary>
        [SerializeField]
        private float _animationChangeSpeed = 0.2f;

        #region Custom static events

        public static event Action<SmartAI, bool> OnChangeTamedAnimal;

        event Action<Transform> _tameBeast;

        #endregion

        #region Public fields

        public Transform DinoCollar
        {
            get
            {
                return _dinoCollar;
            }
            set
            {
                _dinoCollar = value;
            }
        }

        /// <summary>
        /// Fetches the collar's ColorChange once and adds one when the collar has none, so
        /// SetCollarColor always has a target.
        /// </summary>
        public ColorChange CollarColor
        {
            get
            {
                if (_collarColor == null)
                {
                    _collarColor = DinoCollar.GetComponent<ColorChange>() ?? DinoCollar.gameObject.AddComponent<ColorChange>();
                }
                return _collarColor;
            }
            private set
            {
                _collarColor = value;
            }
        }

        public AnimalState LoadedState
        {
            get
            {
                return _loadedState;
            }
            set
            {
                _loadedState = value;
            }
        }

        /// <summary>
        /// Lazily caches the NavMeshAgent; Update reads the backing field directly, so the agent
        /// must have been fetched through this property before the first frame.
        /// </summary>
        public NavMeshAgent navAgent
        {
            get
            {
                return _navAgent ?? (_navAgent = gameObject.GetComponent<NavMeshAgent>());
            }
            set
            {
                _navAgent = value;
            }
        }

        public SphereCollider reactionSphere
        {
            get
            {
                return _reactionSphere ?? (_reactionSphere = GetComponent<SphereCollider>());
            }
        }

        /// <summary>
        /// The setter also resizes the reaction trigger sphere, so the trigger and the scan radius
        /// stay equal.
        /// </summary>
        public float reactionDistance
        {
            get
            {
                return _reactionDistance;
            }
            set
            {
                _reactionDistance = value;
                reactionSphere.radius = _reactionDistance;
            }
        }

        public Animator Animator
        {
            get
            {
                return anim ?? (anim = gameObject.GetComponentInChildren<Animator>());
            }
            set
            {
                anim = value;
            }
        }

        public Transform selfTransform
        {
            get
            {
                return _selfTransform ?? (_selfTransform = transform);
            }
            set
            {
                _selfTransform = value;
            }
        }

        public AudioSource audioSource
        {
            get
            {
                return _audioSource ?? (_audioSource = gameObject.GetComponent<AudioSource>());
            }
            set
            {
                _audioSource = value;
            }
        }

        /// <summary>
        /// First non-trigger collider among the children, inactive ones included, cached after the
        /// first lookup.
        /// </summary>
        public Collider rigidCollider
        {
            get
            {
                if (!_rigidCollider)
                {
                    _rigidCollider = GetComponentsInChildren<Collider>(true).FirstOrDefault(x => !x.isTrigger);
                }
                return _rigidCollider;
            }
        }

        /// <summary>
        /// First non-trigger capsule among the children; used for the attack reach and the
        /// body-collision ray length.
        /// </summary>
        public CapsuleCollider CapsuleCollider
        {
            get
            {
                if (!_CapsuleCollider)
                {
                    _CapsuleCollider = GetComponentsInChildren<CapsuleCollider>(true).FirstOrDefault(x => !x.isTrigger);
                }
                return _CapsuleCollider;
            }
        }

        public PositionCorrection PosCorrector
        {
            get
            {
                if (_posCorrector == null)
                {
                    _posCorrector = transform.GetComponent<PositionCorrection>();
                }
                return _posCorrector;
            }
        }

        public EnvironmentObject TargetObject
        {
            get
            {
                return _targetObject;
            }
        }

        public AnimationClip[] AttackAnimations
        {
            get
            {
                return attackAnimations;
            }
        }

        public AudioClip[] AttackSounds
        {
            get
            {
                return attackSounds;
            }
        }

        public float TamingDamage
        {
            get
            {
                return _tamingDamage;
            }
            set
            {
                _tamingDamage = value;
            }
        }

        #endregion Public fields end

        #region methods

        #region Unity callbacks

        /// <summary>
        /// Fallback walk speed of a third of the agent speed when none is set; SetAnimalConfig
        /// overwrites it whenever balance data exists.
        /// </summary>
        void Awake()
        {
            if (walkSpeed == 0)
            {
                walkSpeed = navAgent.speed / 3;
            }
        }

        /// <summary>
        /// Assigning the current target again is ignored, so statistics fire only on a real change
        /// and can still read the old target.
        /// </summary>
        public void SetTarget(EnvironmentObject newTarget)
        {
            if (newTarget != null && _targetObject != null && _targetObject.GetInstanceID() == newTarget.GetInstanceID())
            {
                return;
            }
            OnTargetChangedStatistic(newTarget);
            _targetObject = newTarget;

        }

        /// <summary>
        /// Use this for initialization
        /// </summary>
        public override void Start()
        {
            // The base setup can be skipped by clearing updateSources.
            if (updateSources)
            {
                base.Start();
            }
            // Pushes the serialized distance through the setter so the trigger sphere matches it
            // before any scan runs.
            reactionDistance = _reactionDistance;
            // Must come before SetAnimalConfig, which may change state on the machine built here.
            SetActiveCreep(true);
            SetAnimalConfig();
        }

        public void ChangeState(States newState)
        {
            FSM.ChangeState(newState);
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        void Update()
        {
            // No behaviour runs while the agent is off the NavMesh, such as right after spawning
            // or a warp.
            if (!_navAgent.isOnNavMesh)
            {
                return;
            }
            FSM.Update();
        }

        /// <summary>
        /// Eases speed toward the goal each frame; with factor 2 and a frame of 0.02 s, speed moves
        /// 4% of the remaining gap.
        /// </summary>
        public void ChangeNavAgentSpeed(float newSpeed, float factor)
        {
            navAgent.speed = Mathf.Lerp(navAgent.speed, newSpeed, factor * Time.deltaTime);
        }

        public override void OnEnable()
        {

        }

        private void OnDisable()
        {

        }

        #region SaveManagerDedicated

        /// <summary>
        /// Reads the stored XML for the current save slot and returns early when the slot is empty.
        /// </summary>
        public void LoadSmartAI()
        {
            string xml = SaveController.GetKey<string>(SMART_AI_KEY, MySingleton.saveID);
            if (string.IsNullOrEmpty(xml))
            {
                Debug.Log("empty str");
                return;
            }
            States state = XmlSerial.GetObjectFromXML<States>(xml);
        }

        /// <summary>
        /// Writes a save only for a tamed, living creature; the taming bar is stored as zero
        /// because a tamed creature no longer uses it.
        /// </summary>
        void OnSaveSmartAI(int saveID)
        {
            if (InLove && !isDie)
            {
                var loadedState = new TamedAnimalState
                {
                    animalState = new AnimalState()
                    {
                        currentHealth = Health.CurrentValue,
                        maxHealth = Health.MaxValue,
                        position = transform.position,
                        rotation = transform.transform.rotation,
                        state = FSM.GetCurrentState(),
                        tamingValue = 0f,
                        TamingBarMax = TamingBarMax,
                        TamingDamage = TamingDamage,
                        Scale = scale
                    },
                    beastHungerLevel = PlayerStats.instance.BeastHunger.CurrentValue,
                    prefabName = gameObject.name,
                    leaderPosition = leader != null ? leader.transform.position : Vector3.zero,
                    leaderRotation = leader != null ? leader.transform.rotation : Quaternion.identity,
                    leaderScale = leader != null ? leader.transform.localScale : Vector3.zero,
                    inLoveState = InLove
                };

                string data = XmlSerial.GetXML(loadedState);
                SaveController.instance.WriteKey(SMART_AI_KEY, data, saveID);
            }
        }

        /// <summary>
        /// Builds the same tamed-animal record as OnSaveSmartAI but returns the XML instead of
        /// writing it; an empty string means there is nothing to save.
        /// </summary>
        public string GetSmartAISaveData()
        {
            string saveString = string.Empty;
            if (InLove && !isDie)
            {
                var loadedState = new TamedAnimalState
                {
                    animalState = new AnimalState()
                    {
                        currentHealth = Health.CurrentValue,
                        maxHealth = Health.MaxValue,
                        position = transform.position,
                        rotation = transform.transform.rotation,
                        state = FSM.GetCurrentState(),
                        tamingValue = 0f,
                        TamingBarMax = TamingBarMax,
                        TamingDamage = TamingDamage,
                        Scale = scale
                    },
                    beastHungerLevel = PlayerStats.instance.BeastHunger.CurrentValue,
                    prefabName = gameObject.name,
                    leaderPosition = leader != null ? leader.transform.position : Vector3.zero,
                    leaderRotation = leader != null ? leader.transform.rotation : Quaternion.identity,
                    leaderScale = leader != null ? leader.transform.localScale : Vector3.zero,
                    inLoveState = InLove
                };

                saveString = XmlSerial.GetXML(loadedState);
            }

            return saveString;
        }

        #endregion SaveManagerDedicated

        #endregion Unity callbacks

        /// <summary>
        /// Calculate new dest point
        /// </summary>
        /// <param name="distance">Max dest point rad</param>
        public Vector3 NewDestPoint(Vector3 origin, float distance)
        {
            // Going idle here does not stop the search; a point is still chosen below.
            if (origin.y <= waterLevel)
            {
                FSM.ChangeState(_idleState);
            }
            // Random point within a sphere of the given radius; the NavMesh sample then snaps it
            // to the nearest walkable point within twice that radius.
            Vector3 newPos = origin + Random.insideUnitSphere * distance;
            NavMeshHit hit;
            int counter = 0;
            // Retries until the snapped point lies above the water margin; after about a hundred
            // failures it returns origin and leaves destPoint unchanged.
            while (!(NavMesh.SamplePosition(newPos, out hit, distance * 2, NavMesh.AllAreas) && (hit.position.y > waterLevel)))
            {
                if (counter > 100)
                {
                    return origin;
                }
                newPos = origin + Random.insideUnitSphere * distance;
                counter++;
            }
            destPoint = hit.position;
            return hit.position;
        }

        /// <summary>
        /// CheckBug(true) starts a single check only when none is pending; CheckBug(false) stops a
        /// pending one.
        /// </summary>
        public void CheckBug(bool state)
        {
            if (state)
            {
                if (checkTargetDestinationBug == null)
                {
                    checkTargetDestinationBug = CheckTargetDestinationBug();
                    StartCoroutine(checkTargetDestinationBug);
                }
            }
            else
            {
                if (checkTargetDestinationBug != null)
                {
                    StopCoroutine(checkTargetDestinationBug);
                }
            }
        }

        /// <summary>
        /// Goes idle when the creature has moved less than one unit since the previous check;
        /// sqrMagnitude under 1 means a distance under 1.
        /// </summary>
        private IEnumerator CheckTargetDestinationBug()
        {
            if ((selfTransform.position - oldPos).sqrMagnitude < 1)
            {
                ChangeState(_idleState.StateID);
            }
            oldPos = selfTransform.position;
            // Clearing the field lets the next CheckBug(true) schedule another check.
            checkTargetDestinationBug = null;
            yield return null;
        }

        /// <summary>
        /// Set attack animation name
        /// </summary>
        /// <param name="name">Animation name</param>
        public void SetAttackName(string name)
        {
            randomAttackName = name;
        }

        /// <summary>
        /// When no leader is set, the group is asked to choose one, and the creature falls back to
        /// leading itself, so the getter does not return null.
        /// </summary>
        public Transform leader
        {
            get
            {
                if (_leader == null && spawnSpot != null)
                {
                    spawnSpot.NewLeader();
                }
                if (_leader == null)
                {
                    _leader = selfTransform;
                }
                return _leader;
            }
            // Clears the cached leader AI so that leaderAI looks it up again for the new
            // transform.
            set
            {
                _leaderAI = null;
                _leader = value;
            }
        }

        /// <summary>
        /// SmartAI on the leader, fetched once per leader; it is null when the leader is the
        /// player.
        /// </summary>
        private SmartAI leaderAI
        {
            get
            {
                if (_leaderAI == null)
                {
                    _leaderAI = leader.GetComponent<SmartAI>();
                }
                return _leaderAI;
            }
        }

        /// <summary>
        /// Adding enemy Transform for attack
        /// </summary>
        /// <param name="eo">Target transform for attack / run</param>
        private void AddEnemyByDamage(EnvironmentObject eo)
        {
            // Damage a creature does to itself never makes it an enemy.
            if (eo == this)
            {
                return;
            }
            // An inactive leader is replaced before damage is routed to it.
            if (!leader.gameObject.activeInHierarchy)
            {
                spawnSpot.NewLeader();
            }
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Followers pass attackers up to their creature leader so that the whole group shares
            // one list; the player as leader and self-leadership both stop the forwarding.
            if (!leader.gameObject.CompareTag("Player") && leader.gameObject.activeInHierarchy && leader != selfTransform && leaderAI != this && leaderAI)
            {
                leaderAI.AddEnemyByDamage(eo);
                return;
            }
            // Each attacker is added once, and the leader itself is never listed.
            if (eo != null && !damageEnemies.Contains(eo) && eo.transform != leader)
            {
                damageEnemies.Add(eo);
                enemies.Add(eo);
            }
            // Each hit restarts the 15-second memory, so attackers are forgotten only after 15
            // seconds without any hit.
            if (clearAttaingEnemies != null)
            {
                StopCoroutine(clearAttaingEnemies);
            }
            clearAttaingEnemies = ClearAttaingEnemies();
            StartCoroutine(clearAttaingEnemies);
        }

        private IEnumerator ClearAttaingEnemies()
        {
            yield return new WaitForSeconds(15);
            damageEnemies.Clear();
        }

        /// <summary>
        /// Draws the reaction radius in light blue, the attack reach in light red and markers over
        /// the leader in the editor.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.blue + Color.white / 3;
            Gizmos.DrawWireSphere(transform.position, reactionDistance);
            if (isCanAttack)
            {
                Gizmos.color = Color.red + Color.white / 3;
                Gizmos.DrawWireSphere(transform.position, AttackDistance);
            }

            if (leader == null)
            {
                return;
            }
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(leader.position, 1);

            Gizmos.color = Color.yellow - Color.black / 2;
            float r = 0.5f;
            Gizmos.DrawSphere(leader.position + Vector3.up * (navAgent.height + r), r);
        }

        #region Taming

        /// <summary>
        /// Tame this animal
        /// </summary>
        /// <param name="loveCount">Increase tamingBar on this loveCount</param>
        public void GetTame(int loveCount)
        {
            // Ignored while the creature can't be hit or is no longer tameable, for example once
            // taming has finished.
            if (!IsHitable
                || !IsTameAble)
            {
                return;
            }

            // The first love starts a session: idle pose, registration with the player and a goal
            // bar equal to current health, so a wounded creature is quicker to tame.
            if (!IsTaming)
            {
                ChangeState(States.TameIdle);
                PlayerStats.instance.SetTamingBeast(this);
                TamingBarMax = Health.CurrentValue;
                if (tamingBarReduction != null)
                {
                    StopCoroutine(tamingBarReduction);
                }
                tamingBarReduction = TamingBarReduction();
                StartCoroutine(tamingBarReduction);
            }
            IsTaming = true;
            // With 200 health and two gifts of 50, the bar and TamingDamage each reach 100; at 200
            // the creature is tamed.
            tamingBar = tamingBar + loveCount;
            TamingDamage = TamingDamage + loveCount;
            if (tamingBar >= TamingBarMax)
            {
                IsTameAble = false;
                Love();
                if (tamingBarReduction != null)
                {
                    StopCoroutine(tamingBarReduction);
                    tamingBarReduction = null;
                }
            }
        }

        /// <summary>
        /// Every 30 seconds the bar drops by 5% of TamingDamage; with TamingDamage 100 that is 5
        /// per step, so a bar of 100 empties after 20 steps and taming is abandoned.
        /// </summary>
        private IEnumerator TamingBarReduction()
        {
            IsTaming = true;
            while (IsTaming)
            {
                yield return new WaitForSeconds(TAMING_BAR_REDUCE_TIME_INTERVAL);
                tamingBar = tamingBar - TAMING_BAR_REDUCE_PERCENT * TamingDamage;
                if (tamingBar <= 0)
                {
                    UnLove();
                    break;
                }
            }
            tamingBarReduction = null;
        }

        public bool InLove
        {
            get
            {
                return _inLove;
            }
            set
            {
                _inLove = value;
            }
        }

        /// <summary>
        /// Moves the creature out of its group, makes the player its leader, resets health and
        /// taming values, and stops growth and the slow death.
        /// </summary>
        private void Love()
        {
            spawnSpot.Ai.Remove(this);
            selfTransform.SetParent(null);

            // Runs after the removal so that the group picks a leader from the remaining members.
            spawnSpot.NewLeader();

            SetLeader(PlayerStats.instance.transform);

            // Raised only when someone listens; nothing in the game subscribes to it.
            OnChangeTamedAnimal?.Invoke(this, true);

            PlayerStats.instance.ChooseTamedBeast(this);

            Health.CurrentValue = Health.MaxValue;

            IsTaming = false;

            tamingBar = 0;

            TamingDamage = 0;

            // From now on a null spawnSpot marks the creature as a pet, and FindEnemyes and
            // CheckEvadeState branch on that.
            spawnSpot = null;

            InLove = true;
            PatrolDistance = PatrolDistance * tamePatrolDistanceFactor;
            ChangeState(States.Idle);
            SetActiveCollar(true);
            if (_growDeath != null)
            {
                StopCoroutine(_growDeath);
                _growDeath = null;
            }
            if (_growChange != null)
            {
                StopCoroutine(_growChange);
                _growChange = null;
            }
        }

        /// <summary>
        /// Abandons a taming attempt; IsTaming going false also ends the decay loop on its next
        /// wake-up.
        /// </summary>
        public void UnLove()
        {
            IsTaming = false;

            tamingBar = 0;

            TamingDamage = 0;
            ChangeState(States.Idle);
        }

        /// <summary>
        /// On each frame there is a 30% chance of starting the death, so it usually happens within
        /// a few frames.
        /// </summary>
        public IEnumerator DieAfterStarving()
        {
            while (true)
            {
                if (Random.Range(0.0f, 1f) < 0.3f)
                {
                    Destroy();
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// The collar is tinted with the player's colour only when it is shown.
        /// </summary>
        public void SetActiveCollar(bool state)
        {
            DinoCollar.gameObject.SetActive(state);
            if (state)
            {
                SetCollarColor();
            }
        }

        public void SetCollarColor()
        {
            CollarColor.SetRendererColor(PlayerStats.instance.TattooColor, "_EmissiveColor");
        }

        #endregion Taming

        #region Override

        /// <summary>
        /// Recording the attacker comes first, so even damage that health doesn't take makes the
        /// sender an enemy.
        /// </summary>
        public override void GetDamage(float damage, GameItems.DamageType damageType = GameItems.DamageType.Null, Transform sender = null, Vector3 hitPoint = new Vector3(), Collider hitCollider = null)
        {
            if (sender && sender != selfTransform)
            {
                AddEnemyByDamage(sender.GetComponentInParent<EnvironmentObject>());
            }
            bool idHitable = IsHitable;
            var taimingReduce = 0f;
            // While taming, player damage first drains the bar: with a bar of 30 and a hit of 50,
            // the bar takes 30, reaches zero and ends taming, and health takes 20.
            if (sender && sender.CompareTag(PLAYER_TAG))
            {
                if (IsTaming)
                {
                    taimingReduce = Mathf.Clamp(damage, 0, tamingBar);
                    tamingBar -= taimingReduce;
                    if (tamingBar <= 0)
                    {
                        UnLove();
                    }
                }
            }

            if (idHitable)
            {
                // The hitable flag is read before taming changes anything, and only then does
                // health take damage.
                base.GetDamage(damage - taimingReduce, damageType, sender, hitPoint, null);
            }
            // Experience is granted only for hits on creatures that don't follow the player.
            if (sender && sender.CompareTag(PLAYER_TAG) && !leader.CompareTag(PLAYER_TAG))
            {
                GetExp(idHitable);
            }

            // A player kill reports a win; the SetTarget(null) that follows then returns early in
            // OnTargetChangedStatistic, so no second outcome is sent.
            if (sender && sender.CompareTag(PLAYER_TAG) && Health.CurrentValue <= 0)
            {
                SendBattleOutcomeEvent("win");
                SetTarget(null);
            }
            // Speed is cut by the share of maximum health this hit represents, compounding over
            // hits: 20 damage at 100 maximum health multiplies speed by 0.8.
            var hpPercent = (float)(Health.MaxValue - damage) / (float)Health.MaxValue;
            _navAgent.speed *= hpPercent;
        }

        /// <summary>
        /// Switch animal to die state
        /// </summary>
        public override bool Destroy()
        {
            // Only changes to the die state and always reports success; a tamed creature also
            // clears the player's chosen beast.
            FSM.ChangeState(_dieState);
            if (InLove)
            {
                OnChangeTamedAnimal?.Invoke(this, false);
                PlayerStats.instance.ChooseTamedBeast(null);
            }
            return true;
        }

        #endregion Override

        /// <summary>
        /// Sets the leader and its AI together; a leader without a SmartAI, such as the player,
        /// leaves leaderAI null.
        /// </summary>
        public void SetLeader(Transform newLeader)
        {
            _leader = newLeader;
            _leaderAI = _leader != null ? _leader.GetComponent<SmartAI>() : null;
        }

        /// <summary>
        /// Half a unit above the water surface, so points and enemies just at the surface count as
        /// underwater.
        /// </summary>
        public static float waterLevel
        {
            get
            {
                return GameWater.WaterLevel + 0.5f;
            }
        }

        public void RecalculateAttackDistance()
        {
            // Reach equals the agent radius, plus the base reach scaled by world size, plus the
            // target's agent radius when the target is a creature.
            AttackDistance = navAgent.radius + _attackDistanceDefault * transform.lossyScale.x + AttackDistanceBonus();
        }

        public float AttackDistanceBonus()
        {
            var ai = TargetObject as SmartAI;
            if (ai)
            {
                AttackDistance = ai.navAgent.radius;
            }
            return ai ? ai.navAgent.radius : 0;
        }

        /// <summary>
        /// Look for enemies
        /// </summary>
        /// <returns></returns>
        private IEnumerator FindEnemyes()
        {
            // Runs every 2 seconds until death; enemies is rebuilt each pass from remembered
            // attackers plus a fresh scan.
            while (!isDie)
            {
                yield return new WaitForSeconds(2);
                enemies.Clear();
                enemies.AddRange(damageEnemies);
                // Outside taming the target is dropped each pass and chosen again below, so the
                // creature keeps retargeting to the closest enemy.
                if (!IsTaming)
                {
                    SetTarget(null);
                }
                // A pet (tamed, or summoned without a nest) looks for enemies around the player.
                if (leader.CompareTag(PLAYER_TAG) && (InLove || spawnSpot == null))
                {

                    enemiesDirty = Physics.OverlapSphere(leader.position, reactionDistance, -1, QueryTriggerInteraction.Ignore);
                    EnemyesClearing(enemiesDirty);

                    SetTarget(ClosestEnemy());

                }
                else if (Vector3.Distance(spawnSpot.transform.position, leader.position) <= spawnSpot.patrolDistance)
                {
                    // A leader being tamed hands leadership on; a follower being tamed skips this
                    // pass with no new target.
                    if (IsTaming && leader == selfTransform)
                    {
                        spawnSpot.NewLeader();
                    }
                    else if (IsTaming)
                    {
                        continue;
                    }
                    // The group leader scans around every member and picks for the whole group;
                    // followers copy the leader's target.
                    if (leader == selfTransform)
                    {
                        for (int i = 0; i < spawnSpot.Ai.Count; i++)
                        {
                            enemiesDirty = Physics.OverlapSphere(spawnSpot.Ai[i].selfTransform.position, reactionDistance, -1, QueryTriggerInteraction.Ignore);
                            EnemyesClearing(enemiesDirty);
                        }
                        SetTarget(ClosestEnemy());
                    }
                    else if (_leaderAI != null && _leaderAI.TargetObject != null)
                    { //if leader contain target, set his target to him
                        SetTarget(_leaderAI.TargetObject);
                    }
                }
            }
            findEnemyes = null;
        }

        /// <summary>
        /// Adds creatures of other groups that stand above the water, and the player only when this
        /// creature isn't following the player, so pets never target their owner.
        /// </summary>
        public void EnemyesClearing(Collider[] enemyesDirty)
        {
            for (int i = 0; i < enemyesDirty.Length; i++)
            {
                var componentAI = enemyesDirty[i].GetComponentInParent<SmartAI>();
                if (componentAI != null && componentAI.spawnSpot != spawnSpot && componentAI.selfTransform.position.y > SmartAI.waterLevel)
                {
                    enemies.Add(componentAI);
                }
                else if (!leader.CompareTag(PLAYER_TAG) && enemyesDirty[i].CompareTag(PLAYER_TAG))
                {
                    if (enemyesDirty[i].transform.position.y > SmartAI.waterLevel)
                    {
                        enemies.Add(enemyesDirty[i].GetComponentInParent<EnvironmentObject>());
                    }
                }
            }
        }

        /// <summary>
        /// Nearest hitable entry, or null when there is none; listing an enemy twice does not
        /// change the result.
        /// </summary>
        public EnvironmentObject ClosestEnemy()
        {
            float dist = float.PositiveInfinity;
            EnvironmentObject ret = null;
            foreach (var t in enemies)
            {
                var newDist = Vector3.Distance(t.transform.position, selfTransform.position);
                if (dist > newDist && t.IsHitable)
                {
                    ret = t;
                    dist = newDist;
                }
            }
            return ret;
        }

        /// <summary>
        /// Turn on / off AI
        /// This method allows or disallows the object to move
        /// </summary>
        /// <param name="state">State true or false</param>
        public void SetActiveCreep(bool state)
        {
            // Both enemy lists are emptied whether the creature is turned on or off.
            enemies.Clear();
            damageEnemies.Clear();
            transform.GetChild(0).gameObject.SetActive(state);
            navAgent.stoppingDistance = 0.15f;
            // Turning the agent off and on again resets it even when it is already enabled.
            navAgent.enabled = !state;
            navAgent.enabled = state;
            isDie = !state;
            SummaryDMG = 0f;
            enabled = state;
            Health.CurrentValue = Health.MaxValue;
            SetTarget(null);
            // Each activation builds a new machine with ten registered states, starts idle and
            // restarts the enemy scan.
            if (state)
            {
                FSM = new FiniteStateMachine<SmartAI, States>(this);
                FSM.RegisterState(_idleState);
                FSM.RegisterState(_patrolState);
                FSM.RegisterState(_runState);
                FSM.RegisterState(_attackState);
                FSM.RegisterState(_dieState);
                FSM.RegisterState(_tameIdleState);
                FSM.RegisterState(_tameRunState);
                FSM.RegisterState(_rotationState);
                FSM.RegisterState(_findPointState);
                FSM.RegisterState(_evadeState);
                FSM.ChangeState(_idleState.StateID);
                if (findEnemyes != null)
                {
                    StopCoroutine(findEnemyes);
                }
                findEnemyes = FindEnemyes();
                StartCoroutine(findEnemyes);
            }
        }

        /// <summary>
        /// Set creep at back config
        /// </summary>
        private void SetAnimalConfig()
        {
            // Without balance data for this source, the setup stops here and the serialized values
            // stay.
            animal = BalanceManager.GetAnimalData(SourceId);

            if (animal == null)
            {
                return;
            }
            // Saved health wins over balance health, so a restored creature keeps its wounds and
            // growth.
            if (!SetLoadedStates())
            {
                Health.MaxValue = animal.health;
                Health.CurrentValue = Health.MaxValue;
            }
            DropPeriod = (int)Health.MaxValue;

            // Balance values 0 and 1 both mean the creature can attack; any other value means it
            // cannot.
            if (animal.IsCanAttack == 0 || animal.IsCanAttack == 1)
            {
                isCanAttack = true;
            }
            else
            {
                isCanAttack = false;
            }

            ternSpeed = animal.ternSpeed;
            attackRate = animal.AttackRate;

            // Score is 8% of current health, so 500 health gives 40.
            damageScores = (int)(Health.CurrentValue * 0.08f);

            AttackDistance = CapsuleCollider.bounds.extents.magnitude + 0.1f;

            if (isCanAttack)
            {
                // Reduces to 5 × health^0.3 for positive health; 1000 health gives about 39.7
                // units.
                reactionDistance = Mathf.Pow(Mathf.Pow(5.0f * Mathf.Pow(Health.MaxValue, 0.3f), 2f), 0.5f);
            }
            // Grows slightly slower than linearly with health; 1000 health gives a radius of about
            // 6.
            animal.attackRadius = 0.012f * Mathf.Pow(Health.MaxValue, 0.9f);
            growHpPerSec = animal.growHpPerSec;

            // With a lifeTime of 600 s, each 30-second tick adds 0.01, so 20 ticks cover the range
            // from 0.2 to 0.4.
            _scaleGrowthPerInterval = (MAX_SCALE - MIN_SCALE) * GROWTH_TIME_INTERVAL / animal.lifeTime;

            IsTameAble = true;

            SetAnimalDrop();

            // Only creatures that belong to a group grow; pets and summoned creatures keep their
            // size.
            if (spawnSpot != null)
            {
                if (_growChange != null)
                {
                    StopCoroutine(_growChange);
                }
                _growChange = GrowChange();
                StartCoroutine(_growChange);
            }

            walkSpeed = animal.baseSpeed;

            runSpeed = animal.runSpeed;
            speedChangeFactor = animal.addSpeed;
        }

        /// <summary>
        /// Returns false when nothing was loaded so that the caller uses the balance health.
        /// </summary>
        private bool SetLoadedStates()
        {
            if (LoadedState == null)
            {
                return false;
            }
            scale = LoadedState.Scale;
            Health.MaxValue = (int)LoadedState.maxHealth;
            Health.CurrentValue = LoadedState.currentHealth;
            // FSM is created in SetActiveCreep, which Start calls before SetAnimalConfig, so the
            // machine exists by the time a loaded state is applied here. destPoint is not saved,
            // so a restored patrol or turn picks its point as a new one does (FindPoint goes on to
            // turn or patrol).
            FSM.ChangeState(LoadedState.state == States.Patrol || LoadedState.state == States.Rotation ? States.FindPoint : LoadedState.state);
            tamingBar = LoadedState.tamingValue;
            TamingDamage = LoadedState.TamingDamage;
            if (PosCorrector != null)
            {
                PosCorrector.Scale = scale;
            }
            // Counts the missing health as damage already taken, so values derived from it
            // continue from the saved wound.
            SummaryDMG = Health.MaxValue - Health.CurrentValue;
            return true;
        }

        /// <summary>
        /// When several drop lists match SourceName, the last one wins; each listed item's count
        /// becomes maximum health times the value, so 200 health and a value of 0.1 give 20.
        /// </summary>
        private void SetAnimalDrop()
        {
            animalDrops = BalanceManager.animalDropValue;
            foreach (var animalDrop in animalDrops)
            {
                if (animalDrop.name == SourceName)
                {
                    drops = animalDrop.files;
                }
            }
            if (drops != null)
            {
                foreach (var item in drops)
                {
                    core.items.FirstOrDefault(x => x.name == item.Item).count = (int)(Health.MaxValue * item.Value);
                }
            }

            var withoutNull = new List<Item>();
            foreach (var item in core.items)
            {
                if (item.count != 0)
                {
                    withoutNull.Add(item);
                }
            }
        }

        /// <summary>
        /// Grows every 30 seconds until maximum health passes the cap: base health plus lifeTime/30
        /// ticks of growth; with a lifeTime of 600 and 5 per tick, the cap is base health plus 100.
        /// </summary>
        private IEnumerator GrowChange()
        {
            while (!isDie)
            {
                if (Health.MaxValue > (animal.health + animal.lifeTime / GROWTH_TIME_INTERVAL * growHpPerSec))
                {
                    // Past the cap the creature begins its slow death and growth stops.
                    GrowDeathStart();
                    StopCoroutine(_growChange);
                    _growChange = null;
                }
                else
                {
                    Grow();
                }
                yield return new WaitForSeconds(GROWTH_TIME_INTERVAL);
            }
            _growChange = null;
        }

        /// <summary>
        /// One tick raises both maximum and current health, so growth does not cost health; every
        /// stat derived from health is then updated.
        /// </summary>
        public void Grow()
        {
            Health.MaxValue += growHpPerSec;
            Health.CurrentValue += growHpPerSec;
            scale += _scaleGrowthPerInterval;
            // Patrol range grows with the square root of health: 400 maximum health gives 80
            // units.
            PatrolDistance = Mathf.Pow(Health.MaxValue, 0.5f) * 4f;
            damageScores = (int)(Health.MaxValue * 0.08f);
            DropPeriod = (int)Health.MaxValue;

            animal.attackRadius = 0.012f * Mathf.Pow(Health.MaxValue, 0.9f);

            SetAnimalDrop();
            if (PosCorrector != null)
            {
                PosCorrector.Scale = scale;
            }
        }

        public void GrowDeathStart()
        {
            if (_growDeath == null)
            {
                _growDeath = GrowDeath();
                StartCoroutine(_growDeath);
            }
        }

        /// <summary>
        /// Deals 1 damage per second with the creature itself as sender, so no enemy is recorded
        /// and no experience is granted.
        /// </summary>
        private IEnumerator GrowDeath()
        {
            while (!isDie)
            {
                yield return new WaitForSeconds(1);
                GetDamage(1f, GameItems.DamageType.Null, transform, new Vector3(), default(Collider));
            }
            _growDeath = null;
        }

        /// <summary>
        /// Scale is kept uniform; the getter reads only the x axis.
        /// </summary>
        public float scale
        {
            get
            {
                return transform.localScale.x;
            }
            set
            {
                transform.localScale = Vector3.one * value;
            }
        }

        /// <summary>
        /// Casts down from just above the feet and eases the up axis toward the ground normal,
        /// keeping the current forward direction.
        /// </summary>
        private void SyncRotation()
        {
            Physics.Raycast(transform.position + Vector3.up * 0.2f, -Vector3.up, out hit);

            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.forward, hit.normal), Time.deltaTime * rotSpeed);
        }

        /// <summary>
        /// Resets the damage tally; entering evade also fully heals a wild creature, and IsHitable
        /// and damage reduction follow the enterToEvade flag.
        /// </summary>
        public void FullHealAfterEvade(bool enterToEvade)
        {
            SummaryDMG = 0f;
            if (!InLove && enterToEvade)
            {
                Health.CurrentValue = Health.MaxValue;
            }

            IsHitable = enterToEvade;
            DamageReduce.CurrentValue = enterToEvade ? DamageReduce.MaxValue : DamageReduce.MinValue;
        }

        /// <summary>
        /// A wild creature evades when its destination lies outside the group's patrol radius
        /// around the spawn point.
        /// </summary>
        public void CheckEvadeState()
        {
            if (!InLove)
            {
                if (Vector3.Distance(spawnSpot.transform.position, navAgent.destination) > spawnSpot.patrolDistance)
                {
                    FSM.ChangeState(_evadeState);
                }
            }
            else
            {
                // A tamed attacker evades when it is itself too far from the player; a tamed
                // creature that cannot attack evades only when its destination is too far.
                if (isCanAttack && Vector3.Distance(leader.transform.position, transform.position) > PatrolDistance)
                {
                    FSM.ChangeState(_evadeState);
                }
                else if (Vector3.Distance(leader.transform.position, navAgent.destination) > PatrolDistance)
                {
                    FSM.ChangeState(_evadeState);
                }
            }
        }

        public bool CheckState(States state)
        {
            return state == FSM.GetCurrentState();
        }

        /// <summary>
        /// Eases one animator float toward the value each frame until it is approximately reached.
        /// </summary>
        public IEnumerator ChangeAnimationState(string state, float value)
        {
            while (!Mathf.Approximately(Animator.GetFloat(state), value))
            {
                Animator.SetFloat(state, value, _animationChangeSpeed, Time.deltaTime);
                yield return null;
            }
            _changeAnimationState = null;
        }

        /// <summary>
        /// Only one blend runs at a time; starting a blend for any parameter stops the previous
        /// one, even for another parameter.
        /// </summary>
        public void SetAnimationState(string state, float value)
        {
            if (_changeAnimationState != null)
            {
                StopCoroutine(_changeAnimationState);
            }
            _changeAnimationState = ChangeAnimationState(state, value);
            StartCoroutine(_changeAnimationState);
        }

        /// <summary>
        /// A hit counts as blocking unless it has a visible tag, has no environment object, belongs
        /// to the player or is an item source of an ignored type.
        /// </summary>
        private bool FindCollision()
        {
            foreach (var hit in _hits)
            {
                if (hit.collider == null)
                {
                    continue;
                }
                if (PosCorrector.VisibleTags.Contains(hit.collider.tag))
                {
                    continue;
                }
                var collisionObject = hit.collider.transform.GetComponent<EnvironmentObject>() ?? hit.collider.transform.GetComponentInParent<EnvironmentObject>();
                if (collisionObject == null || collisionObject as PlayerStats)
                {
                    continue;
                }
                var itemSource = collisionObject as EnvironmentItemSource;
                if (itemSource != null && PosCorrector.IgnoredObjects.Contains(itemSource.objectType))
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks only while patrolling with a path; it casts forward from one unit above the feet,
        /// along the rotation child when there is one.
        /// </summary>
        public bool CheckBodyCollision()
        {
            if (!CheckState(SmartAI.States.Patrol))
            {
                return false;
            }
            if (!PosCorrector.NavMeshAg.hasPath)
            {
                return false;
            }

            var originPosition = transform.position + Vector3.up;
            var rotationChild = PosCorrector.RotationChild != null ? PosCorrector.RotationChild.forward : transform.forward;

            // With a capsule height of 4 and a scale of 0.3, the ray reaches 0.9 units.
            var insideRange = CapsuleCollider.height * RAYCAST_RANGE_FACTOR * scale;

            // Old results are cleared so that hits from an earlier cast are not read again.
            Array.Clear(_hits, 0, _hits.Length);
            if (Physics.RaycastNonAlloc(originPosition, rotationChild, _hits, insideRange, -1, QueryTriggerInteraction.Ignore) == 0)
            {
                return false;
            }

            if (FindCollision())
            {
                // On a block, the new destination lies the ray's length behind the creature,
                // turning it away from the obstacle.
                destPoint = originPosition - rotationChild * insideRange;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports an outcome only when an attacking creature stops targeting the player: a dead
        /// player means "lose", and both alive means "leave".
        /// </summary>
        private void OnTargetChangedStatistic(EnvironmentObject newTarget)
        {
            if (_targetObject == null)
            {
                return;
            }
            if (!isCanAttack)
            {
                return;
            }
            if (_targetObject.CompareTag(PLAYER_TAG) && newTarget == null)
            {//stat
                string state = "lose";
                if (_targetObject.Health.CurrentValue > 0)
                {
                    if (Health.CurrentValue > 0)
                    {
                        state = "leave";
                    }
                    else
                    { // win
                        return;
                    }
                }
                SendBattleOutcomeEvent(state);
            }
        }

        /// <summary>
        /// Reads the weapon name from the first equipped item id, or "None", and sends both a
        /// one-time event and a "Fight" event with the same parameters.
        /// </summary>
        void SendBattleOutcomeEvent(string battleOutcome)
        {
            var usedWeaponItem = EquipSystem.Instance.db_item;
            var sendItemName = "None";
            if (usedWeaponItem != null)
            {
                if (usedWeaponItem.items != null)
                {
                    sendItemName = ((GameItems.AllItems)usedWeaponItem.items[0].id).ToString();
                }
            }

            DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
            eventParams.AddParam("animal", gameObject.name.RemoveBracketsInText());
            eventParams.AddParam("used weapon", sendItemName);
            eventParams.AddParam("level", PlayerStats.GetCurrentLevel());
            eventParams.AddParam("battle outcome", battleOutcome);

            var oneTimeEvent = new DevToDev.DevToDevOneTimeEvent(
                prefsName: "first_fight",
                eventName: "First fight",
                customParams: eventParams);

            var status = oneTimeEvent.Send();
            DevToDev.Analytics.CustomEvent("Fight", eventParams);

            UnityEngine.Debug.LogFormat("<color=red>battle stat sended with outcome result:{0}, animalName:{1}</color>", battleOutcome, gameObject.name.RemoveBracketsInText());
        }

        #endregion methods

        #region States

        /// <summary>
        /// Keys the state machine uses; ChangeState accepts either these values or a registered
        /// state object.
        /// </summary>
        public enum States
        {
            Idle,
            Patrol,
            Run,
            Attack,
            Die,
            TamePatrol,
            TameRun,
            TameIdle,
            Rotation,
            FindPoint,
            Evade
        }

        #endregion States
    }
}
