/*
 * Holds one asynchronous request: its WebRequest, platform, method and query, and callbacks for
 * the parsed JSON result and the raw string result.
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public class RequestState
    {
        public WebRequest request;

        public string platform;
        public string method;
        public string query;

        public Action<Request.ResponseStatus, JToken> callback;
        public Action<Request.ResponseStatus, string> doneCallback;
    }
}
