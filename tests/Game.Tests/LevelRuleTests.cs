using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The level's rules, each seen on a run started from the location info window, with pick-ups and obstacles put in the player's way.
	public class LevelRuleTests
	{
		public LevelRuleTests()
		{
			TestGame.Boot();
		}

		static void Play(bool heart = false)
		{
			TestGame.Click("playBtn");
			if (heart)
				UserData.instance.buffs.AddCount(3, 1);
			WindowsDelegate.instance.ShowLocationInfo(1, new[] { 1, 5, 3, 2 });
			Engine.Run(1f);
			if (heart)
				TestGame.Find("buffsPanel/heart").GetComponent<Toggle>().isOn = true;
			Random.InitState(1);
			TestGame.Click("LocationInfoWindow(Clone)/playBtn");
			TestGame.RunUntil(() => Engine.CurrentScene == "LevelScene" && Player.Contollers.level != null);
			TestGame.RunUntil(() => Player.Contollers.character.passDistance > 1f);
		}

		static GameObject Place(string cell)
		{
			return ((GameObject)Resources.Load(cell)).Spawn(null, Player.Contollers.character.transform.position);
		}

		static void Crash()
		{
			Place("stoneP");
			TestGame.RunUntil(() => TestGame.Find("SaveWindow(Clone)") != null);
		}

		static bool Shown(string button)
		{
			return TestGame.Find("SaveWindow(Clone)/" + button) != null;
		}

		[Fact]
		public void AStoneKillsTheRunnerButNotTheRocket()
		{
			Play();
			Place("rocket");
			TestGame.RunUntil(() => Player.Contollers.boost.currentState == BoostState.OnRocket, 1f);
			GameObject stone = Place("stoneP");
			Engine.Run(0.5f);
			Assert.Equal(PlayerState.Run, Player.Contollers.state.currentState);
			Assert.False(stone.activeSelf);

			TestGame.RunUntil(() => Player.Contollers.boost.currentState == BoostState.Empty);
			Place("stoneP");
			Engine.Run(0.5f);
			Assert.Equal(PlayerState.Die, Player.Contollers.state.currentState);
		}

		[Fact]
		public void TheSaveWindowOffersTheFreeReviveOnceThenTheHeartAndTheBucks()
		{
			Play(true);
			Crash();
			Assert.True(Shown("freeBtn") && Shown("buffBtn"));
			Assert.False(Shown("forMoneyBtn") || Shown("freeWideBtn"));

			TestGame.Click("SaveWindow(Clone)/freeBtn");
			int price = Player.Contollers.level.restartPrice + Controls.instance.restartDeltaPrice;
			UserData.instance.money.AddCount(Currency.Moneys, price - UserData.instance.money.GetCount(PriceLibrary.CURRENCY[1]));
			Crash();
			Assert.True(Shown("forMoneyBtn") && Shown("buffBtn"));
			Assert.False(Shown("freeBtn"));

			TestGame.Click("SaveWindow(Clone)/buffBtn");
			Assert.Equal(0, UserData.instance.buffs.GetCount(3));
			Crash();
			Assert.True(Shown("forMoneyWideBtn"));
			Assert.False(Shown("buffBtn") || Shown("freeBtn"));

			int bucks = UserData.instance.money.GetCount(PriceLibrary.CURRENCY[1]);
			int shown = int.Parse(TestGame.TextAt("forMoneyWideBtn/forMoneyWideText"));
			TestGame.Click("SaveWindow(Clone)/forMoneyWideBtn");
			Assert.Equal(bucks - shown, UserData.instance.money.GetCount(PriceLibrary.CURRENCY[1]));
		}

		[Fact]
		public void CabbageFillsTheBarIntoABubbleThatEndsOnTime()
		{
			Play();
			Place("cabbage");
			TestGame.RunUntil(() => Player.Contollers.boost.currentState == BoostState.InBubble, 1f);
			float duration = SkinLibrary.instance.GetItem(UserData.instance.skins.GetCurrentSkin()).buffPower * BoostLibrary.instance.GetItem(2).GetEfficiency(UserData.instance.boosts.GetCurrentLevel(2)).efficiency;
			Assert.Equal(0f, Player.Data.stamina);

			Place("cabbage");
			Engine.Run(duration - 0.5f);
			Assert.Equal(BoostState.InBubble, Player.Contollers.boost.currentState);
			Assert.Equal(0f, Player.Data.stamina);
			Engine.Run(1f);
			Assert.Equal(BoostState.Empty, Player.Contollers.boost.currentState);
		}

		[Fact]
		public void TheLevelQuestCountsTheCoinsOfTheRun()
		{
			Play();
			QuestData quest = QuestData.CreateQuestData(new CollectQuest { item = CollectQuest.CollectItem.coins, value = 3, drop = new QuestDrop(Currency.Moneys, 5) });
			QuestManager.instance.currentLevelQuest = quest;
			int bucks = UserData.instance.money.GetCount(PriceLibrary.CURRENCY[1]);
			foreach (string cell in new[] { "coin", "coin", "cabbage" })
			{
				Place(cell);
				Engine.Run(0.2f);
			}
			Assert.Equal(2, quest.value);
			Assert.False(quest.isCompleted);

			Place("coin");
			Engine.Run(0.2f);
			Assert.True(quest.isCompleted);
			Assert.Equal(bucks + 5, UserData.instance.money.GetCount(PriceLibrary.CURRENCY[1]));
		}

		[Fact]
		public void PassingTheUnlockDistanceOpensTheNextLocation()
		{
			LocationLibrary.instance.GetItem(2).unlockData.count = 5;
			UserData.instance.locations.SetRecord(1, 4);
			Play();
			TestGame.RunUntil(() => Player.Contollers.character.passDistance > 5f);
			Crash();
			TestGame.Click("SaveWindow(Clone)/closeBtn");
			TestGame.RunUntil(() => TestGame.Find("LocationUnlockedWindow(Clone)") != null);
			TestGame.Click("LocationUnlockedWindow(Clone)/closeBtn");

			TestGame.Click("ResultPanel(Clone)/closeBtn");
			TestGame.RunUntil(() => Engine.CurrentScene == "MainMenuScene" && Object.FindObjectsOfType<LocationButton>().Length > 0);
			LocationButton second = Object.FindObjectsOfType<LocationButton>().Single(b => b.transform.Find("levelName").GetComponent<Text>().text == LocaleManager.instance.GetItem("location_2_title"));
			Assert.False(second.transform.Find("lockIcon").gameObject.activeSelf);
		}

		[Fact]
		public void TheFirstSegmentLeadsThenAnEventEveryThird()
		{
			Play();
			Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("backgroundP_sp"));
			var events = new List<bool>();
			Player.Contollers.character.OnTriggerEnter += collider =>
			{
				if (collider.name == "SpawnTrigger(Clone)")
					events.Add(Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("backgroundP")).OrderBy(t => t.position.y).Last().name.StartsWith("backgroundP_sp"));
			};
			TestGame.RunUntil(() =>
			{
				if (Player.Contollers.boost.currentState == BoostState.Empty)
					Place("rocket");
				return events.Count == 4;
			});
			Assert.Equal(new[] { true, false, false, true }, events);
		}
	}
}
