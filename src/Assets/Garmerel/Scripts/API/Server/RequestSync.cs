/*
 * Uploads the player's state to "mobile.sync": location, buff, boost, skin, currency, friend IDs
 * and bundle version. Players on "local" are routed to the "and" address. PlatformBase.Sync calls
 * Default and reads the "response" object the server returns.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public class RequestSync : Request
    {
        protected static string method = "mobile.sync";

        public static void Default(Action<ResponseStatus, JToken> callback, bool noResponse = false)
        {
            string query = GetDefaultQuery(noResponse);
            string platform = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
            if (platform == "local")
            {
                platform = "and";
            }
            Server.instance.SendRequest(platform, method, query, callback);
        }

        protected static string GetDefaultQuery(bool noResponse)
        {
            IDictionary<string, string> param = new Dictionary<string, string>();
            // UserData gets the raw setting here, which may be "local", unlike the mapped value
            // Default uses for the address.
            string platform = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
            string platformId = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id);
            param.Add("location", UserData.LocationForSync(platform, platformId));
            param.Add("buff", UserData.BuffForSync(platform, platformId));
            param.Add("boost", UserData.BoostForSync(platform, platformId));
            param.Add("skin", UserData.SkinForSync(platform, platformId));
            param.Add("currency", UserData.MoneyForSync(platform, platformId));
            // IDs 12 and 34 give "[12,34]", and no friends give "[]". string.Join adds no spaces,
            // and GetFullQuery would strip them anyway.
            param.Add("friends", "[" + string.Join(",", FriendsManager.GetFriendsIDs().ToArray()) + "]");
            param.Add("version", DeviceInfo.bundleVersion);
            string query = Request.DictionaryToQueryString(GetFullQuery(param));
            return query;
        }
    }
}
