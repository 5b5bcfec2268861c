/*
 * Exercises the user's persisted state. A load from save undoes changes made after the save. A
 * server object built from the user's own sync output overrides the fields it alters. Price
 * coverage, subtraction and the boost level cap also hold.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	public class UserDataTests
	{
		public UserDataTests()
		{
			TestGame.StartWithLibrary();
		}

		[Fact]
		public void SavedDataLoadsBackAndMergesTheServerUser()
		{
			UserData user = UserData.instance;
			user.money.AddCount(PriceLibrary.CURRENCY[0], 120);
			user.boosts.Upgrade(4);
			user.locations.SetRecord(1, 300);
			user.skins.AddNewSkin(3);
			user.skins.SetSkin(3);
			user.Save();
			int coins = user.money.GetCount(PriceLibrary.CURRENCY[0]);
			int magnet = user.boosts.GetCurrentLevel(4);

			user.money.AddCount(PriceLibrary.CURRENCY[0], 50);
			user.boosts.Upgrade(4);
			user.locations.SetRecord(1, 900);
			// Discards the changes made after the save, so coins, the boost level, the record and
			// the skin return to their saved values.
			user.LoadFromSave();

			Assert.Equal(coins, user.money.GetCount(PriceLibrary.CURRENCY[0]));
			Assert.Equal(magnet, user.boosts.GetCurrentLevel(4));
			Assert.Equal(300, user.locations.GetRecord(1));
			Assert.Equal(3, user.skins.GetCurrentSkin());

			string platform = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
			string id = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id);
			// Starts from the user's own sync strings, so unchanged fields such as coins match the
			// saved state. It then sets the second currency to 40 and the first location's score
			// to 500 to check that both are taken.
			var server = new JObject
			{
				{ "currency", JObject.Parse(UserData.MoneyForSync(platform, id)) },
				{ "boost", new JObject { { "4", 7 } } },
				{ "skin", JObject.Parse(UserData.SkinForSync(platform, id)) },
				{ "location", JArray.Parse(UserData.LocationForSync(platform, id)) }
			};
			server["currency"][PriceLibrary.CURRENCY[1]] = 40;
			server["location"][0]["score"] = 500;
			user.LoadFromServer(server);

			Assert.Equal(40, user.money.GetCount(PriceLibrary.CURRENCY[1]));
			Assert.Equal(coins, user.money.GetCount(PriceLibrary.CURRENCY[0]));
			Assert.Equal(7, user.boosts.GetCurrentLevel(4));
			Assert.Equal(500, user.locations.GetRecord(1));
			Assert.Equal(3, user.skins.GetCurrentSkin());
		}

		[Fact]
		public void APriceIsCoveredAndSubtracted()
		{
			PlayerMoneyData money = UserData.instance.money;
			var price = new Price(new JObject { { PriceLibrary.CURRENCY[1], 5 } });
			// Sets the balance to exactly 4, one short of the price of 5. Adding 3 then makes 7,
			// and paying leaves 2.
			money.AddCount(PriceLibrary.CURRENCY[1], 4 - money.GetCount(PriceLibrary.CURRENCY[1]));
			Assert.False(money.TestCovers(price));

			money.AddCount(PriceLibrary.CURRENCY[1], 3);
			Assert.True(money.TestCovers(price));
			money.SubtractMoney(price);
			Assert.Equal(2, money.GetCount(PriceLibrary.CURRENCY[1]));

			// A failed subtraction of 3 from a balance of 2 leaves the balance unchanged.
			Assert.False(money.SubtractMoney(Currency.Moneys, 3));
			Assert.Equal(2, money.GetCount(PriceLibrary.CURRENCY[1]));
		}

		[Fact]
		public void BoostLevelsStopAtTen()
		{
			PlayerBoostsData boosts = UserData.instance.boosts;
			for (int i = 0; i < 12; i++)
				boosts.Upgrade(3);
			Assert.Equal(10, boosts.GetCurrentLevel(3));
		}
	}
}
