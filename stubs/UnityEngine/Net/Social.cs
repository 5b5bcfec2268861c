// Stands in for the Unity engine's Social and UnityEngine.SocialPlatforms (Google Play Games): not in the engine stand-in yet.
using System;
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
		public static ILocalUser localUser
		{
			get { throw new NotSupportedException("Social.localUser: the games service is not in the engine stand-in yet"); }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			throw new NotSupportedException("Social.ReportScore: the games service is not in the engine stand-in yet");
		}

		public static void ShowLeaderboardUI()
		{
			throw new NotSupportedException("Social.ShowLeaderboardUI: the games service is not in the engine stand-in yet");
		}
	}
}
