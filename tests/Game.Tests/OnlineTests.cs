using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The jobs that talk to the game server stand-in, and what the code does when it can't.
	public class OnlineTests
	{
		static void SignIn()
		{
			TestGame.Boot(online: true);
			TestGame.Click("socialBtn");
			TestGame.RunUntil(() => Engine.CurrentScene == "MainMenuScene");
		}

		// The steps with the Facebook stand-in reading its account from another file.
		static void WithFacebookAccount(string file, Action steps)
		{
			// The run-wide account path set by TestServer is restored even when steps throw.
			string account = Environment.GetEnvironmentVariable("FB_TEST_ACCOUNT");
			Environment.SetEnvironmentVariable("FB_TEST_ACCOUNT", file);
			try
			{
				steps();
			}
			finally
			{
				Environment.SetEnvironmentVariable("FB_TEST_ACCOUNT", account);
			}
		}

		[Fact]
		public void TheBootUpdatesTheLibraryAndTheMenuShowsTheNews()
		{
			TestGame.Boot(online: true);
			Assert.Equal("2", SettingsManager.GetSettingValue(SettingsManager.SETTINGS.libraryVersion));

			TestGame.Click("playBtn");
			Assert.NotNull(TestGame.Find("NewsWindow(Clone)"));
		}

		[Fact]
		public void SignInLogsInTheTestAccountAndSyncsWithItsFriends()
		{
			SignIn();

			Assert.Equal("fb", SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform));
			Assert.Equal("100001", SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id));
			Assert.Equal("Alex", UserData.instance.firstName);
			Assert.Equal(new[] { "100002", "100003", "100004" }, FriendsManager.GetFriendsIDs().Select(id => id.ToString()).ToArray());
			Assert.True(SettingsManager.isAuthorized);
		}

		[Fact]
		public void TheLocationInfoListsTheFriendsTop()
		{
			SignIn();
			WindowsDelegate.instance.ShowLocationInfo(1, new[] { 1, 5, 3, 2 });
			TestGame.Click("LocationInfoWindow(Clone)/topBtn");

			TestGame.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == "1500"));
		}

		[Fact]
		public void TheLibraryLoadsFromTheServersJsonThroughARedirect()
		{
			TestGame.Boot(online: true);
			bool loaded = false;
			LibraryManager.instance.UpdateLibraryFromJSON(() => loaded = true);

			// No frames run between the call and this check, so the update finishes within the
			// call.
			Assert.True(loaded);
			Assert.Equal(2, LocationLibrary.instance.items.Count);
			Assert.Equal("Loading...", LocaleManager.instance.GetItem("loadingTitle"));
		}

		[Fact]
		public void TheCoinBankListsItsPacksAndABuyStaysUnpaid()
		{
			TestGame.Boot();
			TestGame.Click("playBtn");
			TestGame.Click("bankCoinsBtn");
			BankCoinItem[] packs = UnityEngine.Object.FindObjectsOfType<BankCoinItem>();
			Assert.Equal(BankLibrary.instance.GetCurrencyCoins().Count, packs.Length);

			int coins = UserData.instance.money.GetCount(PriceLibrary.CURRENCY[0]);
			// Pressing a pack makes no payment, so the coin count must not change.
			packs[0].GetComponentInChildren<Button>().Press();
			Engine.Run(1f);
			Assert.Equal(coins, UserData.instance.money.GetCount(PriceLibrary.CURRENCY[0]));
		}

		[Fact]
		public void ASyncErrorKeepsTheCachedUser()
		{
			TestGame.Boot(online: true);
			UserData.instance.money.AddCount(PriceLibrary.CURRENCY[0], 30);
			UserData.instance.Save();
			// The user is saved before the server stops; after that, the proxy refuses the sync.
			TestServer.Stop();

			bool? failed = null;
			PlatformCurrent.Sync(profileChange => failed = false, isSyncRequestError => failed = true);
			TestGame.RunUntil(() => failed.HasValue);

			Assert.True(failed);
			// A failed sync leaves the cached coins in place.
			Assert.Equal(30, UserData.instance.money.GetCount(PriceLibrary.CURRENCY[0]));
		}

		[Fact]
		public void ARequestToAServerThatDoesNotAnswerTimesOut()
		{
			TestServer.Stop();
			// Holds the proxy port and accepts connections but never answers.
			var silent = new TcpListener(IPAddress.Loopback, TestServer.Port);
			silent.Start();
			try
			{
				var clock = System.Diagnostics.Stopwatch.StartNew();
				var error = Assert.Throws<WebException>(() => UrlRequest.GetResponse("https://library.example/app-and/lib/"));
				Assert.Equal(WebExceptionStatus.Timeout, error.Status);
				// The request gives up well under five seconds.
				Assert.True(clock.ElapsedMilliseconds < 5000);
			}
			finally
			{
				silent.Stop();
			}
		}

		[Fact]
		public void AFailedFacebookLoginStaysOnTheStartScreen()
		{
			TestGame.Boot(online: true);
			// With no account file, the Facebook login fails.
			WithFacebookAccount(Path.Combine(Application.persistentDataPath, "no-account.json"), () =>
			{
				TestGame.Click("socialBtn");
				Engine.Run(2f);
			});
			Assert.Equal("StartScene", Engine.CurrentScene);
			Assert.False(SettingsManager.isAuthorized);
		}

		[Fact]
		public void ABootWhoseFriendsRequestFailsStillReachesTheStartScreen()
		{
			SignIn();
			string folder = Application.persistentDataPath;
			// The second boot on the same folder fails its friends request, yet Boot still waits
			// for the start screen.
			WithFacebookAccount(Path.Combine(folder, "no-account.json"), () => TestGame.Boot(folder, online: true));
			Assert.Empty(FriendsManager.GetFriendsIDs());
		}

		[Fact]
		public void ARequestMayLeaveOutItsFailCallback()
		{
			TestGame.Boot(online: true);
			string response = null;
			// Only the success callback is passed.
			UrlRequest.GetResponse("http://game-server.example/ping.php", r => response = r);
			TestGame.RunUntil(() => response != null);
		}

		[Fact]
		public void AShopIconThatFailsToDownloadLeavesTheBundledOne()
		{
			TestGame.Boot(online: true);
			TestGame.Click("playBtn");
			foreach (BoostLibItem boost in BoostLibrary.instance.items)
				boost.pictureUrl = "boosts/missing";
			TestGame.Click("boostsBtn");
			Engine.Run(2f);

			Assert.All(UnityEngine.Object.FindObjectsOfType<BoostShopItem>(), item => Assert.Equal(1f, item.transform.Find("icon").GetComponent<Image>().sprite.bounds.size.x));
		}

		[Fact]
		public void TheLocationInfoTopShowsTheBestFourWhenTheUserIsFifth()
		{
			// A copy of the seeded account with a fifth friend, written to a temporary file.
			JObject account = JObject.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("FB_TEST_ACCOUNT")));
			((JArray)account["friends"]).Add(new JObject { { "id", "100005" }, { "name", "Ivan Petrov" }, { "picture", account["picture"] } });
			string accountFile = Path.GetTempFileName();
			File.WriteAllText(accountFile, account.ToString());
			WithFacebookAccount(accountFile, SignIn);
			string friendFile = Path.Combine(TestServer.data, "users", "fb", "100005.json");
			try
			{
				// The new friend has 900 on location 1 and lists the signed-in user as a friend.
				File.WriteAllText(friendFile, "{ \"location\": [ { \"id\": 1, \"score\": 900 } ], \"friends\": [ \"100001\" ] }");
				WindowsDelegate.instance.ShowLocationInfo(1, new[] { 1, 5, 3, 2 });
				TestGame.Click("LocationInfoWindow(Clone)/topBtn");
				TestGame.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == "350"));
			}
			finally
			{
				// Removed so other tests see only the seeded friends.
				File.Delete(friendFile);
			}
			// The signed-in user, ranked fifth, is left out of the top four.
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.text == "Alex Runner");
		}
	}
}
