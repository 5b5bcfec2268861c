/*
 * Posts a package name, SKU and purchase token, signed by GetFullQuery, to the "billing.get"
 * method. It always uses the "and" platform address, whatever the platform setting is. The
 * callback receives Server's status and parsed JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public class RequestBilling : Request
    {
        protected static string method = "billing.get";

        public static void Default(string packageName, string sku, string token, Action<ResponseStatus, JToken> callback = null)
        {
            string query = GetDefaultQuery(packageName, sku, token);
            string platform = "and";
            Server.instance.SendRequest(platform, method, query, callback);
        }

        protected static string GetDefaultQuery(string packageName, string sku, string token)
        {
            string query = Request.DictionaryToQueryString(GetFullQuery(new Dictionary<string, string>() { { "packageName", packageName }, { "sku", sku }, { "purchaseToken", token } }));
            return query;
        }
    }
}
