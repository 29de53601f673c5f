/*
 * Keeps currency balances in SafePlayerPrefs, keyed by currency code. Spend and AddCurrency change
 * a balance and raise OnCurrencyChanged with that code. Gold changes also raise the legacy
 * OnGoldChanged event. The obsolete Gold, CanBuy and Buy members wrap the gold code.
 */
using GALMEZA;
using GALMEZA.Services;
using System;
using UnityEngine;

public static class Wallet
{
    /// <summary>
    /// These codes serve as storage keys and as the argument passed to OnCurrencyChanged.
    /// </summary>
    public const string GOLD_PREFS_NAME = "GOLD";
    public const string SOFT_PREFS_NAME = "SOFT";

    private const int DEFAULT_VALUE_PRO = 500;
    private const int DEFAULT_VALUE = 0;

    [System.Obsolete("Use OnCurrencyChanged")]
    public static event Action OnGoldChanged = () => {};
    /// <summary>
    /// Empty default handlers let both events be invoked without null checks.
    /// </summary>
    public static event Action<string> OnCurrencyChanged = ( currencyCode ) => { };

    [System.Obsolete("Use GetCurrency")]
    public static int Gold
    {
        get{ return SafePlayerPrefs.GetInt(GOLD_PREFS_NAME, DEFAULT_VALUE); }
        private set {
                        // Negative values are clamped to 0 before storing.
                        SafePlayerPrefs.SetInt(GOLD_PREFS_NAME, Mathf.Clamp (value, 0, Int32.MaxValue));
                        Save();
                        RaiseOnGoldChanged();
                    }
    }

    private static void RaiseOnGoldChanged()
    {
        OnGoldChanged();
    }

    [Obsolete("REMOVED Spend() returns this")]
    public static bool CanBuy (int cost)
	{
		return Gold >= cost;
	}

    [Obsolete("Use Spend")]
    public static bool Buy (int cost)
    {
        return Spend(GOLD_PREFS_NAME, cost);
    }

    public static bool Spend (string currencyCode, int value)
    {
        int currentCurrencyValue = GetCurrency(currencyCode);
        // With a balance of 30, spending 50 returns false and changes nothing. Spending 20 stores
        // 10 and raises the event.
        var buyResult = currentCurrencyValue >= value;

        if (buyResult == true)
        {
            currentCurrencyValue -= value;
            SafePlayerPrefs.SetInt(currencyCode, currentCurrencyValue);
            RaiseOnCurrencyChanged(currencyCode);
        }

        return buyResult;
    }    

    public static void AddCurrency(string currencyCode, int value)
    {
        Debug.Log(" ##### Value " + value); 
        // Zero or negative amounts are ignored, and no event is raised for them.
        if (value <= 0)
            return;
        int currentCurrencyValue = GetCurrency(currencyCode) + value;
        Debug.Log(" ##### Get Currency " + GetCurrency(currencyCode));
        SafePlayerPrefs.SetInt (currencyCode, currentCurrencyValue);
        RaiseOnCurrencyChanged(currencyCode);
        Debug.Log(" ##### Event Done ");
    }

    public static int GetCurrency(string currencyCode)
    {
        // A currency that has never been stored reads as 0.
        return SafePlayerPrefs.GetInt(currencyCode, DEFAULT_VALUE);
    }

    public static void RaiseOnCurrencyChanged(string currencyCode)
    {
        OnCurrencyChanged(currencyCode);
        // Gold also fires the legacy event, so older subscribers still update.
        if (currencyCode == GOLD_PREFS_NAME) RaiseOnGoldChanged();
    }
	
    static void Save ()
    {
	
    }

    static void SaveToGoogleCloud ()
	{
		
	}
}
