/*
 * Checks that daily quests advance from money changes. Earning coins completes an accumulate quest
 * at its exact target. A spend quest loaded from inline JSON counts only subtractions that
 * succeed. Each test makes its quest the only daily quest, so the manager's reports reach it.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	public class QuestTests
	{
		public QuestTests()
		{
			// xUnit builds a new instance for each test, so each test gets a fresh user, data
			// folder and loaded library.
			TestGame.StartWithLibrary();
		}

		[Fact]
		public void EarningCoinsCompletesTheDailyAccumulateQuest()
		{
			AccumulateQuest item = QuestLibrary.instance.accumulateQuests.First(q => q.accumulate && q.isDailyQuest);
			QuestData quest = QuestData.CreateQuestData(item);
			QuestManager.instance.currentDailyQuests.Clear();
			QuestManager.instance.currentDailyQuests.Add(quest);

			// One short of the target (for example 499 of 500) must leave the quest open, and the
			// next coin reaches it exactly.
			UserData.instance.money.AddCount(Currency.Coins, item.value - 1);
			Assert.False(quest.isCompleted);
			UserData.instance.money.AddCount(Currency.Coins, 1);
			Assert.True(quest.isCompleted);
		}

		[Fact]
		public void TheLibraryKeepsSpecialEventQuestsAndASpendQuestCountsOnlyWhatIsSpent()
		{
			LibraryLoader.LoadLocalization(new JObject(), null);
			QuestLibrary quests = LibraryLoader.LoadQuests(JArray.Parse(@"[
				{ 'id': 20, 'type': 'daily', 'title': 'Event run', 'picture': '', 'condition': [{ 'id': 3, 'data': { 'value': 500, 'coins': false } }], 'drop': [] },
				{ 'id': 21, 'type': 'daily', 'title': 'Spend 5', 'picture': '', 'condition': [{ 'id': 9, 'data': { 'value': 5, 'accumulate': 'false' } }], 'drop': [] }]"));
			Assert.Contains(quests.distanceQuests, q => q.id == 20 && q.isSpecialEvent);

			QuestData spend = QuestData.CreateQuestData(quests.accumulateQuests.Single());
			QuestManager.instance.currentDailyQuests.Clear();
			QuestManager.instance.currentDailyQuests.Add(spend);
			PlayerMoneyData money = UserData.instance.money;
			// Brings the balance to exactly 3 whatever it was (for example 7 plus -4), so the 5
			// below cannot be paid.
			money.AddCount(Currency.Moneys, 3 - money.GetCount(PriceLibrary.CURRENCY[1]));
			Assert.False(money.SubtractMoney(Currency.Moneys, 5));
			Assert.False(spend.isCompleted);
			money.AddCount(Currency.Moneys, 2);
			Assert.True(money.SubtractMoney(Currency.Moneys, 5));
			Assert.True(spend.isCompleted);
		}
	}
}
