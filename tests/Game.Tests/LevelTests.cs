using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A run on a location: started from its info window, to the death, the save window and the result.
	public class LevelTests
	{
		static void Play(int location, bool online = false)
		{
			TestGame.Boot(online: online);
			TestGame.Click("playBtn");
			// The array's meaning stays with ShowLocationInfo; the online top test passes the same
			// values.
			WindowsDelegate.instance.ShowLocationInfo(location, new[] { 1, 5, 3, 2 });
			// Gives the window a second to open, since Find only sees active objects.
			Engine.Run(1f);
			TestGame.Click("LocationInfoWindow(Clone)/playBtn");
			// Waits for the level as well as the scene, because the tests read
			// Player.Contollers.level right after.
			TestGame.RunUntil(() => Engine.CurrentScene == "LevelScene" && Player.Contollers.level != null);
		}

		static void RunToDeath()
		{
			TestGame.RunUntil(() => Player.Contollers.state.currentState == PlayerState.Die, 60f);
			// A death may open either window, so the caller decides which one to drive.
			TestGame.RunUntil(() => TestGame.Find("SaveWindow(Clone)") != null || TestGame.Find("ResultPanel(Clone)") != null);
		}

		[Fact]
		public void ARunEndsInTheSaveWindowThenTheResultKeepsTheRecord()
		{
			Play(1);
			TestGame.RunUntil(() => Player.Contollers.character.passDistance > 10f, 30f);
			Assert.Equal(PlayerState.Run, Player.Contollers.state.currentState);
			RunToDeath();

			Assert.NotNull(TestGame.Find("SaveWindow(Clone)/freeWideBtn"));
			TestGame.Click("SaveWindow(Clone)/closeBtn");
			TestGame.RunUntil(() => TestGame.Find("ResultPanel(Clone)") != null);
			// The record is the distance truncated to an int, so 123.9 is stored as 123.
			Assert.Equal((int)Player.Contollers.character.passDistance, UserData.instance.locations.GetRecord(1));

			TestGame.Click("ResultPanel(Clone)/closeBtn");
			TestGame.RunUntil(() => Engine.CurrentScene == "MainMenuScene");
		}

		[Fact]
		public void TheResultsShopButtonLandsOnTheBoostsPanel()
		{
			Play(1);
			RunToDeath();
			TestGame.Click("SaveWindow(Clone)/closeBtn");
			TestGame.RunUntil(() => TestGame.Find("ResultPanel(Clone)") != null);

			TestGame.Click("ResultPanel(Clone)/shopBtn");
			TestGame.RunUntil(() => Engine.CurrentScene == "MainMenuScene");
			Engine.Run(1f);
			Assert.NotNull(TestGame.Find("BoostsPanel(Clone)"));
		}

		[Fact]
		public void AFreeReviveResumesTheRunAndCountsTheRessurectQuest()
		{
			Play(1);
			// Added after Play so the quest is among the day's quests when the revive reports it.
			QuestData quest = QuestData.CreateQuestData(new RessurectQuest { value = 1, isDailyQuest = true, drop = new QuestDrop() });
			QuestManager.instance.currentDailyQuests.Add(quest);
			RunToDeath();

			TestGame.Click("SaveWindow(Clone)/freeWideBtn");
			// Each revive adds one to restartCount.
			Assert.Equal(1, Player.Contollers.level.restartCount);
			Assert.NotEqual(PlayerState.Die, Player.Contollers.state.currentState);
			Assert.True(quest.isCompleted);

			RunToDeath();
			// A second death in the same run offers no free revive.
			Assert.Null(TestGame.Find("SaveWindow(Clone)/freeWideBtn"));
		}

		[Fact]
		public void TheSecondLocationPlaysFromItsDownloadedBundle()
		{
			TestGame.Boot(online: true);
			// Setting location 1's record to location 2's unlock count unlocks location 2.
			UserData.instance.locations.SetRecord(1, LocationLibrary.instance.GetItem(2).unlockData.count);
			Play(2, online: true);

			TestGame.RunUntil(() => Object.FindObjectsOfType<Obstacle>().Any(o => Garmerel.Constants.CELL.LEVEL.MESOZOIC.keyPath.Values.Any(name => o.name.StartsWith(name))));
			Assert.Equal(2, LevelController.id);
		}

		[Fact]
		public void ATemplateIsReversedIntoColumnsFromTheBottom()
		{
			var item = new TemplateLibItem { template = new Template { obstacles = new System.Collections.Generic.List<SArray>(), boosts = new System.Collections.Generic.List<SArray>() } };
			item.template.obstacles.Add(new SArray { height = 0, width = 2, val = 7 });
			item.template.boosts.Add(new SArray { height = 5, width = 1, val = 3 });
			item.ReverseTemplate();

			// The column is the width and the row is counted from the bottom: height 0 lands in
			// row 5 and height 5 lands in row 0.
			Assert.Equal(7, item.template.obstaclesReverse[2, 5]);
			Assert.Equal(3, item.template.boostsReverse[1, 0]);
		}
	}
}
