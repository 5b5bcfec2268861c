/*
 * Start screen: play goes to the main menu, the social button signs in, and the invite button
 * sends an app request. Only one of the two social buttons is shown, depending on authorization.
 * Awake also starts the menu music and loads a language-specific logo.
 */
using UnityEngine;
using UnityEngine.UI;

using Garmerel.UI;

public class StartUI : UIScene
{
	[SerializeField]
	Button playBtn;
	[SerializeField]
	Button socialBtn;
	[SerializeField]
	Button socialInviteBtn;
	[SerializeField]
	Button settingsBtn;

	[SerializeField]
	Image logo;
	
	void Awake()
	{
		AudioManager.instance.PlayMusic(AudioClips.MenuMusic, true);

		settingsBtn.onClick.AddListener(() =>
		{
			WindowsDelegate.instance.ShowSettings();
		});
		playBtn.onClick.AddListener(() =>
		{
			SceneManager.instance.ShowMainMenu(null);
		});
		socialBtn.onClick.AddListener(() =>
		{
			SocialLogin();
		});
		socialInviteBtn.onClick.AddListener(() =>
		{
			SocialInvite();
		});

		// The sprite path is built from the current language setting, as Logos/logo_ followed by
		// the setting's value.
		logo.sprite = Resources.Load<Sprite>("Logos/logo_" + SettingsManager.GetSettingValue(SettingsManager.SETTINGS.lang));

		socialBtn.gameObject.SetActive(!SettingsManager.isAuthorized);
		socialInviteBtn.gameObject.SetActive(SettingsManager.isAuthorized);
	}

	void SocialLogin()
	{
		if (InternetHelper.Available())
		{
			SceneManager.instance.ShowLoading();
			UserData.instance.Save();
			PlatformCurrent.SignIn(OnSignInSuccess, OnSignInFail);
		}
		else
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertInternetErrorTitle"), LocaleManager.instance.GetItem("alertInternetErrorText"));
	}

	void OnSignInSuccess(bool profileChange)
	{
		SceneManager.instance.ShowMainMenu(null);
	}

	void OnSignInFail(bool isSyncRequestError)
	{
		// A sync-request error still opens the main menu and shows the server alert after it. Any
		// other failure hides the loading screen and shows the sign-in alert on the start screen.
		if(isSyncRequestError)
		{
			SceneManager.instance.ShowMainMenu(() =>
			{
				WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertServerErrorTitle"), LocaleManager.instance.GetItem("alertServerErrorText"));
			});
		}
		else
		{
			SceneManager.instance.HideLoading();
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertFBErrorTitle"), LocaleManager.instance.GetItem("alertFBErrorText"));
		}
	}

	void SocialInvite()
	{
		if (InternetHelper.Available())
		{
			// The filter list limits the request to app_non_users. The message is a random
			// localized entry from the invite action, and the invite quest is reported right after
			// the request call.
			System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
			list.Add("app_non_users");
			var item = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.INVITE);

			FB.AppRequest(LocaleManager.instance.GetItem(PFExtensions.PFExtension.GetRandomElement(item.message)), null, list, null, null, string.Empty, string.Empty, null);
			QuestManager.instance.ReportFriendQuest(FriendQuest.FriendAction.invite);
		}
		else
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertInternetErrorTitle"), LocaleManager.instance.GetItem("alertInternetErrorText"));
	}
}
