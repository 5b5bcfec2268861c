using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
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
		// The proxy and certificate settings ./play gives the game, made before the game's first request.
		static TestGame()
		{
			// Reading Port runs TestServer's static constructor, which sets the proxy and
			// certificate variables before the game's first request.
			TestServer.Port.ToString();
		}

		public static string NewDataFolder()
		{
			// A new GUID per folder keeps saves from leaking between tests.
			string folder = Path.Combine(Path.GetTempPath(), "barunner-tests", Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = folder;
			return folder;
		}

		static void Restart()
		{
			Engine.Reset();
			// Every UserData field goes back to its default, so value types get zero values and
			// references get null.
			foreach (FieldInfo field in typeof(UserData).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				field.SetValue(UserData.instance, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			NewsManager.instance.Load(null);
			FriendsManager.SetFriends(new System.Collections.Generic.List<Newtonsoft.Json.Linq.JToken>());
			FB.Logout();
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
			// Init runs only after the library has loaded.
			UserData.instance.Init();
		}

		// The player started as the host starts it, up to the start screen; the same folder again is a second start.
		public static void Boot(string folder = null, bool online = false)
		{
			// A stopped server makes the game offline, because the proxy refuses.
			if (online)
				TestServer.Start();
			else
				TestServer.Stop();
			Restart();
			// A null folder means a first start; passing a folder means a restart on it.
			if (folder == null)
				NewDataFolder();
			else
				Application.persistentDataPath = folder;
			Program.Start();
			RunUntil(() => Engine.CurrentScene == "StartScene");
		}

		public static void RunUntil(Func<bool> condition, float seconds = 20f)
		{
			// The deadline uses wall-clock time, not game time.
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Engine.Step();
			}
			// Exceptions thrown during frames fail the test once the condition holds.
			Assert.Empty(Engine.Exceptions);
		}

		// The active object at a path under the scene's roots, or its tail.
		public static GameObject Find(string path)
		{
			// Matches on the path's tail, takes the first match, and returns null when nothing
			// matches.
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
			// Exceptions from the click's handlers surface here.
			Assert.Empty(Engine.Exceptions);
		}

		public static string TextAt(string path)
		{
			// A missing object throws instead of returning null.
			return Find(path).GetComponent<Text>().text;
		}
	}

	// The game server stand-in on a loopback port for the whole run, reached through the proxy settings as ./play
	// sets them. While it is stopped the game is offline: the proxy refuses.
	public static class TestServer
	{
		public static readonly int Port;
		public static readonly string data = Path.Combine(Path.GetTempPath(), "barunner-tests", "server-" + Guid.NewGuid().ToString("N"));
		static Process process;

		[System.Runtime.InteropServices.DllImport("libc")]
		static extern int setenv(string name, string value, int overwrite);

		static TestServer()
		{
			// Port 0 asks the system for a free port, which is released and then handed to the
			// server.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			Port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			string root = Path.GetFullPath(Path.Combine(Application.dataPath, "..", ".."));
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
			Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:" + Port);
			// Read by the native TLS library, which sees only the process's own environment.
			setenv("SSL_CERT_FILE", Path.Combine(data, "ca.crt"), 1);
			Environment.SetEnvironmentVariable("FB_TEST_ACCOUNT", Path.Combine(root, "stubs", "GameServer", "seed", "fb_test_account.json"));
			// The server process is killed when the test run exits.
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => Stop();
		}

		public static void Start()
		{
			// Starting again while the server runs does nothing.
			if (process != null)
				return;
			string server = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "..", "stubs", "GameServer", "bin", "Debug", "net10.0", "GameServer.dll"));
			process = Process.Start(new ProcessStartInfo("dotnet", "\"" + server + "\" " + Port + " \"" + data + "\"") { RedirectStandardOutput = true });
			string line;
			// Blocks until the server prints a line starting with "listening", or its output ends.
			while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening"))
			{
			}
		}

		public static void Stop()
		{
			if (process == null)
				return;
			process.Kill();
			// Waits for the process to exit before clearing the handle, so a later Start gets a
			// new one.
			process.WaitForExit();
			process = null;
		}
	}
}
