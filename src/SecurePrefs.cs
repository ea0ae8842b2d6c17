/*
 * Each setter writes the value to PlayerPrefs and also writes a check string under the key plus
 * "_chk": 16 hex digits from the first 8 bytes of a SHA-256 over the salt, a type letter, the key
 * and the value's text. Each getter recomputes that string from the stored value and returns the
 * caller's default when the key is absent or the check does not match. A value written straight
 * through PlayerPrefs, or read under another type letter, fails the check. So the check entry must
 * always be written and deleted together with its value, as DeleteKey does.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// PlayerPrefs with a check value kept beside each key, so that a value edited outside the game
/// reads as absent and the caller's default comes back.
/// </summary>
public static class SecurePrefs
{
	private const string CHECK_SUFFIX = "_chk";
	private const string SALT = "SecurePrefs";

	#region Get
	public static int GetInt(string key, int defaultValue)
	{
		// The first read, with 0 as its default, gives the text that was hashed. When that text
		// checks out, the second read returns the same stored value, so the caller's default
		// appears only for a missing or failing entry.
		return IsValid(key, "i", PlayerPrefs.GetInt(key, 0).ToString()) ? PlayerPrefs.GetInt(key, defaultValue) : defaultValue;
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return IsValid(key, "f", FloatToString(PlayerPrefs.GetFloat(key, 0f))) ? PlayerPrefs.GetFloat(key, defaultValue) : defaultValue;
	}

	public static string GetString(string key, string defaultValue)
	{
		return IsValid(key, "s", PlayerPrefs.GetString(key, string.Empty)) ? PlayerPrefs.GetString(key, defaultValue) : defaultValue;
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key) && PlayerPrefs.HasKey(key + CHECK_SUFFIX);
	}
	#endregion

	#region Set
	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString(key + CHECK_SUFFIX, Check(key, "i", value.ToString()));
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.SetString(key + CHECK_SUFFIX, Check(key, "f", FloatToString(value)));
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + CHECK_SUFFIX, Check(key, "s", value));
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey(key + CHECK_SUFFIX);
	}
	#endregion

	#region Check
	private static bool IsValid(string key, string type, string value)
	{
		return PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key + CHECK_SUFFIX, string.Empty) == Check(key, type, value);
	}

	private static string Check(string key, string type, string value)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(SALT + "|" + type + "|" + key + "|" + value));
		// 8 bytes give 16 hex digits, which is the text stored under the check key.
		return System.Convert.ToHexString(hash, 0, 8);
	}

	private static string FloatToString(float value)
	{
		// The round-trip format in the invariant culture gives the same text for the same float on
		// every machine, so its check string matches when read back.
		return value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
	}
	#endregion
}
