using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// A fresh start of the game: a new data folder, the frame loop cleared, and the user a process starts with.
	public static class TestGame
	{
		public static string NewDataFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "barunner-tests", Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = folder;
			return folder;
		}

		static void Restart()
		{
			Engine.Reset();
			foreach (FieldInfo field in typeof(UserData).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				field.SetValue(UserData.instance, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		}

		// The library loaded by LibraryManager from the bundled StreamingAssets library, as the boot does.
		public static void StartWithLibrary()
		{
			Restart();
			NewDataFolder();
			new GameObject("QuestManager").AddComponent<QuestManager>();
			bool loaded = false;
			new GameObject("LibraryManager").AddComponent<LibraryManager>().CreateLibrary(() => loaded = true);
			RunUntil(() => loaded);
			UserData.instance.Init();
		}

		// The player started as the host starts it, up to the start screen; the same folder again is a second start.
		public static void Boot(string folder = null)
		{
			Restart();
			if (folder == null)
				NewDataFolder();
			else
				Application.persistentDataPath = folder;
			Program.Start();
			RunUntil(() => Engine.CurrentScene == "StartScene");
		}

		public static void RunUntil(Func<bool> condition, float seconds = 20f)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Engine.Step();
			}
			Assert.Empty(Engine.Exceptions);
		}

		// The active object at a path under the scene's roots, or its tail.
		public static GameObject Find(string path)
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(go => PathOf(go.transform).EndsWith(path));
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? "/" + t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
		}

		public static void Click(string path)
		{
			GameObject go = Find(path);
			Assert.True(go != null, "no " + path);
			go.GetComponent<Button>().Press();
			Engine.Run(1f);
			Assert.Empty(Engine.Exceptions);
		}

		public static string TextAt(string path)
		{
			return Find(path).GetComponent<Text>().text;
		}
	}
}
