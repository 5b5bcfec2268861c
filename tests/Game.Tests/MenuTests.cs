using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		[Fact]
		public void AFirstStartCopiesTheLibraryAndSavesTheUser()
		{
			TestGame.Boot();

			// With no server, a first start keeps the bundled library version "0".
			Assert.Equal("0", SettingsManager.GetSettingValue(SettingsManager.SETTINGS.libraryVersion));
			Assert.True(UserData.HasLocalCopy());
			// The logo sprite is chosen by the language setting.
			Assert.Equal("logo_" + SettingsManager.GetSettingValue(SettingsManager.SETTINGS.lang), TestGame.Find("Canvas/logo").GetComponent<UnityEngine.UI.Image>().sprite.name);
		}

		[Fact]
		public void PlayOpensTheMenuWithItsCountersAndLocations()
		{
			TestGame.Boot();
			// A new user has no coins, so the counter shows exactly the 25 added here.
			UserData.instance.money.AddCount(PriceLibrary.CURRENCY[0], 25);
			TestGame.Click("playBtn");

			Assert.Equal("MainMenuScene", Engine.CurrentScene);
			Assert.Equal("25", TestGame.TextAt("coinsText"));
			var buttons = Object.FindObjectsOfType<LocationButton>();
			// Three location buttons appear, and location 2 is locked for a new user.
			Assert.Equal(3, buttons.Length);
			Assert.Contains(buttons, b => b.transform.Find("levelName").GetComponent<UnityEngine.UI.Text>().text == LocaleManager.instance.GetItem("location_2_title")
				&& b.transform.Find("lockIcon").gameObject.activeSelf);
		}

		[Fact]
		public void SettingsSwitchMusicAndApplyALanguage()
		{
			// The folder is kept so the second boot below is a restart on the same saves.
			string folder = TestGame.NewDataFolder();
			TestGame.Boot(folder);
			// Starting from "en" makes the next language "ru".
			SettingsManager.SetSettingValue(SettingsManager.SETTINGS.lang, "en");
			TestGame.Click("settingsBtn");
			TestGame.Click("SettingsWindow(Clone)/musicBtn");
			Assert.False(SettingsManager.IsMusicEnable());

			TestGame.Click("SettingsWindow(Clone)/nextLangBtn");
			Assert.Equal("ru", TestGame.TextAt("SettingsWindow(Clone)/langText"));
			TestGame.Click("SettingsWindow(Clone)/langApplyBtn");
			Assert.Equal("ru", SettingsManager.GetSettingValue(SettingsManager.SETTINGS.lang));
			// Applying the language reloads the strings immediately.
			Assert.Equal("Загрузка...", LocaleManager.instance.GetItem("loadingTitle"));

			TestGame.Boot(folder);
			// The music setting survives the restart.
			Assert.False(SettingsManager.IsMusicEnable());
		}

		[Fact]
		public void TheQuestsPanelShowsTheDaysQuest()
		{
			TestGame.Boot();
			TestGame.Click("playBtn");
			TestGame.Click("questsBtn");

			QuestData quest = QuestManager.instance.currentDailyQuests.Single();
			Assert.NotNull(TestGame.Find("QuestsPanel(Clone)"));
			Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == LocaleManager.instance.GetItem(quest.bQuest.title));
		}

		[Fact]
		public void ALibraryWithoutTheSystemsLanguageFallsBackToTheDefault()
		{
			Engine.Reset();
			TestGame.NewDataFolder();
			// Builds a library bundle that holds only the default language's localization.
			var www = new WWW(Application.streamingAssetsPath + "/Library_and.unity3d");
			Object library = www.assetBundle.Load("LibraryAsset", typeof(LibraryAsset));
			Object russian = www.assetBundle.Load("LocalizationLibrary_" + LocalizationLibrary.DEFAULT_LANGUAGE, typeof(LocalizationLibrary));
			System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Library");
			UnityEditor.BuildPipeline.BuildAssetBundleExplicitAssetNames(new[] { library, russian }, new[] { "LibraryAsset", "LocalizationLibrary_" + LocalizationLibrary.DEFAULT_LANGUAGE }, Application.persistentDataPath + "/Library/Library.unity3d");
			// The system language is then one the library lacks.
			System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("en-US");

			bool loaded = false;
			new GameObject("LibraryManager").AddComponent<LibraryManager>().CreateLibrary(() => loaded = true);
			TestGame.RunUntil(() => loaded);
			// Lookups fall back to the default language's strings.
			Assert.Equal("Загрузка...", LocaleManager.instance.GetItem("loadingTitle"));
		}

		[Fact]
		public void ACallChainRunsItsLinksInOrderThenCompletes()
		{
			var order = new System.Collections.Generic.List<int>();
			CallChain chain = null;
			// The constructor's callback runs last, and only after a ChainComplete is called with
			// no links left.
			chain = new CallChain(() => order.Add(0));
			// Link 1 completes itself, so link 2 runs at once.
			chain.AddChain(() => { order.Add(1); chain.ChainComplete(); });
			chain.AddChain(() => order.Add(2));
			chain.Start();
			Assert.Equal(new[] { 1, 2 }, order);
			// Link 2 never completes itself, so the final callback waits for this call.
			chain.ChainComplete();
			Assert.Equal(new[] { 1, 2, 0 }, order);
		}
	}
}
