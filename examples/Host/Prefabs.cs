/*
 * Builds the window and panel prefab objects and attaches them to each scene's canvas.
 * AddDelegates passes a lambda that builds both sets to Engine.BuildAsset, and that lambda stores
 * them in the two static fields. Each call then adds WindowsData and PanelsData, holding those
 * sets, to the given canvas, together with the two delegate components. Windows and Panels share
 * one quest item prefab, which is built first. Every prefab is put together from small helpers:
 * Root makes a detached UI object named after its main component, Child, Label and Btn add named
 * children, Hidden deactivates an object, and Animate attaches a controller built from clips.
 */
using System;
using Garmerel.Components.Animation;
using Garmerel.UI;
using Garmerel.Utils;
using UnityEngine;
using UnityEngine.UI;

// The window and panel prefabs that WindowsData and PanelsData hold, and the item prefabs of the panels, as the prefab files hold them.
// Only what the code finds by path, or needs more than a blank child of the field's name for, is built here.
public static class Prefabs
{
	/// <summary>
	/// Both fields are set only inside the lambda given to Engine.BuildAsset; while windows is
	/// non-null, later calls to AddDelegates reuse the pair instead of building again.
	/// </summary>
	static WindowPrefabs windows;
	static PanelPrefabs panels;

	public static void AddDelegates(GameObject canvas)
	{
		if (windows == null)
			Engine.BuildAsset(() =>
			{
				// A single quest item serves both the quests panel and the quests window, so both
				// point at the same item prefab.
				GameObject questItem = Quest();
				panels = Panels(questItem);
				// Panels are assigned before windows, and windows is assigned last as the lambda's
				// return value.
				return windows = Windows(questItem);
			});
		// Each canvas gets its own data and delegate components, but all of them reference the
		// same shared prefab sets.
		canvas.AddComponent<WindowsData>().prefabs = windows;
		canvas.AddComponent<WindowsDelegate>();
		canvas.AddComponent<PanelsData>().prefabs = panels;
		canvas.AddComponent<PanelsDelegate>();
	}

	/// <summary>
	/// Windows that need nothing but their component are bare roots from Root; the others come from
	/// the helpers below, which add the children those windows use.
	/// </summary>
	static WindowPrefabs Windows(GameObject questItem)
	{
		return new WindowPrefabs
		{
			settings = Settings(),
			alert = Root(typeof(AlertWindow)).transform,
			confirm = Root(typeof(ConfirmWindow)).transform,
			confirmTextBtn = ConfirmTextBtn(),
			update = Update(),
			rate = Root(typeof(RateWindow)).transform,
			guide = Root(typeof(GuideWindow)).transform,
			locationInfo = LocationInfo(),
			locationLockInfo = LocationLockInfo(),
			result = Result(),
			savePanel = Save(),
			pausePanel = Pause(),
			newRecordBubble = Bubble("NewRecordBubble"),
			beaaaBubble = Bubble("BeaaaBubble"),
			questBubble = Root(typeof(QuestBubble), typeof(DestroyAfter)).transform,
			news = News(),
			questsWindow = QuestsWindow(questItem),
			locationUnlocked = Root(typeof(LocationUnlockedWindow)).transform
		};
	}

	/// <summary>
	/// Locations, quests, boosts and skills need extra setup after PanelRoot, so they are built
	/// into locals before the initializer; the other panels go straight into it.
	/// </summary>
	static PanelPrefabs Panels(GameObject questItem)
	{
		GameObject locations = PanelRoot(typeof(LocationsPanel), Location(), true);
		// Reads back the location item that PanelRoot stored as itemPrefab, so buttonObject and
		// itemPrefab are the same object.
		SceneBuilder.Set(locations.GetComponent<LocationsPanel>(), "buttonObject", locations.GetComponent<Panel>().itemPrefab);

		GameObject quests = PanelRoot(typeof(QuestsPanel), questItem, false);
		// The Award child and its awardCount label sit directly on the quests panel root, not on
		// its items.
		Label(Child(quests, "Award"), "awardCount");

		GameObject boosts = PanelRoot(typeof(BoostsPanel), ShopItem(typeof(BoostShopItem)), true);
		// The icon is added to the boost item prefab itself, so every boost item built from it
		// carries an inactive completeIcon.
		Hidden(Child(boosts.GetComponent<Panel>().itemPrefab, "completeIcon", typeof(Image)));

		GameObject skills = PanelRoot(typeof(SkillsPanel), ShopItem(typeof(BuffShopItem)), true);
		// The skills panel gets an Image component that is present but disabled, so it draws
		// nothing.
		skills.AddComponent<Image>().enabled = false;
		Hidden(Btn(skills, "backBtn"));

		return new PanelPrefabs
		{
			locations = locations.transform,
			bankCoins = PanelRoot(typeof(BankCoinsPanel), BankItem(typeof(BankCoinItem), "coins"), false).transform,
			bankMoneys = PanelRoot(typeof(BankMoneysPanel), BankItem(typeof(BankBucksItem), "bucks"), false).transform,
			topFriends = PanelRoot(typeof(TopListPanel), null, false).transform,
			quests = quests.transform,
			authPanel = PanelRoot(typeof(AuthorizePanel), null, false).transform,
			boostsPanel = boosts.transform,
			appearancesPanel = PanelRoot(typeof(AppearancesPanel), ShopItem(typeof(SkinShopItem)), true).transform,
			skillsPanel = skills.transform
		};
	}

	static Transform Settings()
	{
		GameObject go = Root(typeof(SettingsWindow));
		foreach (string name in new[] { "musicBtn", "soundBtn" })
			Child(Btn(go, name), "Image", typeof(Image)).GetComponent<Image>().color = new Color(0.4f, 0.8f, 0.3f, 1f);
		return go.transform;
	}

	static Transform ConfirmTextBtn()
	{
		GameObject go = Root(typeof(ConfirmTextBtnWindow));
		Label(Btn(go, "cancelBtn"), "Text");
		Label(Btn(go, "confirmBtn"), "Text");
		return go.transform;
	}

	static Transform Update()
	{
		GameObject go = Root(typeof(UpdateWindow));
		Label(Btn(go, "updateBtn"), "Text");
		return go.transform;
	}

	static Transform LocationInfo()
	{
		GameObject go = Root(typeof(LocationInfoWindow));
		foreach (string name in new[] { "socialBtn", "topBtn", "buffsBtn" })
			Hidden(Btn(go, name));
		GameObject buffs = Child(go, "buffsPanel");
		string[] names = { "coin", "pepper", "heart", "goldHorseshoe" };
		// The buffs' toggles are the window's hint objects: their listeners choose the buffs.
		GameObject[] toggles = new GameObject[names.Length];
		// Each buff toggle starts inactive and holds a Description child with its Text, a Text
		// label, a PlusBtn and a Background image.
		for (int i = 0; i < names.Length; i++)
		{
			GameObject buff = toggles[i] = Hidden(Child(buffs, names[i], typeof(Toggle)));
			Label(Child(buff, "Description"), "Text");
			Label(buff, "Text");
			Btn(buff, "PlusBtn");
			Child(buff, "Background", typeof(Image));
		}
		// hintGOs keeps the order of names, so hintGOs[0] is the coin toggle and hintGOs[3] the
		// goldHorseshoe toggle.
		SceneBuilder.Set(go.GetComponent<LocationInfoWindow>(), "hintGOs", toggles);
		// The friends' top inside this window starts hidden, with its four places built inside it.
		Places(Hidden(Child(go, "topFriendsPanel")));
		return go.transform;
	}

	static Transform LocationLockInfo()
	{
		GameObject go = Root(typeof(LocationLockInfoWindow));
		GameObject buy = Btn(go, "buyBtn");
		Label(buy, "buyBtnTitle");
		Child(buy, "BuyBtnImage", typeof(Image));
		return go.transform;
	}

	static Transform Result()
	{
		GameObject go = Root(typeof(ResultPanel));
		Places(Child(go, "topPanel"));
		Hidden(Child(go, "leaderImage", typeof(Image)));
		// overtakenMyImage is nested under overtakenFriendImage, which is hidden, so it stays
		// invisible until its parent is activated.
		Child(Hidden(Child(go, "overtakenFriendImage", typeof(Image))), "overtakenMyImage", typeof(Image));
		return go.transform;
	}

	// The four places of a friends' top: name, record and photo.
	static void Places(GameObject top)
	{
		// Each place is created inactive, so a top shows no places until code activates them.
		foreach (string name in new[] { "1stPlace", "2ndPlace", "3rdPlace", "4rdPlace" })
		{
			GameObject place = Hidden(Child(top, name));
			Label(Child(place, "Description"), "Text");
			Label(place, "Scores");
			Child(place, "Photo", typeof(Image));
		}
	}

	// Present shows the buttons the player can be saved with; the timer's state ends in DismissOnTimer.
	static Transform Save()
	{
		GameObject go = Root(typeof(SaveWindow));
		// The six save buttons come in normal and wide pairs, and all of them start hidden.
		Hidden(Btn(go, "freeBtn"));
		Hidden(Btn(go, "freeWideBtn"));
		Label(Hidden(Btn(go, "forMoneyBtn")), "forMoneyText");
		Label(Hidden(Btn(go, "forMoneyWideBtn")), "forMoneyWideText");
		Label(Hidden(Btn(go, "buffBtn")), "buffCount");
		Label(Hidden(Btn(go, "buffWideBtn")), "buffCountWide");
		GameObject timer = Child(go, "Timer", typeof(Image), typeof(TimerFilled));
		Label(timer, "Text");
		// The timer is given a direct reference to the SaveWindow on the same prefab root.
		timer.GetComponent<TimerFilled>().saveWindow = go.GetComponent<SaveWindow>();
		// The clip is 10 seconds long and plays once; its end event calls DismissOnTimer at 10
		// seconds.
		Animate(timer, SceneBuilder.Clip("Timer", 10f, WrapMode.Once, "DismissOnTimer"));
		return go.transform;
	}

	static Transform Pause()
	{
		GameObject go = Root(typeof(PausePanel));
		GameObject progress = Child(go, "Progress");
		Label(progress, "currentCountQuest");
		Label(progress, "needCountQuest");
		return go.transform;
	}

	// A bubble over the level: shown from the left or the right, gone after a while.
	static Transform Bubble(string name)
	{
		GameObject go = Root(typeof(BubbleInfo), typeof(DestroyAfter));
		// Root named the object BubbleInfo; renaming it tells the two bubble prefabs apart, since
		// both carry the same component types.
		go.name = name;
		Animate(go, SceneBuilder.Clip("ShowLeft", 1f, WrapMode.Once), SceneBuilder.Clip("ShowRight", 1f, WrapMode.Once));
		return go.transform;
	}

	static Transform News()
	{
		GameObject go = Root(typeof(NewsWindow));
		Label(Btn(go, "gotoBtn"), "buttonTitle");
		return go.transform;
	}

	static Transform QuestsWindow(GameObject questItem)
	{
		// Built through PanelRoot, so the quests window gets the panel's show and hide clips and
		// the shared quest item, like a panel does.
		GameObject go = PanelRoot(typeof(QuestsWindow), questItem, false);
		Hidden(Child(go, "allCompleteText", typeof(Text)));
		Hidden(Btn(go, "takeButton"));
		return go.transform;
	}

	// A panel with its item prefab; its HidePanel state, which Panel.Dismiss plays, ends in DestroyPanel.
	static GameObject PanelRoot(Type type, GameObject item, bool scrollable)
	{
		// type must be Panel or derive from it, because the Panel component is fetched from the
		// root right after it is created.
		GameObject go = Root(type);
		// Both clips last 0.3 seconds; HidePanel's end event calls DestroyPanel at 0.3 seconds.
		Animate(go, SceneBuilder.Clip("ShowPanel", 0.3f, WrapMode.Once), SceneBuilder.Clip("HidePanel", 0.3f, WrapMode.Once, "DestroyPanel"));
		Panel panel = go.GetComponent<Panel>();
		panel.itemPrefab = item;
		panel.isScrollable = scrollable;
		return go;
	}

	static GameObject Location()
	{
		GameObject go = Root(typeof(LocationButton), typeof(Button));
		Label(Child(go, "countObject"), "countToPass");
		Hidden(Child(go, "tint", typeof(Image)));
		Hidden(Child(go, "lockIcon", typeof(Image)));
		// Label returns the Text component, so its gameObject is what gets hidden.
		Hidden(Label(go, "description").gameObject);
		Label(Hidden(Child(go, "bundlePanel")), "bundleText");
		return go;
	}

	static GameObject Quest()
	{
		GameObject go = Root(typeof(QuestItem));
		GameObject progress = Child(go, "Progress");
		Label(progress, "currentCount");
		Label(progress, "needCount");
		Hidden(Child(go, "marker", typeof(Image)));
		return go;
	}

	// A boost, buff or skin of the shop: a press shows its description, its buy button buys.
	static GameObject ShopItem(Type type)
	{
		return Root(type, typeof(Button), typeof(Animator));
	}

	static GameObject BankItem(Type type, string art)
	{
		GameObject go = Root(type);
		Label(Btn(go, "button"), "buttonText");
		// Five sprites are loaded from the art name plus 1 to 5; for example, "coins" loads
		// Icons/Bank/coins1 through Icons/Bank/coins5, and a missing file leaves null in its slot.
		Sprite[] images = new Sprite[5];
		for (int i = 0; i < images.Length; i++)
			images[i] = Resources.Load<Sprite>("Icons/Bank/" + art + (i + 1));
		// The item component is fetched by its runtime type, so the array goes into the images
		// field of BankCoinItem or BankBucksItem.
		SceneBuilder.Set(go.GetComponent(type), "images", images);
		return go;
	}

	// A prefab's root, named as its component.
	static GameObject Root(Type type, params Type[] components)
	{
		// With a null parent the object stays at the scene root; components are added after
		// RectTransform, and type is added last, under its short name without namespace.
		GameObject go = SceneBuilder.UI(type.Name, null, components);
		go.AddComponent(type);
		return go;
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		return SceneBuilder.UI(name, parent.transform, components);
	}

	static Text Label(GameObject parent, string name)
	{
		return Child(parent, name, typeof(Text)).GetComponent<Text>();
	}

	static GameObject Btn(GameObject parent, string name)
	{
		return Child(parent, name, typeof(Image), typeof(Button));
	}

	static GameObject Hidden(GameObject go)
	{
		// Returns its argument so that calls can be chained, as in Label(Hidden(Btn(...))).
		go.SetActive(false);
		return go;
	}

	static void Animate(GameObject go, params AnimationClip[] clips)
	{
		go.AddComponent<Animator>().runtimeAnimatorController = SceneBuilder.Controller(clips);
	}
}
