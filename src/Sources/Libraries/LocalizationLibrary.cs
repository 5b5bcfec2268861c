/*
 * ScriptableObject holding the localized strings as a serializable string-to-string dictionary.
 * Init publishes it as the static instance and Clear drops that reference. The LocalizationDict
 * namespace supplies the concrete, non-generic dictionary and pair subclasses of the generic
 * serializable bases.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LocalizationDict;

[System.Serializable]
public class LocalizationLibrary : ScriptableObject
{
	private static LocalizationLibrary _instance;

	public static string DEFAULT_LANGUAGE = "ru";
	public static List<string> AVAILABLE_LANGUAGES = new List<string>() { "ru", "en" };

	[SerializeField]
	public int version;
	[SerializeField]
	public StringStringDict dict = new StringStringDict();

	public static LocalizationLibrary instance {
		get {
			return _instance;
		}
	}

	public void Init()
	{
		_instance = this;
	}

	public void Clear()
	{
		_instance = null;
	}

	public static string GetApplicationSystemLanguage()
	{
		// Belarusian, Russian and Ukrainian systems map to "ru" and every other language maps to
		// "en"; both codes are listed in AVAILABLE_LANGUAGES.
		switch (Application.systemLanguage) 
		{ 
		case SystemLanguage.Belarusian: 
		case SystemLanguage.Russian: 
		case SystemLanguage.Ukrainian: 
			return "ru"; 
		default: 
			return "en";
		}
	}
}

namespace LocalizationDict
{
	[Serializable]
	public class StringStringDict : SerializeDictionary<string , string , StringStringPair> 
	{
		public void Set(string key, string value)
		{
			Set(new StringStringPair(key, value));
		}
	}
	
	[Serializable]
	public class StringStringPair : SerializeKeyAndValue<string , string>
	{
		public StringStringPair(string key, string value) : base(key, value) {}
	}
}
