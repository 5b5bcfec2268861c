/*
 * Platform with no social account: its name is "local" and its user ID is empty. ChangeProfile,
 * GetMe and both GetFriends overloads throw NotSupportedException. When TryGetMe or TryGetFriends
 * make these calls, PlatformBase catches the exception and continues toward Sync.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

public class PlatformLocal : PlatformBase
{
    #region Singleton
    public PlatformLocal()
    {

    }
    private static PlatformLocal _instance;

    public static PlatformLocal instance
    {
        get
        {
            if (_instance == null)
                _instance = new PlatformLocal();
            return _instance;
        }
    }
    #endregion

    public override string GetName()
    {
        return "local";
    }

    public override string GetUserId()
    {
        return string.Empty;
    }

    public override void ChangeProfile()
    {
        throw new NotSupportedException();
    }

    public override void GetMe()
    {
        throw new NotSupportedException();
    }

    public override void GetFriends()
    {
        throw new NotSupportedException();
    }

    public override void GetFriends(Action<List<JToken>> callback)
    {
        throw new NotSupportedException();
    }
}
