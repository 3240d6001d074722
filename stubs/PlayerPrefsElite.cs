// Replacement for the PlayerPrefsElite plugin: the same calls kept in plain PlayerPrefs (no encryption or key check);
// a missing key reads 0, a missing array an empty one. Arrays are stored as comma-joined strings.
using System;
using UnityEngine;

public static class PlayerPrefsElite
{
	public static int GetInt(string key) => PlayerPrefs.GetInt(key, 0);
	public static void SetInt(string key, int value, int passcode = 0) => PlayerPrefs.SetInt(key, value);
	public static float GetFloat(string key) => PlayerPrefs.GetFloat(key, 0f);
	public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);

	public static int[] GetIntArray(string key)
	{
		string s = PlayerPrefs.GetString(key, "");
		return s.Length == 0 ? new int[0] : Array.ConvertAll(s.Split(','), int.Parse);
	}

	public static void SetIntArray(string key, int[] value) => PlayerPrefs.SetString(key, string.Join(",", value));
}
