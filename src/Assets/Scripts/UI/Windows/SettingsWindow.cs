/*
 * Settings screen: toggles music and sound, cycles and applies the interface language, signs in to
 * the social platform or sends invites, and opens help or the error-report page. Initialize caches
 * the music and sound icon colors and sets the visible controls from SettingsManager. The cached
 * color marks a setting as enabled and white marks it as disabled. The language arrows only move a
 * local index. The apply button appears when the shown language differs from the stored one, and
 * applying loads that language and reopens this window.
 */
using UnityEngine;
using System.Collections.Generic;
using Garmerel.UI;
using PFExtensions;
using System;
using UnityEngine.UI;

public class SettingsWindow : Window
{
	[SerializeField]
	private Button closeBtn;
	[SerializeField]
	private Button musicBtn;
	[SerializeField]
	private Button soundBtn;
	[SerializeField]
	private Button helpBtn;
	[SerializeField]
	private Button socialBtn;
	[SerializeField]
	private Button socialInviteBtn;


	[SerializeField]
	private Button prevLangBtn;
	[SerializeField]
	private Button nextLangBtn;
	[SerializeField]
	private Text langText;
	[SerializeField]
	private Button langApplyBtn;

	[SerializeField]
	private Button reportErrorBtn;

	[SerializeField]
	private Text versionText;

	/// <summary>
	/// Index into LocalizationLibrary.AVAILABLE_LANGUAGES of the language shown in langText, which
	/// is not necessarily the stored one.
	/// </summary>
	private int currentLanguageIndex;


	private Image musicBtnImage;
	private Image soundBtnImage;
	/// <summary>
	/// Icon colors as set in the prefab, used to mark the enabled state.
	/// </summary>
	private Color musicBtnColor;
	private Color soundBtnColor;


	protected override void Initialize()
	{
		base.Initialize();

		// Finds the child named Image and takes the first Image on it or below it.
		musicBtnImage = musicBtn.transform.FindChild("Image").GetComponentInChildren<Image>();
		soundBtnImage = soundBtn.transform.FindChild("Image").GetComponentInChildren<Image>();

		musicBtnColor = musicBtnImage.color;
		soundBtnColor = soundBtnImage.color;

		closeBtn.onClick.AddListener(delegate {
			Dismiss();
		});

		musicBtn.onClick.AddListener(delegate {
			SwitchMusic();
		});

		soundBtn.onClick.AddListener(delegate {
			SwitchSound();
		});

		helpBtn.onClick.AddListener(delegate {
			OpenHelp();
		});

		socialBtn.onClick.AddListener(delegate {
			SocialLogin();
		});

		socialInviteBtn.onClick.AddListener(delegate {
			SocialInvite();
		});

		prevLangBtn.onClick.AddListener(delegate {
			PrevLanguage();
		});

		nextLangBtn.onClick.AddListener(delegate {
			NextLanguage();
		});

		langApplyBtn.onClick.AddListener(delegate {
			ChangeLanguage();
		});

		reportErrorBtn.onClick.AddListener(delegate {
			ReportError();
		});

		// Exactly one of the sign-in and invite buttons is shown, depending on authorization.
		socialBtn.gameObject.SetActive(!SettingsManager.isAuthorized);
		socialInviteBtn.gameObject.SetActive(SettingsManager.isAuthorized);

		// The stored language must appear in the list; otherwise IndexOf returns -1 and the
		// indexing on the next line fails.
		currentLanguageIndex = LocalizationLibrary.AVAILABLE_LANGUAGES.IndexOf(SettingsManager.GetSettingValue(SettingsManager.SETTINGS.lang));
		langText.text = LocalizationLibrary.AVAILABLE_LANGUAGES[currentLanguageIndex];
		langApplyBtn.gameObject.SetActive(false);

		musicBtnImage.color = SettingsManager.IsMusicEnable() ? musicBtnColor : Color.white;
		soundBtnImage.color = SettingsManager.IsSoundEnable() ? soundBtnColor : Color.white;

		// Replaces the {version} placeholder in the localized text with the bundle version.
		versionText.text = LocaleManager.instance.GetItem("settingsWindowVersion").Replace("{version}", DeviceInfo.bundleVersion);
	}

	public override void Present(params object[] completion)
	{
		base.Present(completion);
	}

	/// <summary>
	/// Music stops or starts at once; the sound switch below only changes the setting and the icon.
	/// </summary>
	private void SwitchMusic()
	{
		if (SettingsManager.IsMusicEnable()) {
			SettingsManager.SetMusic(false);
			musicBtnImage.color = Color.white;
			AudioManager.instance.StopMusic();
		} else {
			SettingsManager.SetMusic(true);
			musicBtnImage.color = musicBtnColor;
			AudioManager.instance.PlayMusic();
		}
	}

	private void SwitchSound()
	{
		if (SettingsManager.IsSoundEnable()) {
			SettingsManager.SetSound(false);
			soundBtnImage.color = Color.white;
		} else {
			SettingsManager.SetSound(true);
			soundBtnImage.color = soundBtnColor;
		}
	}

	private void OpenHelp()
	{
		Debug.Log("Open user guide");
		WindowsDelegate.instance.ShowGuide();
	}

	private void SocialLogin()
	{
		if (InternetHelper.Available()) {
			SceneManager.instance.ShowLoading();
			// User data is saved before sign-in starts.
			UserData.instance.Save();
			PlatformCurrent.SignIn(OnSignInSuccess, OnSignInFail);
		} else {
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertInternetErrorTitle"), LocaleManager.instance.GetItem("alertInternetErrorText"));
		}
	}

	/// <summary>
	/// Shows the main menu from the start scene, only hides the loading overlay in a level, and
	/// reloads any other scene.
	/// </summary>
	private void OnSignInSuccess(bool profileChange)
	{
		Dismiss();

		if (SceneManager.instance.scene == Scenes.StartScene) {
			SceneManager.instance.ShowMainMenu();
		} else if (SceneManager.instance.scene == Scenes.LevelScene) {
			SceneManager.instance.HideLoading();
		} else {
			SceneManager.instance.ReloadScene();
		}
	}

	private void OnSignInFail(bool isSyncRequestError)
	{
		// A sync request error also dismisses this window; any other failure leaves it open under
		// the alert.
		if (isSyncRequestError) {
			Dismiss();
			SceneManager.instance.HideLoading();
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertServerErrorTitle"), LocaleManager.instance.GetItem("alertServerErrorText"));
		} else {
			SceneManager.instance.HideLoading();
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertFBErrorTitle"), LocaleManager.instance.GetItem("alertFBErrorText"));
		}
	}
	
	private void PrevLanguage()
	{
		// Wraps around: with three languages, index 0 moves to 2.
		currentLanguageIndex--;
		if (currentLanguageIndex < 0) {
			currentLanguageIndex = LocalizationLibrary.AVAILABLE_LANGUAGES.Count - 1;
		}

		langText.text = LocalizationLibrary.AVAILABLE_LANGUAGES[currentLanguageIndex];
		langApplyBtn.gameObject.SetActive(langText.text != SettingsManager.GetSettingValue(SettingsManager.SETTINGS.lang));
	}
	
	private void NextLanguage()
	{
		// Wraps around: with three languages, index 2 moves to 0.
		currentLanguageIndex++;
		if (currentLanguageIndex == LocalizationLibrary.AVAILABLE_LANGUAGES.Count) {
			currentLanguageIndex = 0;
		}
		
		langText.text = LocalizationLibrary.AVAILABLE_LANGUAGES[currentLanguageIndex];
		langApplyBtn.gameObject.SetActive(langText.text != SettingsManager.GetSettingValue(SettingsManager.SETTINGS.lang));
	}
	
	private void ChangeLanguage()
	{
		SceneManager.instance.ShowLoading();
		// Everything after the language loads runs in this callback. The setting is stored, then
		// the window is reopened, directly in a level scene or after a scene reload elsewhere.
		LibraryManager.instance.LoadLanguage(langText.text, delegate {
			Dismiss();
			SettingsManager.SetSettingValue(SettingsManager.SETTINGS.lang, langText.text);


			if (SceneManager.instance.scene == Scenes.LevelScene) {
				WindowsDelegate.instance.ShowSettings();
				SceneManager.instance.HideLoading();
			} else {
				SceneManager.instance.ReloadScene(delegate {
					WindowsDelegate.instance.ShowSettings();
				});
			}
		});
	}

	private void SocialInvite()
	{
		if (InternetHelper.Available()) {
			List<object> filters = new List<object>();
			// Facebook SDK filter that limits recipients to friends who do not use the app.
			filters.Add("app_non_users");
			
			PlatformActionLibItem itemInfo = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.INVITE);
			// The message is a random localization key taken from the invite action's message
			// list.
			FB.AppRequest(LocaleManager.instance.GetItem(itemInfo.message.GetRandomElement()), null, filters);
			// Reported as soon as the request is sent, without waiting for its outcome.
			QuestManager.instance.ReportFriendQuest(FriendQuest.FriendAction.invite);
		} else {
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertInternetErrorTitle"), LocaleManager.instance.GetItem("alertInternetErrorText"));
		}
	}
	
	private void ReportError()
	{
		Application.OpenURL(Controls.instance.reportErrorURL);
	}
}
