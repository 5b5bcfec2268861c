/*
 * Forwards each static call to the platform object chosen by the "platform" setting. The setting
 * is read on every call, so a ChangeProfile takes effect at once. "fb" selects PlatformFacebook
 * and "local" selects PlatformLocal. "vk" and any other value give null, so the forwarded call
 * throws NullReferenceException. PlatformBase's TryGetMe and TryGetFriends catch that exception.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class PlatformCurrent
{
    public static string GetName()
    {
        return GetCurrentPlatform().GetName();
    }

    public static string GetUserId()
    {
        return GetCurrentPlatform().GetUserId();
    }

    public static void SignIn(Action<bool> successCallback, Action<bool> failCallback)
    {
        GetCurrentPlatform().SignIn(successCallback, failCallback);
    }

    public static void GetMe()
    {
        GetCurrentPlatform().GetMe();
    }

    public static void GetFriends()
    {
        GetCurrentPlatform().GetFriends();
    }

    public static void GetFriends(Action<List<JToken>> callback)
    {
        GetCurrentPlatform().GetFriends(callback);
    }

    public static void Sync(Action <bool> successCallback, Action <bool> failCallback)
    {
        GetCurrentPlatform().Sync(successCallback, failCallback);
    }

    public static void LogOut()
    {
        GetCurrentPlatform().LogOut();
    }

    private static IPlatform GetCurrentPlatform()
    {
        IPlatform result = null;

        string platform = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);

        if (platform == "vk")
        {
        }
        else if (platform == "fb")
        {
            result = PlatformFacebook.instance;
        }
        else if (platform == "local")
        {
            result = PlatformLocal.instance;
        }
        return result;
    }
}
