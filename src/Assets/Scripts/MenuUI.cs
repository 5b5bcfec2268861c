/*
 * Main menu scene: it wires its buttons to panels, windows and the leaderboard, and keeps the coin
 * and buck labels in step with the player's money. On start it runs the news and rate-app prompts
 * one after another and then shows the locations panel. The money subscription made in Start is
 * removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Garmerel.UI;

public class MenuUI : UIScene
{
	/// <summary>
	/// This is set in Awake. HideBackButton and ShowBackButton do nothing while it is null.
	/// </summary>
	static MenuUI instance;

	[SerializeField]
	Button bankCoinsBtn;
	[SerializeField]
	Button bankMoneysBtn;
	[SerializeField]
	Button settingsBtn;
	[SerializeField]
	Button questsBtn;
	[SerializeField]
	Button shopBtn;
	[SerializeField]
	Button topListBtn;
	[SerializeField]
	Button backBtn;

	[SerializeField]
	Button boostsBtn;
	[SerializeField]
	Button appearanceBtn;
	[SerializeField]
	Button skillsBtn;

	[SerializeField]
	Animator bottomPanelAnimator;

	[SerializeField]
	Text coinsText;
	[SerializeField]
	Text bucksText;

	/// <summary>
	/// Each startup step reports completion through ChainComplete. The completion handler clears
	/// this field and opens the locations panel.
	/// </summary>
	CallChain callChain;

	void Awake()
	{
		instance = this;
		// Back returns to the locations panel, reverses the last menu button's animation, hides
		// itself and switches the bottom panel back to the main layout.
		backBtn.onClick.AddListener(() => 
		{
			PanelsDelegate.instance.ShowLocations();
			if (MenuButton.lastButton != null)
				MenuButton.lastButton.Play("GrassInverse");
			backBtn.gameObject.SetActive(false);
			bottomPanelAnimator.Play("SwichToMain");
		});

		bankCoinsBtn.onClick.AddListener(() =>
		{
			PanelsDelegate.instance.ShowBankCoins();
		});
		bankMoneysBtn.onClick.AddListener(() =>
		{
			PanelsDelegate.instance.ShowBankMoneys();
		});

		settingsBtn.onClick.AddListener(() =>
		{
			WindowsDelegate.instance.ShowSettings();
		});
		questsBtn.onClick.AddListener(() =>
		{
			PanelsDelegate.instance.ShowQuests();
		});
		shopBtn.onClick.AddListener(() =>
		{
			// Shop opens on the boosts tab by invoking that button's own handlers.
			boostsBtn.onClick.Invoke();
			bottomPanelAnimator.Play("SwichToShop");
		});

		boostsBtn.onClick.AddListener(() =>
		{
			PanelsDelegate.instance.ShowBoosts();
		});
		appearanceBtn.onClick.AddListener(() =>
		{
			PanelsDelegate.instance.ShowSkins();
		});
		skillsBtn.onClick.AddListener(() =>
		{
			PanelsDelegate.instance.ShowBuffs();
		});
		topListBtn.onClick.AddListener(() =>
		{
			ShowTop();
		});

		QuestManager.instance.GenerateNewLevelQuest();
		QuestManager.instance.currentLevelQuest.ResetQuestProgress();

		AudioManager.instance.PlayMusic(AudioClips.MenuMusic, true);
	}

	public static void HideBackButton()
	{
		if (instance != null)
			instance.backBtn.gameObject.SetActive(false);
	}

	public static void ShowBackButton()
	{
		if (instance != null)
			instance.backBtn.gameObject.SetActive(true);
	}

	void Start()
	{
		callChain = new CallChain(() =>
		{
			callChain = null;
			Debug.Log("Chain complete");
			PanelsDelegate.instance.ShowLocations();
		});
		callChain.AddChain(TryShowNews);
		callChain.AddChain(TryShowRateApp);
		callChain.Start();

		UserData.instance.money.onMoneyChange += OnMoneyChange;
		OnMoneyChange();

		QuestManager.instance.CheckNewQuestForDay();
		QuestManager.instance.ResetLevelQuestIcon();
	}

	void TryShowNews()
	{
		Debug.Log("TryShowNews");
		// Загрузка новостей
		NewsManager.instance.ShowNews(() =>
		{
			callChain.ChainComplete();
		});
	}

	void TryShowRateApp()
	{
		Debug.Log("TryShowRateApp");
		// On the first check the timestamp is set to now, so the elapsed time starts at zero and
		// the prompt waits a full timeout.
		if (UserData.instance.lastShowRateApp == 0)
			UserData.instance.lastShowRateApp = PFExtensions.PFExtension.GetTimestamp();

		int secondsSinceRateShown = PFExtensions.PFExtension.GetTimestamp() - UserData.instance.lastShowRateApp;
		// The prompt shows only when it is enabled, the app is not yet rated, and more than
		// rateAppTimeout seconds have passed. For example, a timeout of 3600 with the last showing
		// 4000 seconds ago shows it.
		if (Controls.instance.needShowRate && !UserData.instance.isRated && secondsSinceRateShown > Controls.instance.rateAppTimeout)
		{
			// The timestamp is reset before showing so the timeout restarts. The chain continues
			// and data is saved in the ShowRate callback.
			UserData.instance.lastShowRateApp = PFExtensions.PFExtension.GetTimestamp();
			WindowsDelegate.instance.ShowRate(() =>
			{
				callChain.ChainComplete();
				UserData.instance.Save();
			});
		}
		else
			callChain.ChainComplete();
	}

	void OnMoneyChange()
	{
		// CURRENCY index 0 feeds the coins label and index 1 feeds the bucks label.
		coinsText.text = UserData.instance.money.GetCount(PriceLibrary.CURRENCY[0]).ToString();
		bucksText.text = UserData.instance.money.GetCount(PriceLibrary.CURRENCY[1]).ToString();
	}

	void ShowTop()
	{
		// Without internet an alert is shown. Otherwise the user is authenticated first if needed,
		// and the leaderboard opens only when that succeeds.
		if (InternetHelper.Available())
		{
			if(!Social.localUser.authenticated)
			{
				Social.localUser.Authenticate((bool success) =>
				{
					if (success)
					{
						Social.ShowLeaderboardUI();
					}
					else
					{
						Debug.Log("Social error");
					}
				});
			}
			else
				Social.ShowLeaderboardUI();
		}
		else
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertInternetErrorTitle"), LocaleManager.instance.GetItem("alertInternetErrorText"));
	}

	void OnDestroy()
	{
		UserData.instance.money.onMoneyChange -= OnMoneyChange;
	}
}
