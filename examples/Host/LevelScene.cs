using Garmerel.Components.Animation;
using Garmerel.Inputs.Mobile;
using Garmerel.Utils;
using ObjectPoolExtensions;
using UnityEngine;
using UnityEngine.UI;

// The level: the camera following the player, the controllers of the run, the HUD with the countdown text, and the
// prefabs the level controller holds: the skins, the track's tile and the trigger that spawns the next segment.
public static class LevelScene
{
	static GameObject[] skins;
	static Transform tile;
	static Transform spawnTrigger;

	public static void Build()
	{
		// The project's settings: the level controller's Awake before the others', and the layers the level's objects are on.
		Engine.ExecutionOrder[typeof(LevelController)] = -100;
		LayerMask.SetLayerName(8, "Obstacle");
		LayerMask.SetLayerName(9, "Coin");
		LayerMask.SetLayerName(10, "SEventEnter");
		if (skins == null)
			Engine.BuildAsset(() =>
			{
				// As LevelController.CreatePlayer picks them: the white ram, the black ram, the golden ram.
				skins = new[] { Skin("WhiteRam"), Skin("BlackRam"), Skin("GoldenRam") };
				// A cell of the track: its sprite's size is the cell's.
				GameObject cell = new GameObject("Tile", typeof(SpriteRenderer));
				cell.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(180, 180), new Rect(0f, 0f, 180f, 180f), new Vector2(0.5f, 0.5f));
				tile = cell.transform;
				// Across the three lanes; gone a while after the player ran through it.
				GameObject trigger = new GameObject("SpawnTrigger", typeof(BoxCollider2D), typeof(DestroyAfter));
				trigger.GetComponent<BoxCollider2D>().isTrigger = true;
				trigger.GetComponent<BoxCollider2D>().size = new Vector2(6f, 1f);
				trigger.GetComponent<DestroyAfter>().enabled = false;
				spawnTrigger = trigger.transform;
				return tile;
			});

		GameObject camera = SceneBuilder.MainCamera();
		camera.GetComponent<Camera>().orthographicSize = 8f;
		FollowCamera follow = camera.AddComponent<FollowCamera>();
		follow.lockByAxis = new LockByAxis { X = true, Z = true };
		follow.offset = new Vector3(0f, 0.4f, 0f);

		new GameObject("ActiveObjects");
		new GameObject("ObjectPool", typeof(ObjectPool));
		new GameObject("SwipeGestureRecognizer", typeof(SwipeGestureRecognizer));

		GameObject canvas = SceneBuilder.Canvas();
		canvas.AddComponent<LevelUI>();
		SceneBuilder.UI("scoreLabel", canvas.transform, typeof(Text)).GetComponent<Text>().text = "0";
		SceneBuilder.UI("cointsLabel", canvas.transform, typeof(Text)).GetComponent<Text>().text = "0";
		SceneBuilder.UI("staminaBar", canvas.transform, typeof(Image)).GetComponent<Image>().fillAmount = 0f;
		SceneBuilder.UI("pauseBtn", canvas.transform, typeof(Image), typeof(Button));
		SceneBuilder.UI("settingsBtn", canvas.transform, typeof(Image), typeof(Button)).SetActive(false);

		// 3, 2, 1, GO: the text shrinks to change and grows back, a second a number.
		GameObject prestart = SceneBuilder.UI("prestartText", canvas.transform, typeof(Text), typeof(Zoom), typeof(Shake));
		Text countdown = prestart.GetComponent<Text>();
		countdown.text = "3";
		SceneBuilder.Set(prestart.GetComponent<Zoom>(), "label", countdown);
		SceneBuilder.Set(prestart.GetComponent<Zoom>(), "animCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0.3f), new Keyframe(1.2f, 1f),
			new Keyframe(2f, 0.3f), new Keyframe(2.2f, 1f), new Keyframe(3f, 0.3f)));
		prestart.GetComponent<Shake>().force = 20f;

		GameObject level = new GameObject("LevelController", typeof(LevelController), typeof(PlayerStateController), typeof(BoostStateController), typeof(LevelStatistics));
		LevelController controller = level.GetComponent<LevelController>();
		controller.prestartText = countdown;
		controller.tileCell = tile;
		controller.spawnTrigger = spawnTrigger;
		controller.speedUpAfter = 25f;
		controller.speedUpDelta = 0.5f;
		SceneBuilder.Set(controller, "skins", skins);

		Prefabs.AddDelegates(canvas);
	}

	// The ram on its body, tagged Player: its animated sprite, its shadow, and the boosts shown over it.
	static GameObject Skin(string name)
	{
		GameObject go = new GameObject(name, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerController));
		go.tag = "Player";
		Animated(go, "animator");
		GameObject shadow = new GameObject("shadow", typeof(SpriteRenderer));
		shadow.transform.SetParent(go.transform, false);
		shadow.transform.localPosition = new Vector3(0f, -0.5f, 0f);
		PlayerController player = go.GetComponent<PlayerController>();
		player.boosts = new[] { Animated(go, "godMode"), Animated(go, "magnet"), Animated(go, "shield") };
		foreach (Animator boost in player.boosts)
			boost.gameObject.SetActive(false);
		return go;
	}

	// A sprite with its animator, fading out and back when its time runs out.
	static Animator Animated(GameObject parent, string name)
	{
		GameObject go = new GameObject(name, typeof(SpriteRenderer), typeof(Animator), typeof(Alpha));
		go.transform.SetParent(parent.transform, false);
		SceneBuilder.Set(go.GetComponent<Alpha>(), "fadeOutCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f)));
		SceneBuilder.Set(go.GetComponent<Alpha>(), "spriteRenderer", go.GetComponent<SpriteRenderer>());
		return go.GetComponent<Animator>();
	}
}
