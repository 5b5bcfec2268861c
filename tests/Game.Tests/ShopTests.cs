/*
 * Drives the main menu by pressing buttons after a full boot. It checks shop purchases, quest
 * changes and location unlocks against balances and quest progress. Tests grant exactly the price
 * they need, so a zero balance afterwards shows the whole amount was taken. A helper installs a
 * single daily shop quest to catch the report.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The shops and the quests panel in the main menu, and the quests their actions report to.
	public class ShopTests
	{
		/// <summary>
		/// Builds the quest directly rather than from the library, with an empty drop, and makes it
		/// the only daily quest so a shop action can complete it.
		/// </summary>
		static QuestData DailyShopQuest(ShopQuest.ShopActionType action, ShopQuest.ItemType item)
		{
			QuestData quest = QuestData.CreateQuestData(new ShopQuest { action = action, item = item, isDailyQuest = true, drop = new QuestDrop() });
			QuestManager.instance.currentDailyQuests.Clear();
			QuestManager.instance.currentDailyQuests.Add(quest);
			return quest;
		}

		static void OpenMenu()
		{
			TestGame.Boot();
			TestGame.Click("playBtn");
		}

		[Fact]
		public void ABoostUpgradeCostsItsLevelsPriceAndReportsTheShopQuest()
		{
			OpenMenu();
			QuestData quest = DailyShopQuest(ShopQuest.ShopActionType.improve, ShopQuest.ItemType.boost);
			TestGame.Click("boostsBtn");
			BoostShopItem item = Object.FindObjectOfType<BoostShopItem>();
			// Finds which boost the first shop item shows by matching its localized title against
			// the item's name text.
			int id = BoostLibrary.instance.items.First(b => LocaleManager.instance.GetItem(b.title) == item.transform.Find("name").GetComponent<UnityEngine.UI.Text>().text).id;
			int price = BoostLibrary.instance.GetItem(id).GetEfficiency(1).price;
			// This is exactly the level 1 price, so after buying, the balance is back to zero. The
			// second press below then cannot afford the next level, leaves the level at 1 and
			// raises an alert.
			UserData.instance.money.AddCount(PriceLibrary.CURRENCY[0], price);

			TestGame.Click("BoostShopItem(Clone)/buyButton");
			Assert.Equal(1, UserData.instance.boosts.GetCurrentLevel(id));
			Assert.Equal(0, UserData.instance.money.GetCount(PriceLibrary.CURRENCY[0]));
			Assert.True(quest.isCompleted);

			TestGame.Click("BoostShopItem(Clone)/buyButton");
			Assert.Equal(1, UserData.instance.boosts.GetCurrentLevel(id));
			Assert.NotNull(TestGame.Find("AlertWindow(Clone)"));
		}

		[Fact]
		public void ABuffBoughtIsCountedAndReportsTheShopQuest()
		{
			OpenMenu();
			QuestData quest = DailyShopQuest(ShopQuest.ShopActionType.buy, ShopQuest.ItemType.buff);
			UserData.instance.money.AddCount(PriceLibrary.CURRENCY[0], 10000);
			UserData.instance.money.AddCount(PriceLibrary.CURRENCY[1], 10000);
			TestGame.Click("skillsBtn");
			// Summed over every buff because the test does not know which buff the first shop item
			// sells.
			var counts = BuffLibrary.instance.items.Sum(b => UserData.instance.buffs.GetCount(b.id));

			TestGame.Click("BuffShopItem(Clone)/buyButton");
			Assert.Equal(counts + 1, BuffLibrary.instance.items.Sum(b => UserData.instance.buffs.GetCount(b.id)));
			Assert.True(quest.isCompleted);
		}

		[Fact]
		public void TheAppearanceButtonOpensTheSkinsAndASkinIsChosen()
		{
			OpenMenu();
			QuestData quest = DailyShopQuest(ShopQuest.ShopActionType.buy, ShopQuest.ItemType.skin);
			TestGame.Click("appearanceBtn");
			SkinShopItem[] items = Object.FindObjectsOfType<SkinShopItem>();
			Assert.Equal(SkinLibrary.instance.items.Count, items.Length);

			items.Last().transform.Find("buyButton").GetComponent<UnityEngine.UI.Button>().Press();
			Assert.NotEqual(2, UserData.instance.skins.GetCurrentSkin());
			Assert.True(quest.isCompleted);
		}

		[Fact]
		public void ChangingTheQuestsCostsBucksByTheirCount()
		{
			OpenMenu();
			TestGame.Click("questsBtn");
			// The price list is indexed by the number of daily quests minus one, so with a single
			// quest the first entry applies.
			int price = Controls.instance.questChangePrices[QuestManager.instance.currentDailyQuests.Count - 1];
			QuestData before = QuestManager.instance.currentDailyQuests.Single();

			// With nothing in the second currency the change is refused: the same quest object
			// stays and an alert opens.
			TestGame.Click("changeButton");
			Assert.Same(before, QuestManager.instance.currentDailyQuests.Single());
			Assert.NotNull(TestGame.Find("AlertWindow(Clone)"));

			UserData.instance.money.AddCount(PriceLibrary.CURRENCY[1], price);
			TestGame.Click("questsBtn");
			TestGame.Click("changeButton");
			Assert.NotSame(before, QuestManager.instance.currentDailyQuests.Single());
			Assert.Equal(0, UserData.instance.money.GetCount(PriceLibrary.CURRENCY[1]));
		}

		[Fact]
		public void TheLockedLocationIsBoughtForItsPrice()
		{
			OpenMenu();
			LocationLibItem location = LocationLibrary.instance.GetItem(2);
			WindowsDelegate.instance.ShowLocationLockInfo(2, null);
			// Lets the window appear before its buy button is searched for.
			Engine.Run(1f);
			TestGame.Click("LocationLockInfoWindow(Clone)/buyBtn");
			Assert.False(UserData.instance.locations.CheckUnlock(2));

			// Grants exactly the second-currency part of the unlock price, which the purchase then
			// spends down to zero.
			UserData.instance.money.AddCount(PriceLibrary.CURRENCY[1], location.unlockPrice.GetCount(PriceLibrary.CURRENCY[1]));
			WindowsDelegate.instance.ShowLocationLockInfo(2, null);
			Engine.Run(1f);
			TestGame.Click("LocationLockInfoWindow(Clone)/buyBtn");
			Assert.True(UserData.instance.locations.CheckUnlock(2));
			Assert.Equal(0, UserData.instance.money.GetCount(PriceLibrary.CURRENCY[1]));
			Assert.NotNull(TestGame.Find("LocationInfoWindow(Clone)"));
		}

		[Fact]
		public void ALevelQuestPaysItsDropOnce()
		{
			OpenMenu();
			FailQuest item = QuestLibrary.instance.failQuests.First(q => !q.isDailyQuest);
			QuestManager.instance.currentLevelQuest = QuestData.CreateQuestData(item);
			Currency currency = item.drop.currency;
			// Coins map to the first currency name and any other drop currency to the second.
			string name = PriceLibrary.CURRENCY[currency == Currency.Coins ? 0 : 1];

			// The quest is reported twice, yet the balance must equal one drop, so a completed
			// quest pays nothing more.
			QuestManager.instance.ReportFailQuest(item.obstacleType);
			QuestManager.instance.ReportFailQuest(item.obstacleType);
			Assert.Equal(item.drop.count, UserData.instance.money.GetCount(name));
			Assert.True(QuestManager.instance.currentLevelQuest.isCompleted);
		}
	}
}
