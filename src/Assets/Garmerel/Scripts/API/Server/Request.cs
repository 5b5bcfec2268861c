/*
 * Builds the signed parameter string that the request classes post to the server. The caller's
 * pairs are cleaned, an MD5 signature is computed over them plus platform and build fields, and
 * all three fields are added as one JSON-shaped "authvars" value. Subclasses pass GetFullQuery's
 * result to DictionaryToQueryString, and Server.SendRequest drops the leading "?" before posting
 * the rest as a form body.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public class Request
    {
        /// <summary>
        /// Server reports READY only when a response body was read, and ERROR for timeouts,
        /// transport failures and creation errors.
        /// </summary>
        public enum ResponseStatus
        {
            READY,
            ERROR
        }

        /// <summary>
        /// Appended after the sorted pairs in GetSignature, so the hash depends on it as well as on
        /// the parameters.
        /// </summary>
        private static string SERVER_SIGNATURE = "YOUR_SERVER_SIGNATURE";

        protected static IDictionary<string, string> GetFullQuery(IDictionary<string, string> param)
        {
            Dictionary<string, string> sign = new Dictionary<string, string>();
            foreach (string key in param.Keys)
            {
                string val = param[key];
                if (val != null)
                {
                    // Values are not URL-encoded. Only "&" is escaped, so a value cannot split the
                    // body into extra pairs. Spaces and line breaks are dropped, and "%22" becomes
                    // a plain quote.
                    val = val.Replace("&", "%26");
                    val = val.Replace(" ", string.Empty);
                    val = val.Replace("\n", string.Empty);
                    val = val.Replace("\r", string.Empty);
                    val = val.Replace("%22", "\"");
                }
                sign.Add(key, val);
            }


            string platform = "\"platformId\":\"" + SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id) + "\"";
            // Gives "try" in debug builds and an empty string otherwise, so the two builds sign
            // the same parameters differently.
            string libver = "\"libver\":" + (Debug.isDebugBuild ? "\"try\"" : "\"\"");

            string appsig = "\"appsig\":\"" + GetSignature("authvars={" + platform + "," + libver + "}", sign) + "\"";

            // The hashed authvars text lacks the appsig field it is sent with. Add throws
            // ArgumentException if the caller already passed an "authvars" key.
            sign.Add("authvars", "{" + platform + "," + libver + "," + appsig + "}");
            return sign;
        }

        private static string GetSignature(string authvars, IDictionary<string, string> dictionary)
        {
          string signature = string.Empty;
          string[] signArray = new string [dictionary.Count+1];
            authvars = authvars.Replace("%22", "\"");
          signArray[0] = authvars;
          int i = 1;
            foreach(KeyValuePair<string,string> p in dictionary)
            {
                string cParam = p.Key+"="+p.Value;
                signArray[i] = cParam;
                i++;
            }

            // Ordinal sorting makes the result independent of dictionary order. For example,
            // {level:3, limit:5} sorts after "authvars={...}" ('a' comes before 'l', and "le"
            // before "li"). The hashed text is then "authvars={...}&level=3&limit=5&" plus
            // SERVER_SIGNATURE, written out as 32 lowercase hex characters. A null value
            // contributes "key=".
            Array.Sort(signArray,StringComparer.Ordinal);

          foreach(string s in signArray)
          {
            signature += s+ "&";
          }
          signature += SERVER_SIGNATURE;
          MD5 md5 = MD5.Create();
          byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(signature);
          byte[] hash = md5.ComputeHash(inputBytes);
          StringBuilder sb = new StringBuilder();
          for(i=0; i<hash.Length; i++)
          {
            sb.Append(hash[i].ToString("x2"));
          }
            signature = sb.ToString();
          return signature;
        }

        /// <summary>
        /// {level:3, limit:5} gives "?level=3&amp;limit=5", in enumeration order with no trailing
        /// "&amp;". An empty dictionary gives "?", and a null value adds nothing after "=".
        /// </summary>
        public static string DictionaryToQueryString(IDictionary<string, string> dictionary)
        {
            if (dictionary == null)
            {
                throw new NullReferenceException();
            }

            string queryString = "?";

            if (dictionary.Count == 0)
            {
                return queryString;
            }

            int index = 0;
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                index++;
                queryString += pair.Key;
                queryString += "=";
                queryString += pair.Value;

                if (index != dictionary.Count)
                {
                    queryString += "&";
                }
            }

            return queryString;
        }
    }
}
