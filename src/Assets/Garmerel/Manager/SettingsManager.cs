/*
 * Stores settings in PlayerPrefs as strings keyed by the SETTINGS member names; when a setting is
 * unset, reads fall back to a default chosen per setting.
 */
using UnityEngine;

// The player's settings, kept in PlayerPrefs
public static class SettingsManager
{
	public enum SETTINGS
	{
		platform,
		id,
		lang,
		isAuthorized,
		libraryVersion,
		musicEnabled,
		soundEnabled
	}

	public static bool isAuthorized
	{
		get
		{
			// Only the exact string "true" counts; since the default is empty, an unset value
			// reads as false.
			return GetSettingValue(SETTINGS.isAuthorized) == "true";
		}
	}

	public static string GetSettingValue(SETTINGS setting)
	{
		// The key is the enum member's name, for example "musicEnabled".
		return PlayerPrefs.GetString(setting.ToString(), GetDefaultValue(setting));
	}

	public static void SetSettingValue(SETTINGS setting, string value)
	{
		PlayerPrefs.SetString(setting.ToString(), value);
		// Saves after each write, not in batches.
		PlayerPrefs.Save();
	}

	public static bool IsMusicEnable()
	{
		// Music and sound use "1" and "0"; both default to "1", so they count as on until set.
		return GetSettingValue(SETTINGS.musicEnabled) == "1";
	}

	public static bool IsSoundEnable()
	{
		return GetSettingValue(SETTINGS.soundEnabled) == "1";
	}

	public static void SetMusic(bool enabled)
	{
		SetSettingValue(SETTINGS.musicEnabled, enabled ? "1" : "0");
	}

	public static void SetSound(bool enabled)
	{
		SetSettingValue(SETTINGS.soundEnabled, enabled ? "1" : "0");
	}

	private static string GetDefaultValue(SETTINGS setting)
	{
		switch (setting)
		{
		case SETTINGS.platform:
			return "local";
		case SETTINGS.lang:
			return LocalizationLibrary.GetApplicationSystemLanguage();
		case SETTINGS.musicEnabled:
		case SETTINGS.soundEnabled:
			return "1";
		default:
			// id, isAuthorized and libraryVersion fall here and default to the empty string.
			return string.Empty;
		}
	}
}
