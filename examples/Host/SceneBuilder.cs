/*
 * Builds a scene's objects in code from its name: Build hands "Boot", "StartScene",
 * "MainMenuScene" and "LevelScene" to their builders, and any other name builds nothing.
 * MainCamera, Canvas, UI, Clip, Controller and Set are shared with the menu, level and prefab
 * builders. Boot creates the loading screen, then the manager objects, several of them carrying
 * DontDestroyOnLoad. StartScene adds the start UI and then, through Prefabs.AddDelegates, the
 * window and panel prefabs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// The game's scenes as their scene files hold them: each object with the game's components and what the inspector sets.
// Fields left out are wired by name to the object's children, as the engine does for a scene.
public static class SceneBuilder
{
	public static void Build(string scene)
	{
		switch (scene)
		{
		case "Boot":
			Boot();
			break;
		case "StartScene":
			StartScene();
			break;
		case "MainMenuScene":
			MenuScene.Build();
			break;
		case "LevelScene":
			LevelScene.Build();
			break;
		}
	}

	// The loading screen and the objects that live through every scene.
	static void Boot()
	{
		MainCamera();

		GameObject canvas = Canvas();
		canvas.AddComponent<LoadScene>();
		Text title = UI("loadingTitle", canvas.transform, typeof(Text)).GetComponent<Text>();
		title.text = "Loading";
		GameObject bar = UI("loadingAnimator", canvas.transform, typeof(Animator), typeof(LoadingBar));
		// Loading loops with a one-second length; LoadScene plays once and its end event calls
		// LoadStartScene at 0.5 seconds.
		bar.GetComponent<Animator>().runtimeAnimatorController = Controller(Clip("Loading", 1f, WrapMode.Loop), Clip("LoadScene", 0.5f, WrapMode.Once, "LoadStartScene"));
		UI("progress", bar.transform, typeof(Image));
		UI("progressText", bar.transform, typeof(Text)).GetComponent<Text>().text = "0%";

		GameObject main = new GameObject("Main", typeof(Main), typeof(DeviceInfo));

		GameObject sceneManager = new GameObject("SceneManager", typeof(SceneManager));
		// The loading overlay lives under the SceneManager object and starts inactive.
		GameObject loading = UI("loading", sceneManager.transform, typeof(Canvas), typeof(Image));
		UI("Text", loading.transform, typeof(Text)).GetComponent<Text>().text = "Loading";
		loading.SetActive(false);

		new GameObject("LibraryManager", typeof(LibraryManager), typeof(Garmerel.Utils.DontDestroyOnLoad));

		GameObject audio = new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager), typeof(Garmerel.Utils.DontDestroyOnLoad));
		AudioManager audioManager = audio.GetComponent<AudioManager>();
		Set(audioManager, "audioObject", Engine.BuildAsset(() => new GameObject("AudioObject", typeof(AudioSource), typeof(DestroyOnPlayed))));
		// AudioManagerClip is looked up by name in AudioManager's assembly, and a List of it is
		// created through MakeGenericType, so the code never names that type directly.
		Type clipType = typeof(AudioManager).Assembly.GetType("AudioManagerClip");
		IList clips = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(clipType));
		// Builds one entry for each AudioClips value; a value named X gets a one-element array
		// loaded from Audio/X.
		foreach (AudioClips name in Enum.GetValues(typeof(AudioClips)))
		{
			object clip = Activator.CreateInstance(clipType);
			clipType.GetField("clipName").SetValue(clip, name);
			clipType.GetField("audioClip").SetValue(clip, new[] { Resources.Load<AudioClip>("Audio/" + name) });
			clips.Add(clip);
		}
		Set(audioManager, "clips", clips);

		QuestManager questManager = new GameObject("QuestManager", typeof(QuestManager), typeof(Garmerel.Utils.DontDestroyOnLoad)).GetComponent<QuestManager>();
		foreach (Type quest in new[] { typeof(DistanceQuest), typeof(ObstacleQuest), typeof(CollectQuest), typeof(AccumulateQuest), typeof(FailQuest), typeof(RessurectQuest), typeof(FriendQuest), typeof(LocationQuest), typeof(ShopQuest) })
			questManager.icons.Add(new QuestIcon { questType = quest.ToString(), sprite = Resources.Load<Sprite>("Icons/Quests/" + quest.Name) });

		AndroidBankManager bank = new GameObject("BankManager", typeof(AndroidBankManager), typeof(Garmerel.Utils.DontDestroyOnLoad)).GetComponent<AndroidBankManager>();
		// Icons are stored in the order coin, then buck.
		bank.icons = new[] { Resources.Load<Sprite>("Icons/coin"), Resources.Load<Sprite>("Icons/buck") };
	}

	static void StartScene()
	{
		MainCamera();

		GameObject canvas = Canvas();
		canvas.AddComponent<StartUI>();
		UI("logo", canvas.transform, typeof(Image));
		foreach (string button in new[] { "playBtn", "socialBtn", "socialInviteBtn", "settingsBtn" })
			UI(button, canvas.transform, typeof(Image), typeof(Button));
		Prefabs.AddDelegates(canvas);
	}

	public static GameObject MainCamera()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	public static GameObject Canvas()
	{
		return new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
	}

	// A UI object under parent.
	public static GameObject UI(string name, Transform parent, params Type[] components)
	{
		Type[] types = new Type[components.Length + 1];
		// RectTransform is always the first component, ahead of any caller-given types.
		types[0] = typeof(RectTransform);
		components.CopyTo(types, 1);
		GameObject go = new GameObject(name, types);
		// worldPositionStays is false, so the object keeps its local values relative to its new
		// parent.
		go.transform.SetParent(parent, false);
		return go;
	}

	// An animator state: its clip, and the method its end event calls.
	public static AnimationClip Clip(string name, float length, WrapMode wrapMode, string endEvent = null)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
		if (endEvent != null)
			clip.AddEvent(new AnimationEvent { functionName = endEvent, time = length });
		return clip;
	}

	public static RuntimeAnimatorController Controller(params AnimationClip[] clips)
	{
		return new RuntimeAnimatorController { animationClips = clips };
	}

	// Sets a field the inspector sets, private ones too.
	public static void Set(object target, string field, object value)
	{
		// The field is looked up on the target's runtime type.
		Prefab.FindField(target.GetType(), field).SetValue(target, value);
	}
}
