/*
 * Stores string, int and float values in Unity PlayerPrefs along with a hash of each value, and on
 * read falls back to the default when the stored hash no longer matches. Each setter writes the
 * value under its key, then writes the value's hash under a second key built from the hash of
 * CHECKSUM plus that key. Each getter rebuilds that second key, reads the hash and compares it
 * with the hash of the value it read.
 */
using UnityEngine;

public static class SafePlayerPrefs
{
	public const string CHECH_SUM_KEY = "CHECKSUM";

	public static int GenerateChecksum(string keyValue)
	{
		return keyValue.GetHashCode();
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);

		// Prefixing the key gives each value its own check entry, so it never overwrites the value
		// itself.
		var chechSum = (CHECH_SUM_KEY + key).GetHashCode();
        PlayerPrefs.SetString(chechSum.ToString(), value.GetHashCode().ToString());
    }

    public static string GetString(string key, string defaultValue = "")
	{
		string result = defaultValue;
		result = PlayerPrefs.GetString(key, defaultValue);

        var chechSum = (CHECH_SUM_KEY + key).GetHashCode();
        string modifierHashCode = PlayerPrefs.GetString(chechSum.ToString(), defaultValue);

        // A missing check entry reads back as defaultValue, so values saved without these setters
        // skip the comparison and are returned as stored.
        if (modifierHashCode != defaultValue	&& result.GetHashCode().ToString() != modifierHashCode)
		{
            Debug.LogError(key + " Has Been Modified");
            result = defaultValue;
		}

		return result;
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);

        var chechSum = (CHECH_SUM_KEY + key).GetHashCode();
        PlayerPrefs.SetInt(chechSum.ToString(), value.GetHashCode());
    }

	public static int GetInt(string key, int defaultValue = 0)
	{
		int result = defaultValue;
		result = PlayerPrefs.GetInt(key, defaultValue);

		var chechSum = (CHECH_SUM_KEY + key).GetHashCode();
        int modifierHashCode = PlayerPrefs.GetInt(chechSum.ToString(), defaultValue);

		// An int's hash is the int itself, so SetInt("lives", 3) stores 3 under both keys and the
		// check passes.
		if (modifierHashCode != defaultValue && result.GetHashCode() != modifierHashCode)
		{
            Debug.LogError(key + " Has Been Modified");
            result = defaultValue;
		}

		return result;
	}

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);

        var chechSum = (CHECH_SUM_KEY + key).GetHashCode();
        // The int hash is stored as a float, and the float getter casts its hash the same way
        // before comparing.
        PlayerPrefs.SetFloat(chechSum.ToString(), value.GetHashCode());
    }

    public static float GetInt(string key, float defaultValue = 0)
    {
        float result = defaultValue;
        result = PlayerPrefs.GetFloat(key, defaultValue);

        var chechSum = (CHECH_SUM_KEY + key).GetHashCode();
        float modifierHashCode = PlayerPrefs.GetFloat(chechSum.ToString(), defaultValue);

        if (modifierHashCode != defaultValue	&& (float)result.GetHashCode() != modifierHashCode)
        {
            Debug.LogError(key + " Has Been Modified");
            result = defaultValue;
        }

        return result;
    }
}
