using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

// The player: loads the first scene, runs frames in real time and carries out the commands typed on standard input.
public static class Program
{
	/// <summary>
	/// Filled by the stdin reader thread and drained only by the main loop, so commands always run
	/// between frames on the loop's thread.
	/// </summary>
	static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
	// What the next frames are fed before they run: key releases, touches of a swipe.
	static readonly Queue<Action> frames = new Queue<Action>();
	/// <summary>
	/// Time.time before which no further command is taken; set by wait.
	/// </summary>
	static float waitUntil;
	static bool quit;

	public static int Main(string[] args)
	{
		bool makeLibrary = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length)
				Application.persistentDataPath = args[++i];
			else if (args[i] == "--make-library")
				makeLibrary = true;
		}
		if (makeLibrary)
		{
			MakeLibrary();
			return 0;
		}

		Start();

		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double next = 0;
		while (true)
		{
			// Takes commands only while no queued input is pending and the wait is over. Half a
			// frame of slack lets a wait that ends inside the coming frame count as met: with a
			// FrameTime of 0.02 s, a wait due within 0.01 s is already done. When input has ended
			// and nothing is left, the player quits.
			while (frames.Count == 0 && Time.time + Engine.FrameTime / 2 >= waitUntil && !quit)
			{
				string line;
				if (commands.TryTake(out line))
					Command(line);
				else if (commands.IsCompleted)
					quit = true;
				else
					break;
			}
			// Checked before stepping, so quitting never runs one more frame.
			if (quit)
				return 0;
			// At most one queued action per frame, so a press and its release land on different
			// frames.
			if (frames.Count > 0)
				frames.Dequeue()();
			Engine.Step();
			next += Engine.FrameTime;
			// Paces frames to real time. When behind, the schedule restarts from now instead of
			// running frames back to back to catch up.
			double ahead = next - clock.Elapsed.TotalSeconds;
			if (ahead > 0)
				Thread.Sleep(TimeSpan.FromSeconds(ahead));
			else
				next = clock.Elapsed.TotalSeconds;
		}
	}

	// The player's start on its device: the build's scenes, then the first scene.
	public static void Start()
	{
		// The device the game runs on: its build, Android level, memory and network.
		var activity = new AndroidJavaObject();
		AndroidJavaObject.answers["currentActivity"] = activity;
		AndroidJavaObject.answers["getWindow"] = activity;
		AndroidJavaObject.answers["getDecorView"] = activity;
		AndroidJavaObject.answers["GetBundleVersion"] = "1.0";
		AndroidJavaObject.answers["APIVersion"] = 19;
		// Bytes shifted by 20 give whole megabytes: 157286400 bytes reads "150 MB".
		AndroidJavaObject.answers["UsedRamMemory"] = (Environment.WorkingSet >> 20) + " MB";
		AndroidJavaObject.answers["NetworkType"] = 0;
		AndroidJavaObject.answers["isWifiConnected"] = true;

		Engine.SceneNames = new[] { "Boot", "StartScene", "MainMenuScene", "LevelScene" };
		Engine.SceneBuilder = SceneBuilder.Build;
		Engine.LoadScene("Boot");
	}

	static void Command(string line)
	{
		// A null separator splits on any whitespace; runs of spaces give no empty words.
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		try
		{
			float seconds;
			KeyCode key;
			GameObject target;
			switch (words[0])
			{
			case "wait":
				if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					Console.WriteLine("error: wait SECONDS");
				else
					waitUntil = Time.time + seconds;
				return;
			case "click":
				if ((target = Find(words, 2)) == null)
					return;
				Button button = target.GetComponent<Button>();
				if (button == null)
					Console.WriteLine("error: no button at " + words[1]);
				else if (!button.interactable)
					Console.WriteLine("error: " + words[1] + " is not interactable");
				else
					button.Press();
				return;
			case "toggle":
				if ((target = Find(words, 3)) == null)
					return;
				Toggle toggle = target.GetComponent<Toggle>();
				if (toggle == null || (words[2] != "on" && words[2] != "off"))
					Console.WriteLine("error: toggle PATH on|off, PATH being a toggle");
				else
					toggle.isOn = words[2] == "on";
				return;
			case "key":
				if (words.Length != 2 || !Enum.TryParse(words[1], true, out key))
				{
					Console.WriteLine("error: key KEYCODE");
					return;
				}
				// Down on one frame and up on the next, so the game sees a single press.
				frames.Enqueue(() => Input.SetKey(key, true));
				frames.Enqueue(() => Input.SetKey(key, false));
				return;
			case "swipe":
				// Any other argument count goes through as the empty direction and gets the usage
				// message.
				Swipe(words.Length == 2 ? words[1] : "");
				return;
			case "send":
				if ((target = Find(words, 3)) != null)
					target.SendMessage(words[2]);
				return;
			case "screen":
				PrintScreen();
				return;
			case "quit":
				quit = true;
				return;
			}
			Console.WriteLine("error: unknown command " + words[0]);
		}
		catch (Exception e)
		{
			// As the engine's event system: what the game throws from a click is logged and the game goes on.
			UnityEngine.Debug.LogException(e);
		}
	}

	// A touch from the screen's middle: began, moved and ended over the next frames, then a frame to see the end.
	static void Swipe(string direction)
	{
		Vector2 move;
		switch (direction)
		{
		case "left":
			move = new Vector2(-300f, 0f);
			break;
		case "right":
			move = new Vector2(300f, 0f);
			break;
		case "up":
			move = new Vector2(0f, 300f);
			break;
		case "tap":
			move = Vector2.zero;
			break;
		default:
			Console.WriteLine("error: swipe left|right|up|tap");
			return;
		}
		Vector2 start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
		frames.Enqueue(() => Input.SetTouches(new[] { new Touch { position = start, phase = TouchPhase.Began } }));
		frames.Enqueue(() => Input.SetTouches(new[] { new Touch { position = start + move * 0.5f, phase = TouchPhase.Moved } }));
		frames.Enqueue(() => Input.SetTouches(new[] { new Touch { position = start + move, phase = TouchPhase.Ended } }));
		// An empty step gives the game one frame after Ended before the next command is taken.
		frames.Enqueue(() => { });
	}

	// The active scene object whose hierarchy path is PATH or ends with it; PATH#N is the Nth of those in the scene's order.
	static GameObject Find(string[] words, int count)
	{
		if (words.Length != count)
		{
			Console.WriteLine("error: " + words[0] + " takes " + (count - 1) + " arguments");
			return null;
		}
		string path = words[1].Trim('/');
		int nth = 1;
		// mark > 0 keeps a leading # as part of the name. TryParse leaves 0 on failure, hence the
		// reset to 1, and the whole text stays the path.
		int mark = path.LastIndexOf('#');
		if (mark > 0 && int.TryParse(path.Substring(mark + 1), out nth))
			path = path.Substring(0, mark);
		else
			nth = 1;
		// FindObjectsOfType returns active objects only, so inactive ones are never found.
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			string full = PathOf(t);
			// Matches whole trailing segments: "B/C" finds "A/B/C" but not "A/XB/C". Counting down
			// returns the Nth match; #0 or a negative N never matches.
			if ((full == path || full.EndsWith("/" + path)) && --nth == 0)
				return t.gameObject;
		}
		Console.WriteLine("error: no active object at " + words[1]);
		return null;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
	}

	// The scene's name and the active objects under its canvases, with their texts, buttons, toggles and images.
	static void PrintScreen()
	{
		var text = new StringBuilder("scene " + Engine.CurrentScene + "\n");
		// Only root canvases start a tree; nested canvases are printed inside their parent's tree,
		// not twice.
		foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
			if (canvas.transform.parent == null || canvas.transform.parent.gameObject.GetComponentInParent<Canvas>() == null)
				Describe(canvas.transform, 0, text);
		Console.Write(text);
	}

	static void Describe(Transform t, int depth, StringBuilder text)
	{
		// An inactive object hides its whole subtree.
		if (!t.gameObject.activeInHierarchy)
			return;
		text.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
		Text label = t.GetComponent<Text>();
		if (label != null)
			text.Append(" \"").Append(label.text).Append("\"");
		Button button = t.GetComponent<Button>();
		if (button != null)
			text.Append(button.interactable ? " [button]" : " [button, not interactable]");
		Toggle toggle = t.GetComponent<Toggle>();
		if (toggle != null)
			text.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
		Image image = t.GetComponent<Image>();
		if (image != null && image.sprite != null)
			text.Append(" [image ").Append(image.sprite.name).Append("]");
		// A fill is printed only when below full.
		if (image != null && image.fillAmount < 1f)
			text.Append(" [fill ").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)).Append("]");
		text.Append("\n");
		foreach (Transform child in t)
			Describe(child, depth + 1, text);
	}

	// Builds the bundled library, StreamingAssets/Library_and.unity3d, from the library data in Assets/Library with
	// the game's own loader: the library asset and a localization per language.
	static void MakeLibrary()
	{
		string folder = Path.Combine(Application.dataPath, "Library");
		JToken source = JToken.Parse(File.ReadAllText(Path.Combine(folder, "library.json")));
		var assets = new List<UnityEngine.Object>();
		var names = new List<string>();
		LibraryAsset library = null;
		// Localizations go in language order, the library is loaded once within the English pass,
		// and it is appended last; names stays parallel to assets.
		foreach (string language in LocalizationLibrary.AVAILABLE_LANGUAGES)
		{
			// library.json's own titles are English; the other locales translate them.
			LibraryLoader.LoadLocalization(JToken.Parse(File.ReadAllText(Path.Combine(folder, "locale_" + language + ".json"))), localization =>
			{
				if (language == "en")
					LibraryLoader.LoadLibrary(source, loaded => library = loaded);
				assets.Add(localization);
				names.Add("LocalizationLibrary_" + language);
			});
		}
		assets.Add(library);
		names.Add("LibraryAsset");
		Directory.CreateDirectory(Application.streamingAssetsPath);
		UnityEditor.BuildPipeline.BuildAssetBundleExplicitAssetNames(assets.ToArray(), names.ToArray(), Path.Combine(Application.streamingAssetsPath, "Library_and.unity3d"));
	}
}
