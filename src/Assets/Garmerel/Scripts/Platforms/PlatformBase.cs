/*
 * Runs the sign-in and sync flow shared by every platform, keeping the callbacks and the pre-login
 * profile in static fields. SignIn always starts a Facebook login. On success it records whether
 * the platform or ID changed, then calls the current platform's GetMe. For Facebook, GetMe leads
 * through GetFriends to OnGetAppFriendsDone and then Sync, and an exception in GetMe or GetFriends
 * skips ahead. OnSyncGet merges the saved copy with the server's user and reports
 * onSyncSuccess(profileChange). Failures report onSyncFail(false) after a failed login and
 * onSyncFail(true) after a failed sync.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using Garmerel.Server;

public abstract class PlatformBase : IPlatform
{
    /// <summary>
    /// Static, so all platform instances share them. The latest SignIn or Sync replaces them, and a
    /// response arriving later reports to the newest callbacks.
    /// </summary>
    public static Action<bool> onSyncSuccess = null;
    public static Action<bool> onSyncFail;

    /// <summary>
    /// Read in SignIn before login, so OnLoginSuccess can compare them with what ChangeProfile
    /// writes.
    /// </summary>
    private static string oldPlatform, oldID;
    private static bool profileChange;

    public void SignIn(Action<bool> successCallback, Action<bool> failCallback)
    {
        onSyncSuccess = successCallback;
        onSyncFail = failCallback;

        oldPlatform = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
        oldID = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id);

        PlatformFacebook.instance.LogIn(OnLoginSuccess,OnLoginFail);
    }

    private void OnLoginSuccess()
    {
        string platform = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
        string id = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id);
        SettingsManager.SetSettingValue(SettingsManager.SETTINGS.isAuthorized, "true");
        // True when either setting differs, for example going from "local" to "fb". Sync alone
        // never resets it, so later syncs report the last sign-in's value.
        profileChange = (!(oldPlatform == platform && oldID == id));
        TryGetMe();
    }

    private void OnLoginFail()
    {
            if (onSyncFail != null)
            {
                onSyncFail(false);
            }
    }

    public virtual void LogOut()
    {
        SettingsManager.SetSettingValue(SettingsManager.SETTINGS.isAuthorized, "false");
    }

    /// <summary>
    /// Catches only synchronous exceptions, such as NotSupportedException from PlatformLocal or the
    /// NullReferenceException when PlatformCurrent finds no platform. The flow then syncs without
    /// profile or friends.
    /// </summary>
    private void TryGetMe()
    {
        try
        {
            PlatformCurrent.GetMe();
        }
        catch (Exception e)
        {
        Debug.Log(e);
        Sync(onSyncSuccess, onSyncFail);
        }
    }

    protected void TryGetFriends()
    {
        try
        {
            PlatformCurrent.GetFriends();
        }
        catch (Exception e)
        {
        Debug.Log(e);
        OnGetAppFriendsDone(new List<JToken>());
        }
    }

    /// <summary>
    /// Shared end of the profile and friends steps. Any list, including an empty one after an
    /// error, leads on to Sync.
    /// </summary>
    protected void OnGetAppFriendsDone(List<JToken> friends)
    {
        FriendsManager.SetFriends(friends);
        UserData.instance.Init();
        UserData.instance.Save();
        Sync(onSyncSuccess,onSyncFail);
    }

    public void Sync(Action<bool> successCallback, Action<bool> failCallback)
    {
        onSyncSuccess = successCallback;
        onSyncFail = failCallback;
        Debug.Log("LOGIN sync");
        try{
        RequestSync.Default(OnSyncGet);
        }
        catch (Exception e)
        {
            Debug.Log(e);
            //OnSyncFail with cached data
            SyncError();
        }
    }

    /// <summary>
    /// Three checks divert to SyncError: an ERROR status, no "response" object, or a
    /// "response.error" entry. Server's fallback body {"response":{"error":{}}} fails the third
    /// check, because an empty object is not null.
    /// </summary>
    private void OnSyncGet(Request.ResponseStatus status, JToken response)
    {
        Debug.Log("OnSyncGet");

        if (status == Request.ResponseStatus.ERROR)
        {
            Debug.Log(response);
            SyncError();
            return;
        }

        if (response == null || response["response"]==null)
        {
            Debug.Log("OnSyncGet: response == null");
            Debug.Log(response);
            SyncError();
            return;
        }

        response = response["response"];

        if (response["error"]!=null)
        {
            Debug.Log("OnSyncGet: Error != null");
            Debug.Log(response["error"]);
            SyncError();
            return;
        }

        // The saved copy is loaded first, then LoadFromServer applies the server's user and the
        // result is saved. user and news are passed on even when absent.
        UserData.instance.Init();
        if (UserData.HasLocalCopy())
        {
            UserData.instance.LoadFromSave();
        }

        JToken user = response["user"];
        UserData.instance.LoadFromServer(user);
        UserData.instance.Save();

        JToken news = response["news"];
        NewsManager.instance.Load(news);

        if (onSyncSuccess != null)
        {
            onSyncSuccess(profileChange);
        }
    }

    /// <summary>
    /// Falls back to the saved copy, or a freshly initialised one, and saves it. Passing true tells
    /// the caller that sync failed, not login.
    /// </summary>
    private void SyncError()
    {
        UserData.instance.Init();
        if (UserData.HasLocalCopy())
        {
            UserData.instance.LoadFromSave();
        }
        UserData.instance.Save();

        if (onSyncFail != null)
        {
            onSyncFail(true);
        }
    }

    public abstract void GetMe();

    public abstract string GetName();

    public abstract string GetUserId();

    public abstract void GetFriends();

    public abstract void GetFriends(Action<List<JToken>> callback);

    public abstract void ChangeProfile();
}
