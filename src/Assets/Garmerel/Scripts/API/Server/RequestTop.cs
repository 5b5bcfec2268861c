/*
 * Posts a level and a limit (5 unless given) to "mobile.top" for the stored platform, with "local"
 * mapped to the "and" address. The callback receives Server's status and parsed JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public class RequestTop : Request
    {
        protected static string method = "mobile.top";

        public static void Default(int level, int limit = 5, Action<ResponseStatus, JToken> callback = null)
        {
            string query = GetDefaultQuery(level, limit);
            string platform = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
            if (platform == "local")
            {
                platform = "and";
            }
            Server.instance.SendRequest(platform, method, query, callback);
        }


        /// <summary>
        /// Both numbers are sent as text; level 2 with the default limit adds "level"="2" and
        /// "limit"="5" before signing.
        /// </summary>
        protected static string GetDefaultQuery(int level, int limit = 5)
        {
            IDictionary<string, string> param = new Dictionary<string, string>();
            param.Add("level", level.ToString());
            param.Add("limit", limit.ToString());
            string query = Request.DictionaryToQueryString(GetFullQuery(param));
            return query;
        }
    }
}
