/*
 * Facebook platform. It logs in through the SDK, writes "fb" and the user ID into settings, then
 * loads the profile and friends with Graph API queries and feeds them into PlatformBase's shared
 * flow. GetMe and GetFriends log in first when there is no session, then run the same query. Their
 * callbacks turn errors into an empty friend list, so the chain still reaches Sync. The GetFriends
 * overload that takes a callback only returns the list and never syncs.
 */
using System;
using System.Collections.Generic;

using Facebook;

using Newtonsoft.Json.Linq;

public class PlatformFacebook : PlatformBase
{
    /// <summary>
    /// Comma-separated list passed to every FB.Login call in this class.
    /// </summary>
    public const string PERMISSIONS = "publish_actions, email, public_profile, user_friends";

    private static PlatformFacebook _instance;

    /// <summary>
    /// Set only by LogIn's init callback, so later LogIn calls skip FB.Init.
    /// </summary>
    public static bool isInit = false;

    public static PlatformFacebook instance
    {
        get
        {
            if (_instance == null)
                _instance = new PlatformFacebook();
            return _instance;
        }
    }

    /// <summary>
    /// Without initialisation, FB.Init runs first and its callback calls LogIn again, which then
    /// takes the initialised branch. An existing session is logged out, so each call starts a new
    /// login. The login callback checks FB.IsLoggedIn, not the result. It calls ChangeProfile
    /// before successCallback, so PlatformBase reads the new settings.
    /// </summary>
    public void LogIn(Action successCallback = null, Action failCallback = null)
    {
        FacebookDelegate logInCallback = (FBResult res) =>
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("ACCESS TOKEN received");
                ChangeProfile();
                if (successCallback != null)
                {
                    successCallback();
                }
            }
            else
            {
                if (failCallback != null)
                {
                    failCallback();
                }
            }
        };

        InitDelegate initCallback = () => 
        {
            isInit = true;
            LogIn(successCallback, failCallback);
        };

        if (isInit)
        {
            if (FB.IsLoggedIn)
            {
                FB.Logout();
            }
            FB.Login(PERMISSIONS, logInCallback);
        }
        else
            FB.Init(initCallback);
    }

    public override string GetName()
    {
        return "fb";
    }

    /// <summary>
    /// Falls back to the stored ID when there is no session.
    /// </summary>
    public override string GetUserId()
    {
        if (FB.IsLoggedIn)
        {
            return FB.UserId;
        }

        return SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id);
    }

    public override void ChangeProfile()
    {
        SettingsManager.SetSettingValue(SettingsManager.SETTINGS.platform, GetName());
        SettingsManager.SetSettingValue(SettingsManager.SETTINGS.id, GetUserId());
    }

    /// <summary>
    /// When not logged in, the profile query runs inside the login callback whatever the login
    /// result was.
    /// </summary>
    public override void GetMe()
    {
        if (!FB.IsLoggedIn)
        {
            FB.Login(PERMISSIONS,(FBResult res) =>
            {
                FB.API("/me?fields=id,first_name,last_name,picture.height(250).width(250),gender",
                    HttpMethod.GET, FacebookGetMeCallback);
            });
        }
        else
            FB.API("/me?fields=id,first_name,last_name,picture.height(250).width(250),gender",
                HttpMethod.GET, FacebookGetMeCallback);
    }
   
    /// <summary>
    /// On error it loads the saved user and jumps to OnGetAppFriendsDone with no friends, skipping
    /// GetFriends. On success it stores the first name, last name and picture URL, then fetches
    /// friends.
    /// </summary>
    private void FacebookGetMeCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("LOGIN getMeDone token==null");
            UserData.instance.LoadFromSave();
            OnGetAppFriendsDone(new List<JToken>());
            return;
        }
        Debug.Log("LOGIN getMeDone token!=null");

        // process the response here
        JToken data = JToken.Parse(result.Text);
        Debug.Log("GET ME DONE SOCIAL ID = " + (string)data["id"]);

        UserData.instance.firstName = (string)data["first_name"];
        UserData.instance.lastName = (string)data["last_name"];
        UserData.instance.avatar = (string)data["picture"]["data"]["url"];


        TryGetFriends();
    }

    #region GET APP FRIENDS
    public override void GetFriends()
    {
        if (!FB.IsLoggedIn)
        {
            FB.Login(PERMISSIONS, (FBResult res) =>
            {
                FB.API("/me/friends?fields=id,name,picture.height(250).width(250)",
                HttpMethod.GET, FacebookGetAppFriendsCallback);
            });
        }
        else
            FB.API("/me/friends?fields=id,name,picture.height(250).width(250)",
                HttpMethod.GET, FacebookGetAppFriendsCallback);
    }

    /// <summary>
    /// Collects each entry of the "data" array (two friends give a list of two JTokens) and passes
    /// the list to OnGetAppFriendsDone, which continues to Sync. An error gives an empty list.
    /// </summary>
    private void FacebookGetAppFriendsCallback(FBResult result)
    {
        if (result.Error != null)
        {
            OnGetAppFriendsDone(new List<JToken>());
            return;
        }
        JToken data = JToken.Parse(result.Text);
        List<JToken> friends = new List<JToken>();
        foreach (JToken friend in data["data"])
        {
            friends.Add(friend);
        }
        Debug.Log("FRIENDS COUNT = " + friends.Count);

        OnGetAppFriendsDone(friends);
    }

    /// <summary>
    /// Uses the same query and parsing as GetFriends(), but the list goes only to callback, and is
    /// empty on error. FriendsManager and Sync are not touched.
    /// </summary>
    public override void GetFriends(Action<List<JToken>> callback)
    {
        Action<FBResult> OnGet = (FBResult res) =>
        {
            if (res.Error != null)
            {
                if (callback != null)
                {
                    callback(new List<JToken>());
                }
                return;
            }
            JToken data = JToken.Parse(res.Text);
            List<JToken> friends = new List<JToken>();
            foreach (JToken friend in data["data"])
            {
                friends.Add(friend);
            }
            if (callback!=null)
            {
                callback(friends);
            }
        };

        if (!FB.IsLoggedIn)
        {
            FB.Login(PERMISSIONS, (FBResult res) =>
            {
                FB.API("/me/friends?fields=id,name,picture.height(250).width(250)",
                HttpMethod.GET, result => { OnGet(result); });
            });
        }
        else
        {
            FB.API("/me/friends?fields=id,name,picture.height(250).width(250)",
                HttpMethod.GET, result => { OnGet(result); });
        }
    }
    #endregion GET FRIENDS
}
