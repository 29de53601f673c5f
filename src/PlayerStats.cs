/*
 * Tracks the player's survival meters (health, water, food, madness, and the tamed beast's
 * hunger), plus experience and level, gender and tattoo colour, and the beast being tamed or
 * already tamed. Awake registers the first instance in the static field and resets the meters.
 * Start waits one frame, raises playerStart and begins the madness side-effect coroutine. Update
 * raises playerUpdate every frame, but drains meters, applies starvation damage and pushes UI bars
 * only once per tick. OnEnable wires eating, feeding, crafting, drops, placement, level-ups and
 * save/load events into this object, and OnDisable removes each of them. Experience is static, so
 * it is shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using AI;
using CnControls;
using DevToDev;
using GameEvents;
using GameItems;
using GALMEZA;
using PG.Interfaces.Survival;
using GALMEZA.Patterns;
using static GALMEZA.Patterns.Base;
using GALMEZA.Reusable;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class PlayerStats : EnvironmentObject, IEat, IWater
{
    /// <summary>
    /// Zenject fills both signal fields; they carry string-named events such as "Eat", "Tame" and
    /// "GetLevel", each with string arguments.
    /// </summary>
    [Inject]
    private PlayerSignal _playerSignal;
    
    [Inject]
    private InventorySignal _invSignal;
    
    /// <summary>
    /// madnessLogicValues chooses these states from Madness. HighMadness applies at a current value
    /// of 0 or below, MediumMadness at Percents up to 0.05, LowMadness up to 0.1, and Calm above
    /// that. The state is saved and loaded as an int, so reordering the members changes how old
    /// saves load.
    /// </summary>
    public enum MadnessState
    {
        Calm,
        LowMadness,
        MediumMadness,
        HighMadness
    }

    /// <summary>
    /// Returned by the IsCritical methods: Critical at or below 5 percent, Low at or below 25
    /// percent, otherwise Allright.
    /// </summary>
    public enum StatsState
    {
        Allright,
        Low,
        Critical
    }
    
    /// <summary>
    /// Turns an item's damageReduce, given in percent, into a fraction; for example, 20 becomes
    /// 0.2.
    /// </summary>
    private const float PERCENT_COEFFICIENT = 0.01f;

    /// <summary>
    /// Set in Awake only by the first instance; later instances leave it unchanged.
    /// </summary>
    public static PlayerStats instance;

    public const string experienceKey = "EXPERIENCE";
    public const string GENDER_KEY = "GENDER";
    public const string TATTOO_COLOR_KEY = "COLOR_KEY";
    private bool _isDeathEventSended;

    /// <summary>
    /// Health without armour. UI health is reported as current health divided by this value, so it
    /// can exceed 1 while armour raises the maximum.
    /// </summary>
    public static int baseMaxHealth = 100;

    /// <summary>
    /// Static total of run-speed bonuses from equipped armour. AddArmorBonuses and
    /// RemoveArmorBonuses adjust it, and SetHealthLevel zeroes it before reapplying.
    /// </summary>
    public static float runSpeedAdditive;
    private RangedFloatValue _water = new RangedFloatValue(0, 1500, 1500);

    private float _beast_health_level;

    [SerializeField] RangedFloatValue _madness = new RangedFloatValue(0, 1200, 1200);
    [SerializeField] RangedFloatValue _eat = new RangedFloatValue(0, 1500, 1500);
    [SerializeField] private RangedFloatValue _beastHunger = new RangedFloatValue(0, 1500, 1500);
    /// <summary>
    /// playerStart is raised once by PlayerStart, and playerUpdate every frame by PlayerUpdate;
    /// both log an error and do nothing when no handler is attached.
    /// </summary>
    public static event Action playerStart;
    public static event Action playerUpdate;

    /// <summary>
    /// Holds the running fade enumerator so that a new hit can stop it and restart the fade from
    /// full red.
    /// </summary>
    private IEnumerator _damageIndicator;

    /// <summary>
    /// Set only when MadnessEffects starts drowning at zero madness. It lets the Jump button in
    /// Update, or a return to Calm while underwater, end that drowning.
    /// </summary>
    private bool _madnessDrowning;
    /// <summary>
    /// _tamingBeast is the beast currently being won over (see SetTamingBeast), while _tamedBeast
    /// is the one that is fed, drains BeastHunger and colours its collar.
    /// </summary>
    private SmartAI _tamingBeast;
    private SmartAI _tamedBeast;

    /// <summary>
    /// Assigning a new total is treated as a delta. For example, from 0 experience, assigning 30
    /// gives a delta of 30. That exceeds the 23.15 needed for level 2, so 24 (the truncated gap
    /// plus 1) moves into _experience, onPlayerLevelUp fires, and the remaining 6 is added for a
    /// total of 30. A negative delta skips the loop and simply lowers the total.
    /// </summary>
    public static int experience
    {
        get { return _experience; }
        set
        {
            var oldLvl = GetCurrentLevel();
            var newVal = value - _experience;

            // Each pass crosses one level and fires onPlayerLevelUp once, so a large gain fires it
            // once per level. _experience is updated before the callback, so handlers see the new
            // level.
            while (newVal > GetExpToNextLevel(_experience))
            {
                newVal -= (int) GetExpToNextLevel(_experience) + 1;
                _experience += (int) GetExpToNextLevel(_experience) + 1;
                onPlayerLevelUp();
            }

            _experience += newVal;

            var lvl = GetCurrentLevel();
            // Analytics run only when the level actually changed, including when it drops after
            // experience is lowered.
            if (lvl != oldLvl)
            {
                MySingleton.Instance.googleAnalytics.SendEvent("System", "levelUp" + lvl, "Player", 1);

                var customParams = new Dictionary<string, int>
                {
                    {"coins", Wallet.GetCurrency("GOLD")}
                };

                DevToDev.Analytics.LevelUp(lvl, customParams);
            }

            if (InterfaceController.Instance)
                InterfaceController.Instance.SetExperience(GetCurrentLevel().ToString(), GetExpToNextLevelUI(_experience));
        }
    }

    public static float ExpToLevel(int level)
    {
        // Experience needed to reach a level; level 1 and below need 0. For example, level 2 needs
        // 3 × (50 × 2^0.207 − 50) ≈ 23.15, and level 3 needs about 49.9.
        return level > 1 ? 3 * (50 * Mathf.Pow(2, 0.2070683f * (level - 1)) - 50) : 0;
    }

    public static int GetCurrentLevel()
    {
        // Starts at 0, and since ExpToLevel(1) is 0, any non-negative experience gives at least
        // level 1; only a negative total stays at 0. Example: 30 experience passes 23.15 but not
        // 49.9, so the result is level 2.
        int level = 0;
        while (_experience >= ExpToLevel(level + 1)) level++;
        return level;
    }

    public static float GetExpToNextLevel(int exp)
    {
        // The parameter only supplies the subtracted amount; the level comes from the static
        // _experience.
        return ExpToLevel(GetCurrentLevel() + 1) - exp;
    }

    public static float GetExpToNextLevelUI(int experience)
    {
        // Progress through the current level as a fraction. At 30 experience on level 2 it is (30
        // − 23.15) / (49.9 − 23.15) ≈ 0.26. The level is again taken from the static field, not
        // from the parameter.
        return (float) (experience - ExpToLevel(GetCurrentLevel())) /
               (ExpToLevel(GetCurrentLevel() + 1) - ExpToLevel(GetCurrentLevel()));
    }

    public static int GetPlayerLevel(int experience)
    {
        // Uses its own curve, 50 × 2^(0.207 × level) with no factor of 3 and no subtracted 50, and
        // never returns below 2. For example, 70 experience stops at level 3 because it is under
        // about 76.9.
        int level = 2;
        while (experience > 50 * Mathf.Pow(2, 0.2070683f * level)) level++;
        return level;
    }

    /// <summary>
    /// Starts as an empty delegate so the experience setter can invoke it without a null check;
    /// OnEnable adds OnPlayerReachedLevel.
    /// </summary>
    public static Action onPlayerLevelUp = () => { };

    public static float maxStamina = 300f;
    public float stamina_Level = 150;

    public Vector3 spawnPlace;

    /// <summary>
    /// Static backing field shared by all instances; OnDestroy resets it through the setter.
    /// </summary>
    private static int _experience;

    public static string PLAYER_STATS_KEY = "PLAYER_STATS";

    public MadnessState currentMadnessState
    {
        get { return _currentState; }
    }

    public bool IsHitable
    {
        // False once health is exactly 0 or while IsInside is false.
        get { return Health.CurrentValue != 0 && IsInside; }
    }

    private int _capacityBonus;

    [SerializeField]
    private bool _isMan = true;

    [SerializeField]
    public static readonly Vector3 BASE_TATTOO_COLOR = new Vector3(0.0900f, 0.8431f, 0.60390f);
    [SerializeField]
    private Vector3 _tattooColorVect = new Vector3(0.0900f, 0.8431f, 0.60390f);
    [SerializeField]
    private Color _tattooColor;

    [SerializeField]
    private CharacterBody _man;
    [SerializeField]
    private CharacterBody _woman;
    public RangedFloatValue Water
    {
        get { return _water; }
        set { _water = value; }
    }

    public RangedFloatValue Madness
    {
        get { return _madness; }
        set { _madness = value; }
    }

    public RangedFloatValue Eat
    {
        get { return _eat; }
        set { _eat = value; }
    }

    public RangedFloatValue BeastHunger
    {
        get { return _beastHunger; }
        set { _beastHunger = value; }
    }


    public void SetDefaultStats()
    {
        // These replace the meter objects rather than refilling them. Madness gets a maximum of
        // 1500 here instead of the field's 1200.
        Health = new RangedFloatValue(0, 100, 100);
        Madness = new RangedFloatValue(0, 1500, 1500);
        Water = new RangedFloatValue(0, 1500, 1500);
        Eat = new RangedFloatValue(0, 1500, 1500);
        GameWater.WaterLevel = 8;
        UpdateBars();
    }

    public void SetMaxStats()
    {
        Health.SetCurrentToMax();
        Madness.SetCurrentToMax();
        Water.SetCurrentToMax();
        Eat.SetCurrentToMax();
        UpdateBars();
    }

    /// <summary>
    /// Unity runs Awake before OnEnable, so these fresh meter objects already exist when OnEnable
    /// subscribes to Madness.OnValueChange.
    /// </summary>
    private void Awake()
    {
        if (!instance)
        {
            instance = this;
        }

        StartStatsTick();
        // Only creates the enumerator; it is started on the first positive hit.
        _damageIndicator = IndicateDamage();
        SetDefaultStats();
    }

    public void IndicateDamage(float damage)
    {
        // Heals and zero damage leave the indicator alone.
        if (damage <= 0) return;
        if (_damageIndicator != null) StopCoroutine(_damageIndicator);
        _damageIndicator = IndicateDamage();
        StartCoroutine(_damageIndicator);
        // Divides by baseMaxHealth, not by the current maximum, matching UpdateBars.
        EventManager.Instance.UpdateInterfaceHealth(Health.CurrentValue / baseMaxHealth);
    }

    public IEnumerator IndicateDamage()
    {
        InterfaceController.Instance.damageIndicator.enabled = true;
        // Runs for about one second of frame time. Color.red minus Color.black is red with zero
        // alpha, so the overlay fades out before it is disabled.
        for (float i = 0; i < 1; i += Time.deltaTime)
        {
            yield return null;
            InterfaceController.Instance.damageIndicator.color = Color.Lerp(Color.red, Color.red - Color.black, i);
        }

        InterfaceController.Instance.damageIndicator.enabled = false;
    }

    public SmartAI TamingBeast
    {
        get { return _tamingBeast; }
    }

    public SmartAI TamedBeast
    {
        get { return _tamedBeast; }
    }

    public int CapacityBonus
    {
        get { return _capacityBonus; }
        set { _capacityBonus = value; }
    }

    public void IncreaseCapacityBonus(int count)
    {
        // The event receives the old and new totals before the field is updated.
        EventManager.Instance.AddCapacityBonus(CapacityBonus, CapacityBonus + count);
        CapacityBonus += count;

        Debug.Log("Capacity Bonus = " + CapacityBonus);
    }

    public bool IsMan
    {
        get { return _isMan; }
        set { _isMan = value; }
    }

    public Vector3 TattooColorVect
    {
        get { return _tattooColorVect; }
        set { _tattooColorVect = value; }
    }

    public Color TattooColor
    {
        get { return _tattooColor; }

        set { _tattooColor = value; }
    }

    [ContextMenu("SetWomanModel")]
    public void SetWomanModel()
    {
		SetGender(false);
	}
	
    [ContextMenu("SetManModel")]
    public void SetManModel()
    {
        SetGender(true);
    }

    public void SetGender(bool isMan = true)
    {
        IsMan = isMan;
        // Updates the inventory doll first, then swaps the visible body.
        Interface_Equip.Instance.ChangeDoll(IsMan);

        SetGenderForModel(IsMan);
    }

    public void SetGenderForModel(bool value)
    {
        // Whichever body is assigned is shown or hidden; an unassigned body is skipped.
        if (_man)
        {
            _man.gameObject.SetActive(value);
        }
        if (_woman)
        {
            _woman.gameObject.SetActive(!value);
        }
    }

    public void SetTattooColor(Vector3 color)
    {
        TattooColorVect = color;
        // The vector's x, y and z become red, green and blue, and alpha is set to 255.
        TattooColor = new Color(TattooColorVect.x, TattooColorVect.y,
            TattooColorVect.z, 255);
        Interface_Equip.Instance.ChangeDollTattoo(TattooColor);

        SetTattooColorForModel(TattooColor);

        // The tamed beast's collar is refreshed so it follows the new colour.
        if (TamedBeast != null)
        {
            TamedBeast.SetCollarColor();
        }
    }

    public void SetTattooColorForModel(Color color)
    {
        if (_man)
        {
            _man.SetRendererColor(color, "_EmissiveColor");
        }
        if (_woman)
        {
            _woman.SetRendererColor(color, "_EmissiveColor");
        }
    }

    public static void PlayerStart()
    {
        if (playerStart == null)
        {
            Debug.LogError("playerStart == null");
            return;
        }

        // Records the position at start as the respawn point used by SetDefaultPosition. This
        // relies on instance having been set in Awake.
        instance.spawnPlace = instance.transform.position;
        playerStart();
    }

    public static void PlayerUpdate()
    {
        if (playerUpdate == null)
        {
            Debug.LogError("playerUpdate == null");
            return;
        }

        playerUpdate();
    }

    /// <summary>
    /// Always returns true; it ends the game when health is 1 or lower, and GetDamage calls it
    /// after every hit.
    /// </summary>
    public override bool Destroy()
    {
        if (Health.CurrentValue <= 1)
        {
            SaveController.instance.GameOver(true);
        }

        return true;
    }

    /// <summary>
    /// Inspector flag; while it is set, every frame passes Wallet.Gold to Wallet.Buy.
    /// </summary>
    [SerializeField] private bool _clearGold;

    /// <summary>
    /// Runs once per stats tick. Lower madness raises the chance that food and water drain by 2
    /// instead of 1. For example, at Percents 0.05 the state becomes MediumMadness with a 40
    /// percent chance of the double drain.
    /// </summary>
    private void madnessLogicValues()
    {
        if (Madness.CurrentValue <= 0)
        {
            UpdateValuesRandom(0.8f);
            _currentState = MadnessState.HighMadness;
        }
        else if (Madness.Percents <= 0.05f)
        {
            UpdateValuesRandom(0.4f);
            _currentState = MadnessState.MediumMadness;
        }
        else if (Madness.Percents <= 0.1f)
        {
            UpdateValuesRandom(0.2f);
            _currentState = MadnessState.LowMadness;
        }
        else
        {
            UpdateValuesRandom(0);
            _currentState = MadnessState.Calm;
            // Returning to Calm ends madness-caused drowning while underwater and turns off
            // inverted controls.
            if (GameWater.IsUnderWater && _madnessDrowning)
            {
                GameWater.instance.SetDrowing(false);
            }
            if (PlayerAnimator.Instance.camTP.InvertControlls)
            {
                PlayerAnimator.Instance.camTP.InvertControlls = false;
            }

            _currentState = MadnessState.Calm;
        }

        // Beast hunger and madness recovery are processed on every tick, whatever the madness
        // state.
        tamedBeastLogic();
    }

    private void UpdateValuesRandom(float chance)
    {
        // Random.Range(0,1) is never below 0, so a chance of 0 always takes the 1-point drain.
        if (UnityEngine.Random.Range(0f, 1f) < chance)
        {
            Water.CurrentValue -= 2;
            Eat.CurrentValue -= 2;
        }
        else
        {
            Eat.CurrentValue -= 1;
            Water.CurrentValue -= 1;
        }
    }

    private readonly string[] _coldMsgs = {"I feel so cold!"};
    private readonly string[] _hotMsgs = {"It's so hot!"};
    private readonly string[] _eatMsgs = {"Im so hungry"};
    private readonly string[] _waterMsgs = {"I need some water"};

    private bool _isSwiming;

    /// <summary>
    /// Infinite loop on a cycle of about 30 seconds. A drowning episode takes 5 of those seconds
    /// and the remaining 25 are waited afterwards. At zero madness there is a 75 percent chance to
    /// start drowning on land, and controls are re-rolled to inverted or normal with even odds. At
    /// 5 percent or below there is a 25 percent chance to drown, but _madnessDrowning is not set,
    /// so the Jump and Calm resets do not end it.
    /// </summary>
    IEnumerator MadnessEffects()
    {
        while (true)
        {
            var seconds = 30;
            if (Madness.Percents <= 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.75f && !GameWater.IsUnderWater)
                {
                    _madnessDrowning = true;
                    GameWater.instance.SetDrowing(true);
                    seconds -= 5;
                    yield return new WaitForSeconds(5f);
                }

                PlayerAnimator.Instance.camTP.InvertControlls = (UnityEngine.Random.Range(0f, 1f) < 0.5f);
            }
            else if (Madness.Percents <= 0.05f)
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.25f && !GameWater.IsUnderWater)
                {
                    GameWater.instance.SetDrowing(true);
                    seconds -= 5;
                    yield return new WaitForSeconds(5f);
                }
            }
            else if (Madness.Percents <= 0.1f)
            {
                
            }
            
            yield return new WaitForSeconds(seconds);
        }
    }
    private void Update()
    {
        if (_clearGold)
        {
            // Runs every frame, not per tick.
            Wallet.Buy(Wallet.Gold);
        }
        PlayerUpdate();

        // Jump cancels only the drowning that MadnessEffects started at zero madness.
        if (CnInputManager.GetButton("Jump") && _madnessDrowning)
        {
            Debug.Log(GameWater.instance);
            GameWater.instance.SetDrowing(false);
            _madnessDrowning = false;

        }

        if (!isStatsTick) return;
        // Limits the rest of Update to one pass per tickRate seconds. With time at 10.0, the next
        // pass runs once Time.time reaches 11.0.
        if (time + tickRate > Time.time)
            return;
        time = Time.time;

        madnessLogicValues();

        if (Eat.CurrentValue <= 0)
        {
            EventManager.Instance.SetTip(_eatMsgs[0]);
            // Hunger damages Health directly, without going through GetDamage, so armour
            // reduction, the damage flash and the death analytics are skipped.
            Health.Damage(1f);
        }

        if (Water.CurrentValue <= 0)
        {
            EventManager.Instance.SetTip(_waterMsgs[0]);
            // Thirst goes through GetDamage instead, so it is reduced by armour, flashes the
            // indicator and wears equipment.
            GetDamage(1, DamageType.Null, null, new Vector3(), null);
        }

        // At zero madness, up to three separate 1-point hits can land in one tick.
        if (Madness.CurrentValue <= 0)
        {
            EventManager.Instance.SetTip(_coldMsgs[0]);
            Health.Damage(1f);
        }

        UpdateBars();
    }

    [SerializeField] private bool addExp;

    IEnumerator Start()
    {
        // Waiting one frame means the Start methods of objects already in the scene have run
        // before playerStart is raised.
        yield return null;
        if (instance == this)
            PlayerStart();

        StartCoroutine(MadnessEffects());

        if (MySingleton.isNewGame)
        {
            DevToDev.Analytics.CustomEvent("New game loaded");
            // A new game overwrites the meters again, replacing the objects created in Awake.
            instance.SetDefaultStats();
        }

        StartStatsTick();
        _beastFeeder = new AutoFeeder(this);
    }

    private void OnDestroy()
    {
        // Since the value is static it would otherwise carry into the next player. Going through
        // the setter means a drop in level also reaches the analytics branch.
        experience = 0;
    }

    private PlayerStats.MadnessState _currentState = MadnessState.Calm;

    public void StartStatsTick()
    {
        isStatsTick = true;
    }

    public void StopStatsTick()
    {
        isStatsTick = false;
    }

    private bool isStatsTick = false;
    private float time = 0;
    /// <summary>
    /// Seconds between stats ticks in Update.
    /// </summary>
    private float tickRate = 1f;

    public void LoadWaterValue(int waterLevel)
    {
        Water.CurrentValue = waterLevel;
    }

    /// <summary>
    /// OnEnable and OnDisable use the stored "destroy" and "itemPlaced" delegates. Removing a
    /// handler needs the same delegate instance, so the lambdas are kept here rather than written
    /// inline.
    /// </summary>
    Dictionary<string, Action> expireanceList = new Dictionary<string, Action>()
    {
        {
            "destroy", () => { experience += 2; }
        },
        {
            "gotDrop", () => { experience += 1; }
        },
        {
            "itemPlaced", () => { experience += 5; }
        },
        {
            "craftItem", () => { experience += 3; }
        },
        {
            "fishingSucseed", () => { experience += 5; }
        },
        {
            "GetExpForCraft", () => { experience += 5; }
        }
    };

    private void fishingSucseed(bool state)
    {
        // Only successful catches award experience.
        if (!state) return;
        experience += 5;
    }

    void GetExpForCraft(int id)
    {
        ItemData itemData = BalanceManager.GetItemData(id);
        experience += itemData.GetExp;
    }

    void GetExpForDrop(int id, int count)
    {
        ItemData itemData = BalanceManager.GetItemData(id);
        // Experience scales with the stack size; for example, an item worth 3 dropped 4 times
        // gives 12.
        experience += itemData.GetExp * count;
    }

    private ItemData tempArmorItem;

    /// <summary>
    /// Each tick, a fed tamed beast drains BeastHunger by this fraction of its maximum health. With
    /// a maximum health of 200 that is 10 per tick, so 1500 hunger lasts about 150 ticks.
    /// </summary>
    private float _hungerFactor = 0.05f;

    private AutoFeeder _beastFeeder;
    public bool IsInside = false;
    /// <summary>
    /// Every subscription made here is removed in OnDisable. The Madness handler is bound to the
    /// Madness object that exists at this moment.
    /// </summary>
    public override void OnEnable()
    {
        EventManager.Instance.onEat += Eating;
        UserControl.onSetSwim += SetSwim;
        EventManager.Instance.onItemAdded += OnGetItem;
        EventManager.Instance.onFinishFishing += fishingSucseed;
        EventManager.Instance.onFeeding += Feeding;

        EventManager.Instance.DismissPet += DismissPet;
        destroy += (expireanceList["destroy"]);
        CraftManager.itemCrafted += GetExpForCraft;
        DB_Core.gotDrop += GetExpForDrop;
        PlaceItem.itemPlaced += expireanceList["itemPlaced"];
        onPlayerLevelUp += OnPlayerReachedLevel;
        Madness.OnValueChange += OnMadnessStatsChanged;
        SaveController.onSaveID += OnSaveStats;
        SaveController.onLoad += OnLoadStats;
        SaveController.onSaveID += OnSaveTamedBeast;
    }

    private void OnDisable()
    {
        EventManager.Instance.onItemAdded -= OnGetItem;
        EventManager.Instance.onFinishFishing -= fishingSucseed;
        EventManager.Instance.onFeeding -= Feeding;

        EventManager.Instance.DismissPet -= DismissPet;
        destroy -= (expireanceList["destroy"]);
        DB_Core.gotDrop -= GetExpForDrop;
        PlaceItem.itemPlaced -= expireanceList["itemPlaced"];
        CraftManager.itemCrafted -= GetExpForCraft;
        UserControl.onSetSwim -= SetSwim;
        EventManager.Instance.onEat -= Eating;
        onPlayerLevelUp -= OnPlayerReachedLevel;
        Madness.OnValueChange -= OnMadnessStatsChanged;
        SaveController.onSaveID -= OnSaveStats;
        SaveController.onLoad -= OnLoadStats;
        SaveController.onSaveID -= OnSaveTamedBeast;
    }

    void OnPlayerReachedLevel()
    {
        // Fires a generic level signal carrying the level, plus one whose name includes the level
        // number and carries an empty argument.
        _playerSignal.Fire("GetLevel", GetCurrentLevel().ToString());
        _playerSignal.Fire("GetLevel"+GetCurrentLevel(), string.Empty);
    }

    void OnGetItem(int itemID, int count)
    {
        _invSignal.Fire("GetItem", itemID.ToString(), count.ToString());
    }
    
    void OnMadnessStatsChanged(float newValue)
    {
        // Reads Percents instead of the passed value, and repeats "Madness50" on every change
        // while at or below half.
        _playerSignal.Fire("Madness", Madness.Percents.ToString());
        if (Madness.Percents <= 0.5f)
        {
            _playerSignal.Fire("Madness50", string.Empty);
        }
    }

    void OnSaveStats(int saveID)
    {
        // Saves only the madness state, as an int in XML; the meter values are not written here.
        string xmlString = XmlSerial.GetXML((int) currentMadnessState);
        SaveController.instance.WriteKey(PLAYER_STATS_KEY, xmlString, saveID);
    }

    void OnLoadStats()
    {
        string xmlString = SaveController.GetKey<string>(PLAYER_STATS_KEY, MySingleton.saveID);
        // If the save has no data, the current state is kept.
        if (string.IsNullOrEmpty(xmlString))
        {
            Debug.Log("empty str");
            return;
        }

        _currentState = (MadnessState) XmlSerial.GetObjectFromXML<int>(xmlString);
    }

    private void SetSwim(bool state)
    {
        _isSwiming = state;
    }

    public void Sleep()
    {
        Health.CurrentValue = Health.MaxValue;
        // Sleeping refills health but only half of madness; for example, 1500 becomes 750. It also
        // moves the respawn point.
        Madness.CurrentValue = Madness.MaxValue/2;
        spawnPlace = transform.position;
        _playerSignal.Fire("Sleep", "1");
    }

    void OnSaveTamedBeast(int saveID)
    {
        // Writes an empty string when there is no tamed beast, so older beast data under the same
        // key is overwritten.
        string tamedBeastData = string.Empty;
        if (TamedBeast)
        {
            tamedBeastData = TamedBeast.GetSmartAISaveData();
        }
        SaveController.instance.WriteKey(SmartAI.SMART_AI_KEY, tamedBeastData, saveID);
    }

    public void SetTamingBeast(SmartAI beast)
    {
        // Only one beast can be courted at a time. Choosing a different one calls UnLove on the
        // previous beast, and passing the same beast again changes nothing.
        if (_tamingBeast == null)
        {
            _tamingBeast = beast;
        }
        else if (_tamingBeast != beast)
        {
            _tamingBeast.UnLove();
            _tamingBeast = beast;
        }
    }

    private void Eating(int id)
    {
        ItemData itemData = BalanceManager.GetItemData(id);

        // Every score from the item is added to the player's meters, and then one unit is taken
        // from the inventory.
        Eat.CurrentValue += itemData.eatScores;

        Health.CurrentValue += itemData.healthScores;

        Madness.CurrentValue += itemData.MadnessRegen;

        Water.CurrentValue += itemData.waterScores;

        InventoryDB.inventoryDB.RemoveItem(id, 1);

        _playerSignal.Fire("Eat", id.ToString());
    }

    private void Feeding(int id)
    {
        ItemData itemData = BalanceManager.GetItemData(id);
        
        _playerSignal.Fire("Feed", id.ToString());

        BeastHunger.CurrentValue += itemData.eatScores;

        // Assumes a tamed beast exists. An item with negative health scores can kill it, which
        // destroys it right away.
        TamedBeast.Health.CurrentValue += itemData.healthScores;

        if (TamedBeast.Health.CurrentValue <= 0)
            TamedBeast.Destroy();

        InventoryDB.inventoryDB.RemoveItem(id, 1);
    }

    public void SetDefaultPosition()
    {
        // Returns to the point recorded by PlayerStart or, after that, by Sleep.
        transform.position = spawnPlace;
    }

    public void HealUp()
    {
        Debug.Log("Player Heal Up");
        // A negative amount heals: GetDamage subtracts it unreduced, so a maximum of 100 adds 50.
        // No flash or durability loss occurs.
        GetDamage(-Health.MaxValue/2, DamageType.Null, transform.parent);
    }

    public void SetArmorBonuses()
    {
        // Adds the bonuses of every equipped item on top of the current values; SetHealthLevel
        // clears them first so nothing is counted twice.
        foreach (var itemPair in EquipSystem.Instance.equipedItems)
        {
            tempArmorItem = BalanceManager.GetItemData(itemPair.Value);
            Health.MaxValue += tempArmorItem.bonusHp;
            DamageReduce.CurrentValue += tempArmorItem.damageReduce*PERCENT_COEFFICIENT;
            runSpeedAdditive += tempArmorItem.runSpeed;
        }
        EventManager.Instance.UpdateInterfaceArmorIcon(Health.MaxValue > baseMaxHealth);
    }

    public void SetHealthLevel(int health)
    {
        // The maximum, damage reduction and run speed bonus are reset before armour is reapplied,
        // so the bonuses are not added twice on load. Current health is set last so that it can
        // exceed 100 when armour allows it.
        Health.MaxValue = 100;
        DamageReduce.CurrentValue = 0;
        runSpeedAdditive = 0;

        SetArmorBonuses();
        
        Health.CurrentValue = health;

    }

    public void AddArmorBonuses(int id)
    {
        tempArmorItem = BalanceManager.GetItemData(id);

        Health.MaxValue += tempArmorItem.bonusHp;
        // Current health rises by only 2 percent of the bonus; 50 bonus HP raises the maximum by
        // 50 but the current value by 1.
        Health.CurrentValue += tempArmorItem.bonusHp*0.02f;
        DamageReduce.CurrentValue += tempArmorItem.damageReduce*PERCENT_COEFFICIENT;
        runSpeedAdditive += tempArmorItem.runSpeed;

        UpdateArmorHealth();
        EventManager.Instance.UpdateInterfaceArmorIcon(Health.MaxValue > baseMaxHealth);
    }

    public void RemoveArmorBonuses(int id)
    {
        tempArmorItem = BalanceManager.GetItemData(id);

        // Lowers the maximum and reduction but does not take back current health directly.
        Health.MaxValue -= tempArmorItem.bonusHp;
        DamageReduce.CurrentValue -= tempArmorItem.damageReduce*PERCENT_COEFFICIENT;

        runSpeedAdditive -= tempArmorItem.runSpeed;

        UpdateArmorHealth();
        EventManager.Instance.UpdateInterfaceArmorIcon(Health.MaxValue > baseMaxHealth);
    }

    public void UpdateArmorHealth()
    {
        // Fraction of the armour portion of health that remains. With a maximum of 150 and a
        // current value of 125 it is 25 / 50 = 0.5. When the maximum equals the base, the clamped
        // numerator is 0.
        EventManager.Instance.UpdateInterfaceArmorHealth(Mathf.Clamp(Health.CurrentValue - baseMaxHealth, 0, Health.MaxValue - baseMaxHealth) / Mathf.Clamp(Health.MaxValue - baseMaxHealth, 1, Health.MaxValue - baseMaxHealth));
    }

    public void ResetMaxHealth()
    {
        // Only the maximum is reset; current health is left as is.
        Health.MaxValue = baseMaxHealth;
        UpdateArmorHealth();
    }

    public override void GetDamage(float damage, DamageType damageType = DamageType.Null, Transform sender = null, Vector3 hitPoint = new Vector3(), Collider hitCollider = null)
    {
        if (damage > 0)
            IndicateDamage(damage);
        // Heals are applied unchanged, while positive damage first goes through GetReducedDamage.
        Health.CurrentValue -= damage < 0 ? damage : (GetReducedDamage(damage));
            
        EventManager.Instance.UpdateInterfaceHealth(Health.CurrentValue / baseMaxHealth);
        
        // Equipment durability is worn only when this object is tagged "Player".
        if (damage > 0 && gameObject.CompareTag("Player")) EquipSystem.Instance.DisDurability();
        UpdateArmorHealth();

        Destroy();

        // The death event is sent at most once per instance, since the flag is never cleared. A
        // sender's name, with brackets removed, is recorded as the reason.
        if (Health.CurrentValue <= 0 && !_isDeathEventSended)
        {
            _isDeathEventSended = true;
            var customParams = new CustomEventParams();

            string reason = "unknown";
            if (sender != null)
            {
                reason = sender.name.RemoveBracketsInText();
            }

            customParams.AddParam("reason", reason);
            customParams.AddParam("level", GetCurrentLevel());

            DevToDev.Analytics.CustomEvent("Death", customParams);
        }
    }

    public void ChooseTamedBeast(SmartAI tamedBeast)
    {
        _tamedBeast = tamedBeast;

        // A new beast starts fully fed, and clearing the beast empties hunger.
        if (_tamedBeast != null)
            BeastHunger.SetCurrentToMax();
        else
            BeastHunger.CurrentValue = 0;

        if (tamedBeast != null)
        {
            _playerSignal.Fire("Tame", tamedBeast.SourceId.ToString());
            _playerSignal.Fire("Tame"+tamedBeast.SourceId.ToString(), string.Empty);

            var customParams = new CustomEventParams();
            customParams.AddParam("level", GetCurrentLevel());
            // Sends the one-time "tame_dtd" analytics event with the current level.
            var res = new DevToDevOneTimeEvent("tame_dtd",
                "First taming complete", customParams).Send();   
        }

        // The tame event is raised even when the beast is cleared with null.
        EventManager.Instance.RaiseOnTameBeast(_tamedBeast);
    }

    void tamedBeastLogic()
    {
        // Without a tamed beast, madness falls by 2 every tick. A fed beast raises it by 1 per
        // tick, and a beast whose hunger has reached 0 is destroyed on the next tick.
        if (TamedBeast == null)
        {
            Madness.CurrentValue -= 2f;
            BeastHunger.CurrentValue = 0;
        }
        else if (BeastHunger.CurrentValue > 0)
        {
            BeastHunger.CurrentValue -= TamedBeast.Health.MaxValue * _hungerFactor;
            Madness.CurrentValue += 1;
        }
        else
            TamedBeast.Destroy();
    }

    void DismissPet()
    {
        if (_tamedBeast != null)
        {
            // Only destroys the beast; _tamedBeast is not cleared here.
            _tamedBeast.Destroy();
        }
    }
    private void UpdateBars()
    {
        EventManager.Instance.UpdateInterfaceBeastHunger(BeastHunger.Percents);
        // The beast health bar shows 0 when there is no tamed beast.
        EventManager.Instance.UpdateInterfaceBeastHealth(TamedBeast != null ? TamedBeast.Health.Percents : 0); 
        UpdateArmorHealth();
        EventManager.Instance.UpdateInterfaceMadness(Madness.Percents);
        EventManager.Instance.UpdateInterfaceEat(Eat.Percents);
        // The health bar uses base-relative health, but UpdateAllStats receives Health.Percents.
        EventManager.Instance.UpdateInterfaceHealth(Health.CurrentValue/baseMaxHealth);
        EventManager.Instance.UpdateInterfaceWater(Water.Percents);
        EventManager.Instance.UpdateAllStats(Madness.Percents, Eat.Percents, Health.Percents, Water.Percents);
    }

    public string GetStatsShowing(string value)
    {
        switch (value)
        {
            case "Health":
                // Values are truncated, so 73.9 of 100 shows as "73 / 100". The key "Calm" maps to
                // Madness, and any unknown key returns an empty string.
                return ((int) Health.CurrentValue).ToString() + " / " + ((int)Health.MaxValue).ToString();
            case "Calm":
                return ((int) Madness.CurrentValue).ToString() + " / " + ((int)Madness.MaxValue).ToString();
            case "Thirst":
                return ((int) Water.CurrentValue).ToString() + " / " + ((int)Water.MaxValue).ToString();
            case "Hunger":
                return (((int) Eat.CurrentValue).ToString() + " / " + ((int)Eat.MaxValue).ToString());
            default:
                return "";
        }
    }

    public StatsState IsCriticalHealth()
    {
        // For example, 20 health out of 100 is 0.2, which is Low; 5 or less is Critical.
        if (Health.Percents <= 0.05f)
        {
            return StatsState.Critical;
        }
        if (Health.Percents <= 0.25f)
        {
            return StatsState.Low;
        }
        return StatsState.Allright;
    }

    public StatsState IsCriticalFood()
    {
        // Same thresholds as health; for example, 300 food out of 1500 is 0.2, which is Low.
        if (Eat.Percents <= 0.05f)
        {
            return StatsState.Critical;
        }
        if (Eat.Percents <= 0.25f)
        {
            return StatsState.Low;
        }
        return StatsState.Allright;
    }

    public StatsState IsCriticalWater()
    {
        // Same thresholds, using the water meter's Percents.
        if (Water.Percents <= 0.05f)
        {
            return StatsState.Critical;
        }
        if (Water.Percents <= 0.25f)
        {
            return StatsState.Low;
        }
        return StatsState.Allright;
    }

    public StatsState IsCriticalMadness()
    {
        // Uses a 25 percent Low threshold, while madnessLogicValues only starts changing state at
        // 10 percent.
        if (Madness.Percents <= 0.05f)
        {
            return StatsState.Critical;
        }
        if (Madness.Percents <= 0.25f)
        {
            return StatsState.Low;
        }
        return StatsState.Allright;
    }
    public Action<float, float, float, float> _statsSend;

    private List<StatsState> _statsStates = new List<StatsState>();
}
