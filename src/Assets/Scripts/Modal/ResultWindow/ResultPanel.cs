/*
 * Shows the end-of-run results window: the distance just run, the record saved for the location, a
 * leaderboard report and, for signed-in users who are online, a friends' top list for the
 * location. Present drives the sequence, and LoadTop's server callback fills up to four podium
 * slots. That callback also sets isLeader or isOvertaking, which Share reads later to choose
 * between a first-place wall post, an app request to the overtaken friend, or a plain run post.
 * Avatars and the location preview load in coroutines that write sprites into the serialized
 * images when each download finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using UnityEngine.SocialPlatforms;

using Facebook;

using Garmerel.UI;
using Garmerel.Utils;
using Garmerel.Server;

using PFExtensions;

public class ResultPanel : Window 
{
	[SerializeField]
	private Button closeBtn;
	[SerializeField]
	private Button replayBtn;
	[SerializeField]
	private Button authBtn;
	[SerializeField]
	private Button inviteBtn;
    [SerializeField]
	private Button shareBtn;
	[SerializeField]
	private Button shopBtn;
	[SerializeField]
	private GameObject topPanel;
	[SerializeField]
	private Text authText;
	[SerializeField]
	private Image overtakenFriendImage;
	[SerializeField]
	private Image overtakenMyImage;
	[SerializeField]
	private Image leaderImage;
	[SerializeField]
	private Text recordText;
	[SerializeField]
	private Image preview;
	[SerializeField]
	private Button shareAndPlayBtn;
	
	/// <summary>
	/// Set only by LoadTop's callback, when the sorted top list starts with the current user; Share
	/// checks it before isOvertaking.
	/// </summary>
	private bool isLeader = false;
	private bool isOvertaking = false;
	/// <summary>
	/// Platform id of the first friend returned by the overtaking request; Share sends the app
	/// request to this id.
	/// </summary>
	private string overtakingId;
	
	/// <summary>
	/// Buttons are wired once per instance, and the visibility set at the end follows
	/// authorization: signed-out users see only the auth button and text, and the share-and-play
	/// button stays hidden until LoadTop finds no friend records.
	/// </summary>
	private void Awake()
	{
		closeBtn.onClick.AddListener(() => {
			Dismiss();
			SceneManager.instance.LoadScene(Scenes.MainMenuScene);
		});
		replayBtn.onClick.AddListener(() => {
			Dismiss();
			WindowsDelegate.instance.ShowLocationInfo(LevelController.id, LevelController.availableBuffsID);
		});
		authBtn.onClick.AddListener(() => {
			SocialLogin();
		});
		inviteBtn.onClick.AddListener(() => {
			SocialInvite();
		});
        shareBtn.onClick.AddListener(() => {
            Share();
        });
		shopBtn.onClick.AddListener(() => {
			Dismiss();
			SceneManager.instance.ShowMainMenu(() => {
				PanelsDelegate.instance.ShowBoosts();
			});
		});
		// Makes the same post as Share's fallback branch: a random localized wallpost from the
		// SHARE item; only after the API call returns does it dismiss and reopen location info to
		// replay.
		shareAndPlayBtn.onClick.AddListener(() => {
			PlatformActionLibItem item = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.SHARE);
			PlatformActionWallpost wallpost = item.wallpost.GetRandomElement();
			
			JObject wallpostData = this.CreateJObject(LocaleManager.instance.GetItem(wallpost.title), 
				Controls.instance.staticUrl + LocaleManager.instance.GetItem(wallpost.picture),
				LocaleManager.instance.GetItem(wallpost.description),
				"https://play.google.com/store/apps/details?id=com.garmerel.barunner");
			this.WallPost("location", "me/barunner:ran", wallpostData.ToString(), () => {
				Dismiss();
				WindowsDelegate.instance.ShowLocationInfo(LevelController.id, LevelController.availableBuffsID);
			});
		});
		shareAndPlayBtn.gameObject.SetActive(false);
		topPanel.SetActive(SettingsManager.isAuthorized);
		shareBtn.gameObject.SetActive(SettingsManager.isAuthorized);
		inviteBtn.gameObject.SetActive(SettingsManager.isAuthorized);
		authBtn.gameObject.SetActive(!SettingsManager.isAuthorized);
		authText.gameObject.SetActive(!SettingsManager.isAuthorized);
	}
	
	/// <summary>
	/// Label and record both truncate passDistance to int, so 123.9 shows and stores 123; SetRecord
	/// runs before LoadTop, whose callback reads the user's own entry back through GetRecord.
	/// </summary>
	public override void Present(params object[] completion)
	{
		base.Present(completion);
		recordText.text = ((int)Player.Contollers.character.passDistance).ToString();
		LoadPreview();
		// MonoBehaviour.Invoke takes the method name as a string, so the music starts 2.5 seconds
		// later, and renaming PlayMenuTheme would silently break this call.
		this.Invoke("PlayMenuTheme", 2.5f);
		TryReportScore();
		UserData.instance.locations.SetRecord(LevelController.id, (int)Player.Contollers.character.passDistance);
        // When the next level unlocks, the unlock window is shown and LoadTop is skipped in this
        // call; Show also calls LoadTop.
        if(LevelStatistics.instance.CheckNextLevelUnlocked())
            WindowsDelegate.instance.ShowLocationUnlocked();
        else LoadTop();
		// Saves after SetRecord so the new record is persisted.
		UserData.instance.Save();
	}
	
	public override void Show()
	{
		base.Show();
		LoadTop();
	}
	
	private void PlayMenuTheme()
	{
		AudioManager.instance.PlayMusic(AudioClips.MenuMusic, true);
	}

    /// <summary>
    /// Branch order sets priority: leader post, then an app request to the overtaken friend,
    /// otherwise the plain run post. Both flags come from LoadTop's callback, so until it answers
    /// Share uses the plain post.
    /// </summary>
    private void Share()
	{
		if (this.isLeader)
		{
			PlatformActionLibItem item = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.FIRST_PLACE);
			PlatformActionWallpost wallpost = item.wallpost.GetRandomElement();
			
			JObject wallpostData = this.CreateJObject(LocaleManager.instance.GetItem(wallpost.title), 
				Controls.instance.staticUrl + LocaleManager.instance.GetItem(wallpost.picture),
				LocaleManager.instance.GetItem(wallpost.description),
				"https://play.google.com/store/apps/details?id=com.garmerel.barunner");
            this.WallPost("location", "me/barunner:won_first_place", wallpostData.ToString());
		}
		else if (this.isOvertaking)
		{
			PlatformActionLibItem item = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.OVERTAKE);
			// An app request addressed only to overtakingId, not a feed post.
			FB.AppRequest(LocaleManager.instance.GetItem(item.message.GetRandomElement()), new string[] { overtakingId });
		}
		else {
			PlatformActionLibItem item = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.SHARE);
			PlatformActionWallpost wallpost = item.wallpost.GetRandomElement();
			
			JObject wallpostData = this.CreateJObject(LocaleManager.instance.GetItem(wallpost.title), 
				Controls.instance.staticUrl + LocaleManager.instance.GetItem(wallpost.picture),
				LocaleManager.instance.GetItem(wallpost.description),
				"https://play.google.com/store/apps/details?id=com.garmerel.barunner");
			this.WallPost("location", "me/barunner:ran", wallpostData.ToString(), () => {
				Dismiss();
				WindowsDelegate.instance.ShowLocationInfo(LevelController.id, LevelController.availableBuffsID);
			});
		}
	}
	
	/// ::: Loading ::: ///
	
	private void LoadPreview()
	{
		// The bundle load starts only when isCached reports the location's bundle at version 0;
		// otherwise the Previews/preview_1 sprite from Resources is shown.
		LocationLibItem item = LocationLibrary.instance.GetItem(LevelController.id);
		string url = string.Format("{0}{1}", Controls.instance.staticUrl, item.bundle.url);

		if (DLCManager.isCached(url, 0))
		{
			// The loaded object is cast to Texture2D and the whole texture becomes a centre-pivot
			// sprite; the asset name is preview_ plus the level id, e.g. preview_3 for id 3.
			StartCoroutine(DLCManager.DownloadAssetBundle(
				url, 
				0, 
				System.Convert.ToUInt32(item.bundle.crc), 
				"preview_" + LevelController.id,
				(obj) => {
				Texture2D tex = obj as Texture2D;
				preview.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f));
			}));
		}
		else
		{
			preview.sprite = Resources.Load<Sprite>("Previews/preview_1");
		}
	}
	
	private void LoadTop()
	{
		// Turns the server rows into records, skipping the current user's row and taking the name
		// and avatar URL from FriendsManager by platform_id.
		System.Action<Garmerel.Server.Request.ResponseStatus, JToken> RequestTopSuccessCallback = (status, response) => {
			// The window may be destroyed before the request returns; Unity's overloaded == then
			// reports null and the callback stops before touching the UI.
			if (this == null) return;
			List<JToken> fbResults = new List<JToken>();
			if (response["response"] != null)
			{
				foreach (JToken s in (JArray)response["response"])
				{
					if ((string)s["platform_id"] == PlatformCurrent.GetUserId())
						continue;
					
					JToken friend = FriendsManager.GetFriend((string)s["platform_id"]);
					JObject record = new JObject();
					record.Add("id", (string)s["platform_id"]);
					record.Add("name", (string)friend["name"]);
					record.Add("avatar", (string)friend["picture"]["data"]["url"]);
					record.Add("record", (int)s["distance"]);
					
					fbResults.Add(record);
				}
			}

			// With no friend records the podium is skipped and the share-and-play button is
			// offered instead; topPanel keeps the state Awake gave it.
			if (fbResults.Count == 0)
            {
				shareAndPlayBtn.gameObject.SetActive(true);
                return;
            }
		   
			// The user's own entry takes its record from the stored location record (GetRecord),
			// not from passDistance.
			JObject userRecord = new JObject();
			userRecord.Add("id", PlatformCurrent.GetUserId());
			userRecord.Add("name", (UserData.instance.firstName + " " + UserData.instance.lastName));
			userRecord.Add("avatar", UserData.instance.avatar);
			userRecord.Add("record", UserData.instance.locations.GetRecord(LevelController.id));
			
			fbResults.Add(userRecord);
			// Sorts in descending order of record: 300, 450, 200 becomes 450, 300, 200. List.Sort
			// is unstable, so tied entries have no fixed order.
			fbResults.Sort((a, b) => ((int)b["record"] - (int)a["record"]));
			
			// Only ranks 0 to 3 map to slot children; a fifth entry (four friend rows plus the
			// user's own) keeps go null and is skipped.
			for (int i = 0; i < fbResults.Count; i++) 
			{
				GameObject go = null;
				
				if (i == 0)
					go = topPanel.transform.FindChild("1stPlace").gameObject;
				else if (i == 1)
					go = topPanel.transform.FindChild("2ndPlace").gameObject;
				else if (i == 2)
					go = topPanel.transform.FindChild("3rdPlace").gameObject;
				else if (i == 3)
					go = topPanel.transform.FindChild("4rdPlace").gameObject;
				if (go == null)
					continue;
				LoadFriend(go, 
					          (string)fbResults[i]["avatar"], 
					          (string)fbResults[i]["name"], (int)fbResults[i]["record"]);
			}
		   
			// Leader case: shows the user's avatar in leaderImage, reports the toTop quest and
			// raises the window's pivot to 0.65 vertically.
			if ((string)fbResults[0]["id"] == PlatformCurrent.GetUserId())
			{
				isLeader = true;
				QuestManager.instance.ReportFriendQuest(FriendQuest.FriendAction.toTop);
				StartCoroutine(LoadAvatar(UserData.instance.avatar, (sprite) => {
					leaderImage.sprite = sprite;
				}));
				
				leaderImage.gameObject.SetActive(true);
                RectTransform rt = this.GetComponent<RectTransform>();
                rt.pivot = new Vector2(0.5f, 0.65f);
			}
            else {
                // Otherwise asks the server which friend this run overtakes. Only the first
                // returned item is used because the loop breaks after it, and an empty response
                // leaves isOvertaking false.
                RequestOvertaking.Default(LevelController.id, (int)Player.Contollers.character.passDistance, (st, resp) => {
                    if (this == null) return;
                    foreach (JToken item in resp["response"])
                    {
                        overtakingId = (string)item["platform_id"];

                        int record = (int)item["distance"];

                        JToken friend = FriendsManager.GetFriend(overtakingId);

                        StartCoroutine(LoadAvatar((string)friend["picture"]["data"]["url"], (sprite) => {
                            overtakenFriendImage.sprite = sprite;
                        }));

                        StartCoroutine(LoadAvatar(UserData.instance.avatar, (sprite) => {
                            overtakenMyImage.sprite = sprite;
                        }));

                        overtakenFriendImage.gameObject.SetActive(true);
                        RectTransform rt = this.GetComponent<RectTransform>();
                        rt.pivot = new Vector2(0.5f, 0.65f);
                        isOvertaking = true;
                        QuestManager.instance.ReportFriendQuest(FriendQuest.FriendAction.overtake);
                        break;
                    }
                });
            }
			// Runs right after the overtaking request is sent, so the podium appears without
			// waiting for that answer.
			topPanel.SetActive(true);
		};
		
		// Requests only when signed in and online; otherwise the callback never runs and the
		// podium and share-and-play button stay as Awake left them.
		if (SettingsManager.isAuthorized && InternetHelper.Available())
		{
			RequestTop.Default(LevelController.id, 4, RequestTopSuccessCallback);
		}
	}
	
	/// <summary>
	/// The score and slot appear at once; the Photo image is filled later, when the avatar download
	/// finishes.
	/// </summary>
	private void LoadFriend(GameObject go, string avatar, string name, int record)
	{
		Text score = go.transform.FindChild("Scores").GetComponent<Text>();
		score.text = record.ToString();
		go.SetActive(true);
		
		StartCoroutine(LoadAvatar(avatar, (sprite) => {
			Image img = go.transform.FindChild("Photo").GetComponent<Image>();
			img.sprite = sprite;
		}));
	}
	
	/// <summary>
	/// Downloads the URL with WWW and passes a bottom-left-pivot sprite to the callback; an empty
	/// URL or a download error ends without a callback, so the image keeps its previous sprite.
	/// </summary>
	private IEnumerator LoadAvatar(string avatar, System.Action<Sprite> callback)
	{
		if ( string.IsNullOrEmpty(avatar) )
		{ Debug.Log("asdsadasdad");
			yield break;
		}
		
		WWW www = new WWW(avatar);
		
		yield return www;
		
		if (www.error != null)
			yield break;
		
		Sprite sprite = Sprite.Create(www.texture, 
		                              new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0f, 0f));
		
		if (callback != null)
		{
			callback(sprite);
		}
	}
	
	
	/// ::: Social Interactions ::: ///
	
	private void TryReportScore()
	{
		// Reports the truncated distance, authenticating the local user first if needed; nothing
		// is reported offline or after failed authentication, and the null callback ignores the
		// report's result.
		Debug.Log("Report score: " + (int)Player.Contollers.character.passDistance);
		if (InternetHelper.Available()) {
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((success) => {
				if (success)
				{
					Social.ReportScore((int)Player.Contollers.character.passDistance, Main.leaderboardID, null);
				}
				else {
					Debug.Log("Social error");
				}
			});
		}
		else
		{
			Social.ReportScore((int)Player.Contollers.character.passDistance, Main.leaderboardID, null);
		}
		}
	}
	
	/// <summary>
	/// Saves local data and shows the loading screen before sign-in; both result handlers hide the
	/// loading screen again.
	/// </summary>
	private void SocialLogin()
	{
		if (InternetHelper.Available())
		{
			SceneManager.instance.ShowLoading();
			UserData.instance.Save();
			PlatformCurrent.SignIn(OnSignInSuccess, OnSignInFail);
		}
		else
		{
			WindowsDelegate.instance.ShowAlert(
				LocaleManager.instance.GetItem("alertInternetErrorTitle"), 
				LocaleManager.instance.GetItem("alertInternetErrorText")
				);
		}
	}
	
	/// <summary>
	/// Dismisses this window and opens the result window again through ShowResult, then hides the
	/// loading screen.
	/// </summary>
	private void OnSignInSuccess(bool profileChange)
	{
		Dismiss();
		WindowsDelegate.instance.ShowResult();
		SceneManager.instance.HideLoading();
	}
	
	/// <summary>
	/// A sync request error keeps this window open and shows the server alert; any other failure
	/// reopens the result window as success does, then shows the Facebook error alert.
	/// </summary>
	private void OnSignInFail(bool isSyncRequestError)
	{
		if (isSyncRequestError)
		{
			SceneManager.instance.HideLoading();
			WindowsDelegate.instance.ShowAlert(
				LocaleManager.instance.GetItem("alertServerErrorTitle"), 
				LocaleManager.instance.GetItem("alertServerErrorText"));
		} 
		else
		{
			Dismiss();
			WindowsDelegate.instance.ShowResult();
			SceneManager.instance.HideLoading();
			WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertFBErrorTitle"), 
			                                  LocaleManager.instance.GetItem("alertFBErrorText"));
		}
	}
	
	private void SocialInvite()
	{
		if (InternetHelper.Available())
		{
			// The app_non_users filter limits the invite dialog to friends who don't use the app;
			// no recipients are preset.
			List<object> filters = new List<object>();
			filters.Add("app_non_users");
			
			PlatformActionLibItem item = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.INVITE);
			
			FB.AppRequest(LocaleManager.instance.GetItem(item.message.GetRandomElement()), null, filters);
		}
		else
		{
			WindowsDelegate.instance.ShowAlert(
				LocaleManager.instance.GetItem("alertInternetErrorTitle"), 
				LocaleManager.instance.GetItem("alertInternetErrorText"));
		}
	}
	
	/// <summary>
	/// Posts an Open Graph action: data goes under the nameObj key, explicitly shared unless
	/// nameObj is friend, with EVERYONE privacy. The callback runs whenever the API answers,
	/// because res is not checked first.
	/// </summary>
	private void WallPost(string nameObj, string query, string data, System.Action callback = null)
	{
		Debug.Log("DATA: " + data);
		
		Dictionary<string, string> feedParams = new Dictionary<string, string>();
		string isExplicit = nameObj == "friend" ? "false" : "true";
		feedParams["fb:explicitly_shared"] = isExplicit;
		feedParams[nameObj] = data;
		
		JObject privacy = new JObject();
		privacy.Add("value", "EVERYONE");

		feedParams["privacy"] = privacy.ToString();
		
		FB.API(query, HttpMethod.POST, (res) => {
			if (callback != null)
			{
				callback();
			}
			Debug.Log(res.Text);
		}, feedParams);
	}
	
	/// <summary>
	/// Builds the og:title, og:image, og:description and og:url properties of the posted object.
	/// </summary>
	private JObject CreateJObject(string title, string image, string desc, string url)
	{
		return new JObject(new JProperty("og:title", title), 
		                   new JProperty("og:image", image), 
		                   new JProperty("og:description", desc), 
		                   new JProperty("og:url", url));
	}
}
