using UnityEngine;
using UnityEngine.UI;

// The main menu: the coin and buck counters on their bank buttons, the bottom panel that switches to the shop,
// the parent the scrollable panels move under, and the windows' and panels' delegates.
public static class MenuScene
{
	public static void Build()
	{
		SceneBuilder.MainCamera();

		GameObject canvas = SceneBuilder.Canvas();
		MenuUI menu = canvas.AddComponent<MenuUI>();
		SceneBuilder.UI("coinsText", SceneBuilder.UI("bankCoinsBtn", canvas.transform, typeof(Image), typeof(Button)).transform, typeof(Text));
		SceneBuilder.UI("bucksText", SceneBuilder.UI("bankMoneysBtn", canvas.transform, typeof(Image), typeof(Button)).transform, typeof(Text));
		SceneBuilder.UI("ScrollablePanelParent", canvas.transform);

		GameObject bottom = SceneBuilder.UI("BottomPanel", canvas.transform, typeof(Animator));
		bottom.GetComponent<Animator>().runtimeAnimatorController = SceneBuilder.Controller(SceneBuilder.Clip("SwichToMain", 0.3f, WrapMode.Once), SceneBuilder.Clip("SwichToShop", 0.3f, WrapMode.Once));
		SceneBuilder.Set(menu, "bottomPanelAnimator", bottom.GetComponent<Animator>());
		foreach (string name in new[] { "questsBtn", "shopBtn", "topListBtn", "settingsBtn" })
			SceneBuilder.UI(name, bottom.transform, typeof(Image), typeof(Button));
		foreach (string name in new[] { "boostsBtn", "appearanceBtn", "skillsBtn" })
			SceneBuilder.UI(name, bottom.transform, typeof(Image), typeof(Button), typeof(Animator), typeof(MenuButton));

		Prefabs.AddDelegates(canvas);
	}
}
