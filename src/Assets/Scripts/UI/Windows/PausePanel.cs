/*
 * Runs the in-game pause window, with buttons to resume play, leave for the main menu, sign in to
 * a social account or invite friends. It also shows a summary of the current level quest. Awake
 * wires all four buttons and shows the sign-in button only when SettingsManager.isAuthorized is
 * false and the invite button only when it is true. It then plays the pause sound and fills the
 * quest view. Sign-in saves user data, shows a loading screen and passes two callbacks to
 * PlatformCurrent.SignIn. Both success and a non-sync failure dismiss this window and open a new
 * pause window, so the button states are evaluated again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PFExtensions;

public class PausePanel : Garmerel.UI.Window {
	[SerializeField] private Button continueBtn, 
									exitBtn, 
									authBtn,
									inviteBtn;

	[SerializeField] private Text questDescription,
								  needCountQuest,
								  currentCountQuest,
								  awardCount;

	[SerializeField] private Image completeMarker,
								   questIcon;

	void Awake() {
		continueBtn.onClick.AddListener(()=> {
			Player.Contollers.level.ResumeGame(true, true, false);
			Player.Contollers.ui.SetSettingsBtnState(false);
			Dismiss();
		});

		exitBtn.onClick.AddListener(()=> {
			SceneManager.instance.LoadScene(Scenes.MainMenuScene);
		});

		authBtn.onClick.AddListener(()=> {
			SocialLogin();
		});

		inviteBtn.onClick.AddListener(()=> {
			SocialInvite();
		});

		authBtn.gameObject.SetActive(!SettingsManager.isAuthorized);
		inviteBtn.gameObject.SetActive(SettingsManager.isAuthorized);
		AudioManager.instance.PlaySound(AudioClips.PauseWindow, false);
		ShowLevelQuestProgress();
	}

	void ShowLevelQuestProgress ()
	{
		// The title is a locale key resolved through LocaleManager. The target comes from the
		// quest definition and the current progress comes from the live quest.
		questDescription.text = LocaleManager.instance.GetItem( QuestManager.instance.currentLevelQuest.bQuest.title );
		needCountQuest.text = QuestManager.instance.currentLevelQuest.bQuest.value.ToString();
		currentCountQuest.text = QuestManager.instance.currentLevelQuest.value.ToString();
		completeMarker.gameObject.SetActive( QuestManager.instance.currentLevelQuest.isCompleted );
		needCountQuest.gameObject.SetActive( !QuestManager.instance.currentLevelQuest.isCompleted );
		currentCountQuest.gameObject.SetActive( !QuestManager.instance.currentLevelQuest.isCompleted );
		// A completed quest hides the counts and their parent container and shows the marker
		// instead.
		currentCountQuest.transform.parent.gameObject.SetActive( !QuestManager.instance.currentLevelQuest.isCompleted );
		// The icon is looked up by the runtime type name of the quest definition.
		questIcon.sprite = QuestManager.instance.GetQuestIcon(QuestManager.instance.currentLevelQuest.bQuest.GetType().ToString() );
		awardCount.text = QuestManager.instance.currentLevelQuest.bQuest.drop.count.ToString();
	}

	void SocialLogin() {
		// Both social actions check connectivity first and show the same internet alert when there
		// is none.
		if (InternetHelper.Available()) {
			SceneManager.instance.ShowLoading();
			UserData.instance.Save();
			PlatformCurrent.SignIn(OnSignInSuccess, OnSignInFail);
		} else {
			WindowsDelegate.instance.ShowAlert( LocaleManager.instance.GetItem("alertInternetErrorTitle"), LocaleManager.instance.GetItem("alertInternetErrorText"));
		}
	}

	void SocialInvite() {
		if (InternetHelper.Available()) {
			List<object> filters = new List<object>();
			// The app_non_users filter limits the Facebook request dialog to people who do not use
			// the app.
			filters.Add("app_non_users");
			PlatformActionLibItem item = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.INVITE);
			// The message is a random locale key taken from the invite entry's message list.
			string text = LocaleManager.instance.GetItem( item.message.GetRandomElement() );
			FB.AppRequest(text, null,	filters,null,null, string.Empty, string.Empty);
		} else {
			WindowsDelegate.instance.ShowAlert( LocaleManager.instance.GetItem("alertInternetErrorTitle"), LocaleManager.instance.GetItem("alertInternetErrorText"));
		}
	}

	void OnSignInSuccess(bool profileChange) {
		Dismiss();
		WindowsDelegate.instance.ShowPause();
		SceneManager.instance.HideLoading();
	}
	void OnSignInFail(bool isSyncRequestError) {
		// A sync request error keeps this window open and only shows the server alert. Any other
		// failure reopens the pause window and then shows the Facebook alert.
		if (isSyncRequestError) {
			SceneManager.instance.HideLoading();
			WindowsDelegate.instance.ShowAlert( LocaleManager.instance.GetItem("alertServerErrorTitle"), LocaleManager.instance.GetItem("alertServerErrorText"));
		} else {
			Dismiss();
			WindowsDelegate.instance.ShowPause();
			SceneManager.instance.HideLoading();
			WindowsDelegate.instance.ShowAlert( LocaleManager.instance.GetItem("alertFBErrorTitle"), LocaleManager.instance.GetItem("alertFBErrorText"));
		}
	}
}
