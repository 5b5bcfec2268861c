/*
 * Keeps the platform's friend list as JSON tokens, read by their "id" field; GetFriends replaces
 * it with PlatformCurrent's list and then calls done.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

// The player's friends on the current platform
public static class FriendsManager
{
	private static List<JToken> friends = new List<JToken>();

	public static void SetFriends(List<JToken> list)
	{
		friends = list;
	}

	public static List<string> GetFriendsIDs()
	{
		return friends.ConvertAll(friend => (string)friend["id"]);
	}

	public static JToken GetFriend(string id)
	{
		return friends.Find(friend => (string)friend["id"] == id);
	}

	public static void GetFriends(Action done)
	{
		// When not authorized, the list stays as it was, but done still runs.
		if (!SettingsManager.isAuthorized)
		{
			done();
			return;
		}

		PlatformCurrent.GetFriends((List<JToken> list) =>
		{
			SetFriends(list);
			done();
		});
	}
}
