// Stands in for the Unity engine's Social and UnityEngine.SocialPlatforms (Google Play Games): the local user
// authenticates at once, reported scores are kept per board, and the leaderboard UI prints them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}

		static readonly LocalUser user = new LocalUser();
		public static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public static ILocalUser localUser
		{
			get { return user; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!scores.ContainsKey(board))
				scores[board] = new List<long>();
			scores[board].Add(score);
			if (callback != null)
				callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			foreach (var board in scores)
				Debug.Log("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
			if (scores.Count == 0)
				Debug.Log("Leaderboard: no scores");
		}
	}
}
