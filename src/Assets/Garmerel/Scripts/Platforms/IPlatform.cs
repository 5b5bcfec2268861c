/*
 * Contract for a social platform: its name and user id, sign-in, profile and friends queries, sync
 * and log-out; sign-in and sync report through success and failure callbacks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public interface IPlatform
{
    string GetName();

    string GetUserId();

    void SignIn(Action<bool> successCallback, Action<bool> failCallback);

    void GetMe();

    void GetFriends();

    void GetFriends(Action<List<JToken>> callback);

    void Sync(Action<bool> successCallback, Action<bool> failCallback);

    void LogOut();
}
