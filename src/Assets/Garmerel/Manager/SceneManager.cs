using System;
using System.Collections;
using UnityEngine;

public enum Scenes
{
	StartScene,
	MainMenuScene,
	LevelScene
}

// Loads the game's scenes and shows the loading screen over them
public class SceneManager : MonoBehaviour
{
	public static SceneManager instance;

	public Scenes scene;

	[SerializeField]
	private GameObject loading;

	private Action callback;

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void LoadScene(Scenes scene)
	{
		this.scene = scene;
		Application.LoadLevel(scene.ToString());
	}

	public void ShowStartScreen()
	{
		LoadScene(Scenes.StartScene);
	}

	public void ShowMainMenu(Action callback = null)
	{
		this.callback = callback;
		LoadScene(Scenes.MainMenuScene);
	}

	public void ShowLevel(int id, int[] buffs)
	{
		LevelController.id = id;
		LevelController.buffsID = buffs;
		ShowLoading();
		LoadScene(Scenes.LevelScene);
	}

	public void ReloadScene(Action callback = null)
	{
		this.callback = callback;
		LoadScene(scene);
	}

	public void ShowLoading()
	{
		loading.SetActive(true);
	}

	public void HideLoading()
	{
		loading.SetActive(false);
	}

	// The level hides the loading screen itself once it is built
	private void OnLevelWasLoaded(int level)
	{
		if (scene != Scenes.LevelScene)
			HideLoading();

		StartCoroutine(RunCallback());
	}

	// The callback runs once the loaded scene has started, so that what it opens stays over the scene's own start
	private IEnumerator RunCallback()
	{
		Action action = callback;
		callback = null;
		yield return null;
		if (action != null)
			action();
	}
}
