/*
 * Posts the bundle version, signed, to "mobile.lib" on the "and" platform address; Server later
 * hands the status and parsed JSON to the callback.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public class RequestLib : Request
    {
        protected static string method = "mobile.lib";

        public static void Default(Action<ResponseStatus, JToken> callback = null)
        {
            string query = GetDefaultQuery();
            string platform = "and";
            Server.instance.SendRequest(platform, method, query, callback);
        }

        protected static string GetDefaultQuery()
        {
            string query = Request.DictionaryToQueryString(GetFullQuery(new Dictionary<string, string>() {{ "version", DeviceInfo.bundleVersion } }));
            return query;
        }
    }
}
