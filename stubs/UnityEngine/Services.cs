// Stands in for the Unity engine: Time, Application, Debug, PlayerPrefs, ScriptableObject and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Time's clocks can be set only inside this assembly, PlayerPrefs reloads its JSON file
	/// whenever persistentDataPath names another folder, and each Debug log call prints to the
	/// console and then raises Application.logMessageReceived with the same text and type.
	/// </summary>
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Application
	{
		static string dataFolder;
		static string persistentFolder = Path.Combine(Path.GetTempPath(), "UnityPersistentData");

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		// The game's Assets folder: src/Assets above the running program, as the player's data folder.
		public static string dataPath
		{
			get
			{
				if (dataFolder == null)
				{
					dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
					for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
						if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
						{
							dataFolder = Path.Combine(dir.FullName, "src", "Assets");
							break;
						}
				}
				return dataFolder;
			}
			set { dataFolder = value; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		// Set by the host (--data): where the game keeps its files and PlayerPrefs.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistentFolder);
				return persistentFolder;
			}
			set { persistentFolder = Path.GetFullPath(value); }
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				string culture = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				SystemLanguage language;
				return Enum.TryParse(culture, out language) ? language : (CultureInfo.CurrentUICulture.Name == "" ? SystemLanguage.English : SystemLanguage.Unknown);
			}
		}

		public static int loadedLevel
		{
			get { return Array.IndexOf(Engine.SceneNames, Engine.CurrentScene); }
		}

		public static string loadedLevelName
		{
			get { return Engine.CurrentScene; }
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestScene(name);
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestScene(Engine.SceneNames[index]);
		}

		/// <summary>
		/// Only logs the URL here, while Unity opens it in the device's browser or handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		internal static void Logged(string message, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
				logMessageReceived(message, stackTrace, type);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// A settable field that starts true here, while in Unity it is a read-only value that is
		/// false in a release player.
		/// </summary>
		public static bool isDebugBuild = true;
		public static bool developerConsoleVisible { get; set; }

		static void Write(object message, LogType type, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Logged(text, stackTrace, type);
		}

		public static void Log(object message)
		{
			Write(message, LogType.Log);
		}

		public static void Log(object message, Object context)
		{
			Write(message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error);
		}

		public static void LogError(object message, Object context)
		{
			Write(message, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);
		}

		// Lines and breaks are editor tools: the player shows nothing.
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
		{
		}

		public static void Break()
		{
		}
	}

	// Kept in PlayerPrefs.json in persistentDataPath, written as each value is set.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values == null || loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is long ? (int)(long)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, (long)value);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is double ? (float)(double)value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, (double)value);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(Values));
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (method != null)
					method.Invoke(instance, null);
			}
			return instance;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type type in assembly.GetExportedTypes())
					if (type.Name == className && typeof(ScriptableObject).IsAssignableFrom(type))
						return CreateInstance(type);
			Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			m_Type2 = requiredComponent3;
		}
	}
}
