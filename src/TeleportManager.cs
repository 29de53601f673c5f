using System;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// Keeps when teleporting becomes available again, on the game timer (SunController), and keeps
/// it in the save slot.
/// </summary>
public class TeleportManager : Singleton<TeleportManager>
{
    private const string UNLOCK_TIME_KEY = "TELEPORT_UNLOCK_TIME";

    private DateTime _unlockTime;

    /// <summary>
    /// The game timer moment teleporting unlocks; default (already unlocked) until set.
    /// </summary>
    public DateTime UnlockTime
    {
        get { return _unlockTime; }
        set { _unlockTime = value; }
    }

    public bool IsUnlocked
    {
        get { return SunController.Instance.CompareTimer(_unlockTime); }
    }

    void OnEnable()
    {
        SaveController.onSaveID += SaveUnlockTime;
    }

    void OnDisable()
    {
        SaveController.onSaveID -= SaveUnlockTime;
    }

    /// <summary>
    /// Reads the unlock moment from the save slot; a slot without one leaves teleporting unlocked.
    /// </summary>
    public void LoadUnlockTime(int saveID)
    {
        var ticks = SaveController.GetKey<long>(UNLOCK_TIME_KEY, saveID);
        _unlockTime = ticks > 0 ? new DateTime(ticks) : default(DateTime);
    }

    private void SaveUnlockTime(int saveID)
    {
        // Raised after the slot's keys are written, so the keys file exists.
        SaveController.instance.WriteKey(UNLOCK_TIME_KEY, _unlockTime.Ticks, saveID);
    }
}
