/*
 * Posts a level and a distance, signed, to "mobile.overtaking" for the platform stored in
 * settings. Server later passes the status and parsed JSON to the callback.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public class RequestOvertaking : Request
    {
        protected static string method = "mobile.overtaking";

        public static void Default(int level, int distance, Action<ResponseStatus, JToken> callback = null)
        {
            string query = GetDefaultQuery(level, distance);
            string platform = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
            // "local" is mapped to the "and" address. Any other setting value is used in the
            // address unchanged.
            if (platform == "local")
            {
                platform = "and";
            }
            Server.instance.SendRequest(platform, method, query, callback);
        }


        protected static string GetDefaultQuery(int level, int distance)
        {
            IDictionary<string, string> param = new Dictionary<string, string>();
            param.Add("level", level.ToString());
            param.Add("distance", distance.ToString());
            string query = Request.DictionaryToQueryString(GetFullQuery(param));
            return query;
        }
    }
}
