using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// A fresh start of the game's own objects: a new data folder, the frame loop cleared, and the library
	// loaded by LibraryManager from the bundled StreamingAssets library, as the boot does.
	public static class TestGame
	{
		public static string NewDataFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "barunner-tests", Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = folder;
			return folder;
		}

		public static void StartWithLibrary()
		{
			Engine.Reset();
			NewDataFolder();
			new GameObject("QuestManager").AddComponent<QuestManager>();
			bool loaded = false;
			new GameObject("LibraryManager").AddComponent<LibraryManager>().CreateLibrary(() => loaded = true);
			RunUntil(() => loaded);
			UserData.instance.Init();
		}

		public static void RunUntil(Func<bool> condition, float seconds = 10f)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Engine.Step();
			}
		}
	}
}
