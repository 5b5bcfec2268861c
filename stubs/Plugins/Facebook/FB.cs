// Stands in for the Facebook SDK for Unity (the static FB class). No network: Login signs in a local test
// account read from a JSON file, named by the FB_TEST_ACCOUNT environment variable, or else
// fb_test_account.json in Application.persistentDataPath. The file holds the account as the Graph API
// gives /me, plus its friends as /me/friends lists them:
//   { "id": "1", "first_name": "A", "last_name": "B", "gender": "male", "picture": { "data": { "url": "..." } },
//     "friends": [ { "id": "2", "name": "C D", "picture": { "data": { "url": "..." } } } ] }
// Without the file Login fails. API answers "me" and "me/friends" with the fields asked for, and records
// a POST to the user's wall in Posts; AppRequest is recorded in Requests. Callbacks are called at once.
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Facebook;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

public static class FB
{
	public class Post
	{
		public string id;
		public string query;
		public Dictionary<string, string> formData;
	}

	public class Request
	{
		public string id;
		public string message;
		public string[] to;
		public List<object> filters;
		public string data;
		public string title;
	}

	public static readonly List<Post> Posts = new List<Post>();
	public static readonly List<Request> Requests = new List<Request>();

	private static JObject account;

	public static bool IsLoggedIn
	{
		get { return account != null; }
	}

	public static string UserId
	{
		get { return account != null ? (string)account["id"] : null; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		string path = System.Environment.GetEnvironmentVariable("FB_TEST_ACCOUNT");
		if (string.IsNullOrEmpty(path))
		{
			path = Path.Combine(Application.persistentDataPath, "fb_test_account.json");
		}

		FBResult result;
		if (File.Exists(path))
		{
			account = JObject.Parse(File.ReadAllText(path));
			result = new FBResult(new JObject { { "is_logged_in", true }, { "user_id", UserId } }.ToString(Formatting.None));
		}
		else
		{
			account = null;
			result = new FBResult(null, "Login failed: no test account at " + path);
		}
		if (callback != null)
		{
			callback(result);
		}
	}

	public static void Logout()
	{
		account = null;
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		FBResult result = Answer(query, method, formData);
		if (callback != null)
		{
			callback(result);
		}
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Request request = new Request
		{
			id = (Requests.Count + 1).ToString(),
			message = message,
			to = to ?? new string[0],
			filters = filters,
			data = data,
			title = title
		};
		Requests.Add(request);
		if (callback != null)
		{
			callback(new FBResult(new JObject { { "request", request.id }, { "to", new JArray(request.to) } }.ToString(Formatting.None)));
		}
	}

	private static FBResult Answer(string query, HttpMethod method, Dictionary<string, string> formData)
	{
		if (account == null)
		{
			return new FBResult(null, "An active access token must be used to query information about the current user.");
		}

		string[] parts = query.TrimStart('/').Split('?');
		string path = parts[0];
		string[] fields = null;
		if (parts.Length > 1)
		{
			foreach (string parameter in parts[1].Split('&'))
			{
				if (parameter.StartsWith("fields="))
				{
					fields = parameter.Substring("fields=".Length).Split(',').Select(f => f.Trim().Split('.')[0]).ToArray();
				}
			}
		}

		if (method == HttpMethod.POST && path.StartsWith("me/"))
		{
			Post post = new Post
			{
				id = UserId + "_" + (Posts.Count + 1),
				query = path,
				formData = formData != null ? new Dictionary<string, string>(formData) : new Dictionary<string, string>()
			};
			Posts.Add(post);
			return new FBResult(new JObject { { "id", post.id } }.ToString(Formatting.None));
		}
		if (method == HttpMethod.GET && path == "me")
		{
			return new FBResult(Select(account, fields).ToString(Formatting.None));
		}
		if (method == HttpMethod.GET && path == "me/friends")
		{
			JArray friends = new JArray();
			foreach (JObject friend in account["friends"] ?? new JArray())
			{
				friends.Add(Select(friend, fields));
			}
			return new FBResult(new JObject { { "data", friends } }.ToString(Formatting.None));
		}
		return new FBResult(null, "Unsupported " + method + " request: " + path);
	}

	// The object's fields named in the query (id and name when none are), as the Graph API answers.
	private static JObject Select(JObject source, string[] fields)
	{
		JObject answer = new JObject();
		foreach (string field in fields ?? new[] { "id", "name" })
		{
			if (source[field] != null)
			{
				answer[field] = source[field].DeepClone();
			}
		}
		return answer;
	}
}
