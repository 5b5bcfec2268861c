using UnityEngine;
using UnityEngine.UI;

// The main menu: the coin and buck counters on their bank buttons, the bottom panel that switches to the shop,
// the parent the scrollable panels move under, and the windows' and panels' delegates.
public static class MenuScene
{
	public static void Build()
	{
		Scenes.MainCamera();

		GameObject canvas = Scenes.Canvas();
		MenuUI menu = canvas.AddComponent<MenuUI>();
		Scenes.UI("coinsText", Scenes.UI("bankCoinsBtn", canvas.transform, typeof(Image), typeof(Button)).transform, typeof(Text));
		Scenes.UI("bucksText", Scenes.UI("bankMoneysBtn", canvas.transform, typeof(Image), typeof(Button)).transform, typeof(Text));
		Scenes.UI("ScrollablePanelParent", canvas.transform);

		GameObject bottom = Scenes.UI("BottomPanel", canvas.transform, typeof(Animator));
		bottom.GetComponent<Animator>().runtimeAnimatorController = Scenes.Controller(Scenes.Clip("SwichToMain", 0.3f, WrapMode.Once), Scenes.Clip("SwichToShop", 0.3f, WrapMode.Once));
		Scenes.Set(menu, "bottomPanelAnimator", bottom.GetComponent<Animator>());
		foreach (string name in new[] { "questsBtn", "shopBtn", "topListBtn", "settingsBtn" })
			Scenes.UI(name, bottom.transform, typeof(Image), typeof(Button));
		foreach (string name in new[] { "boostsBtn", "appearanceBtn", "skillsBtn" })
			Scenes.UI(name, bottom.transform, typeof(Image), typeof(Button), typeof(Animator), typeof(MenuButton));

		Prefabs.AddDelegates(canvas);
	}
}
