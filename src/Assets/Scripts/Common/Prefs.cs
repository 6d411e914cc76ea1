/*
 * Typed wrappers over PlayerPrefs, keyed by PrefsKeys member names; booleans are stored as 1 or 0,
 * and any nonzero value reads as true. Initialize writes defaults for three settings only where
 * nothing is stored yet.
 */
using UnityEngine;

public static class Prefs
{
	public static void Initialize()
	{
		SetDefault(PrefsKeys.SettingSFX, 1);
		SetDefault(PrefsKeys.Vibrate, 0);
		SetDefault(PrefsKeys.ReviewPopupShowCount, 0);
	}

	static void SetDefault(PrefsKeys key, int value)
	{
		// -1 marks a missing key, so a stored -1 would also be replaced.
		if (PlayerPrefs.GetInt(key.ToString(), -1) == -1)
		{
			PlayerPrefs.SetInt(key.ToString(), value);
		}
	}

	public static bool GetBoolean(PrefsKeys key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key.ToString(), defaultValue ? 1 : 0) != 0;
	}

	public static void SetBoolean(PrefsKeys key, bool value)
	{
		PlayerPrefs.SetInt(key.ToString(), value ? 1 : 0);
	}

	public static int GetInt(PrefsKeys key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key.ToString(), defaultValue);
	}

	public static void SetInt(PrefsKeys key, int value)
	{
		PlayerPrefs.SetInt(key.ToString(), value);
	}

	public static string GetString(PrefsKeys key, string defaultValue)
	{
		return PlayerPrefs.GetString(key.ToString(), defaultValue);
	}

	public static void SetString(PrefsKeys key, string value)
	{
		PlayerPrefs.SetString(key.ToString(), value);
	}
}
