using System;
using System.Collections;
using System.Collections.Generic;
using GameEvents;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The game clock. It keeps two times:
/// - the day time, 0..DAY_LENGTH in hundredths of an hour (1830 is 18:30), which turns the sun,
///   decides night and wraps at midnight (raising the day change);
/// - the game timer, seconds of play since the game began, that item recovery timers run on.
///   Sleeping skips both forward.
/// Both advance with scaled Time in Update, so a zero time scale pauses them.
/// </summary>
public class SunController : Singleton<SunController>
{
    public const float DAY_LENGTH = 2400f;
    /// <summary>Night lasts from 22:00 to 06:00, so one sleep (8 hours) always ends it.</summary>
    public const float NIGHT_START = 2200f;
    public const float NIGHT_END = 600f;
    private const string GAME_TIMER_KEY = "GAME_TIMER";
    private static readonly DateTime TIMER_EPOCH = new DateTime(2000, 1, 1);

    private static float _dayTime = 800f;

    [Tooltip("Day time a new game starts at (800 is 08:00).")]
    [SerializeField] private float _startDayTime = 800f;
    [Tooltip("Day time units per second of play (1: a day lasts 40 minutes).")]
    [SerializeField] private float _daySpeed = 1f;
    [Tooltip("Light or object turned with the day: at the horizon at 06:00 and 18:00.")]
    [SerializeField] private Transform _sun;

    private double _timerSeconds;

    #region Static

    /// <summary>
    /// Sets the engine time scale now (0 pauses the game and the clock).
    /// </summary>
    public static void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
    }

    /// <summary>
    /// Sets the engine time scale after a delay in real seconds; 0 sets it now.
    /// </summary>
    public static void SetTimeScale(float timeScale, int delay)
    {
        if (delay <= 0)
        {
            SetTimeScale(timeScale);
            return;
        }
        Instance.StartCoroutine(SetTimeScaleLater(timeScale, delay));
    }

    private static IEnumerator SetTimeScaleLater(float timeScale, int delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        SetTimeScale(timeScale);
    }

    public static float GetDayTime()
    {
        return _dayTime;
    }

    public static bool IsNight
    {
        get { return _dayTime >= NIGHT_START || _dayTime < NIGHT_END; }
    }

    #endregion

    #region Day time

    public override void Awake()
    {
        base.Awake();
        _dayTime = Wrap(_startDayTime);
        _timerSeconds = 0;
    }

    void Update()
    {
        var delta = Time.deltaTime;
        if (delta <= 0)
            return;
        _timerSeconds += delta;
        CurrentDayTime += delta * _daySpeed;
    }

    /// <summary>
    /// The day time; setting it wraps into one day, and passing midnight raises the day change.
    /// </summary>
    public float CurrentDayTime
    {
        get { return _dayTime; }
        set
        {
            var newDay = value >= DAY_LENGTH;
            _dayTime = Wrap(value);
            ApplySun();
            if (newDay)
                EventManager.Instance.OnDayChange();
        }
    }

    /// <summary>
    /// Sets the day time as loaded from a save, without a day change.
    /// </summary>
    public void SetDayTime(float dayTime)
    {
        _dayTime = Wrap(dayTime);
        ApplySun();
    }

    private static float Wrap(float dayTime)
    {
        dayTime %= DAY_LENGTH;
        return dayTime < 0 ? dayTime + DAY_LENGTH : dayTime;
    }

    private void ApplySun()
    {
        // 0 degrees at midnight, 90 at 06:00, 180 at noon: the HUD clock turns with it.
        var angle = _dayTime / DAY_LENGTH * 360f;
        if (_sun != null)
            _sun.localEulerAngles = new Vector3(angle - 90f, _sun.localEulerAngles.y, 0f);
        EventManager.Instance.UpdateInterfaceTime(angle);
    }

    #endregion

    #region Game timer

    public DateTime GameTimerNow
    {
        get { return TIMER_EPOCH.AddSeconds(_timerSeconds); }
    }

    /// <summary>
    /// Moves the game timer on by the time of the given day-time units (sleeping), so running
    /// timers end sooner. The day time itself is set by the caller.
    /// </summary>
    public void SkipTime(float dayTimeUnits)
    {
        if (dayTimeUnits <= 0)
            return;
        _timerSeconds += _daySpeed > 0 ? dayTimeUnits / _daySpeed : dayTimeUnits;
    }

    /// <summary>
    /// The game timer moment the given seconds from now.
    /// </summary>
    public DateTime GetGameTimerTime(float seconds)
    {
        return GameTimerNow.AddSeconds(seconds);
    }

    /// <summary>
    /// Time left until the game timer reaches the moment; zero once it has.
    /// </summary>
    public TimeSpan GetRealRemainedTimerTime(DateTime time)
    {
        var left = time - GameTimerNow;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    /// <summary>
    /// True once the game timer has reached the moment (always for a default DateTime).
    /// </summary>
    public bool CompareTimer(DateTime time)
    {
        return GameTimerNow >= time;
    }

    /// <summary>
    /// Reads the game timer from the save slot; a slot without it starts at zero.
    /// </summary>
    public void LoadDateTime(int saveID)
    {
        _timerSeconds = Math.Max(0f, SaveController.GetKey<float>(GAME_TIMER_KEY, saveID));
    }

    /// <summary>
    /// Writes the game timer to the save slot (creating the slot's keys file if needed).
    /// </summary>
    public void OnSaveDateTime(int saveID)
    {
        SaveController.WriteKey(new Dictionary<string, float> { { GAME_TIMER_KEY, (float)_timerSeconds } }, saveID);
    }

    #endregion
}
