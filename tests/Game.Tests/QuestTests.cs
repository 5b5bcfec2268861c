using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class QuestTests
	{
		public QuestTests()
		{
			TestGame.StartWithLibrary();
		}

		[Fact]
		public void EarningCoinsCompletesTheDailyAccumulateQuest()
		{
			AccumulateQuest item = QuestLibrary.instance.accumulateQuests.First(q => q.accumulate && q.isDailyQuest);
			QuestData quest = QuestData.CreateQuestData(item);
			QuestManager.instance.currentDailyQuests.Clear();
			QuestManager.instance.currentDailyQuests.Add(quest);

			UserData.instance.money.AddCount(Currency.Coins, item.value - 1);
			Assert.False(quest.isCompleted);
			UserData.instance.money.AddCount(Currency.Coins, 1);
			Assert.True(quest.isCompleted);
		}
	}
}
