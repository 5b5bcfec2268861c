/*
 * Posts signed form bodies to the game server, either blocking or through a coroutine run on
 * Main.instance. In the coroutine path, the asynchronous WebRequest callbacks only record a status
 * and a body through RequestState.doneCallback. The coroutine polls that each frame, enforces its
 * own timeout and parses the JSON. It follows a "redirect" to a pid-specific address, or otherwise
 * calls the caller's callback from the coroutine. Missing or unparseable bodies become
 * {"response":{"error":{}}}, so callers get parsed JSON even after a failure. Within this class,
 * mode, format and type are only read and written through their accessors.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Net;

using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public class Server : IServer
    {
        protected ServerMode mode;
        protected ServerFormat format;
        protected ServerType type;
        /// <summary>
        /// Milliseconds. It is used as WebRequest.Timeout and, divided by 1000, as the coroutine's
        /// own abort limit.
        /// </summary>
        protected int responseTimeout = 10000;

        /// <summary>
        /// Created once when the type initialises; every request class uses this instance, so its
        /// timeout is shared.
        /// </summary>
        private static readonly Server _instance = new Server();

        public static Server instance
        {
            get
            {
                return _instance;
            }
        }

        public ServerMode GetMode()
        {
            return mode;
        }
        public void SetMode(ServerMode mode)
        {
            this.mode = mode;
        }
        public ServerFormat GetFormat()
        {
            return format;
        }
        public void SetFormat(ServerFormat format)
        {
            this.format = format;
        }
        public ServerType GetServerType()
        {
            return type;
        }
        public void SetServerType(ServerType type)
        {
            this.type = type;
        }
        //В миллисекундах
        public int GetResponseTimeout()
        {
            return responseTimeout;
        }
        public void SetResponseTimeout(int responseTimeout)
        {
            this.responseTimeout = responseTimeout;
        }


        /// <summary>
        /// Blocking variant. It posts to the "and" address with no method segment, with
        /// ContentLength set from the UTF-8 byte count. It returns the raw body, or the error JSON
        /// string after any exception in the send or read.
        /// </summary>
        public string SendRequest(string query)
        {
            string serverAddress = GetServerAddress("and", string.Empty, false);

            WebRequest request = WebRequest.Create(serverAddress);
            request.Timeout = responseTimeout;
            request.Method = "POST";

            // Expects the leading "?" that DictionaryToQueryString produces. An empty query throws
            // ArgumentOutOfRangeException here, outside the try block.
            string postData = query.Remove(0, 1);

            Debug.Log(">>>>>>>>>>>>>> " + serverAddress + "?" + postData);

            byte[] byteArray = Encoding.UTF8.GetBytes(postData);

            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = byteArray.Length;
            try
            {
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(byteArray, 0, byteArray.Length);
                }

                WebResponse response = request.GetResponse();
                Stream dataStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(dataStream);
                string responseStr = reader.ReadToEnd();
                Debug.Log("<<<<<<<<<<<<<< " + responseStr);
                reader.Close();
                dataStream.Close();
                response.Close();
                return responseStr;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return "{\"response\":{\"error\":{}}}";
            }
        }

        /// <summary>
        /// Builds the address as GetServerAddress(platform) + method + "/" and packs what a
        /// redirect needs into a RequestState. Only exceptions thrown while setting up reach these
        /// catch blocks. They call the callback at once with a string, which Newtonsoft converts
        /// implicitly to a JToken value.
        /// </summary>
        public void SendRequest(string platform, string method, string query, Action<Request.ResponseStatus, JToken> callback)
        {
            try
            {
                string serverAddress = GetServerAddress(platform, string.Empty, false) + method + "/";
                WebRequest request = WebRequest.Create(serverAddress);
                request.Timeout = responseTimeout;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                RequestState requestState = new RequestState();
                requestState.platform = platform;
                requestState.query = query;
                requestState.method = method;
                requestState.callback = callback;
                requestState.request = request;

                Debug.Log(">>>>>>>>>>>>>> " + serverAddress + query);

                // The network work starts inside the coroutine's first step, so Main.instance must
                // already exist.
                Main.instance.StartCoroutine(RequestCoroutine(request, requestState));
            }
            catch (WebException exception)
            {
                if (callback != null)
                {
                    callback(Request.ResponseStatus.ERROR, exception.Message + "\n" + exception.Status);
                }
            }
            catch (Exception exception)
            {
                if (callback != null)
                {
                    callback(Request.ResponseStatus.ERROR, exception.Message);
                }
            }
        }

        /// <summary>
        /// DoneCallback closes over the locals status, response and done. The asynchronous
        /// callbacks therefore only set those, and the caller's callback runs from this coroutine.
        /// </summary>
        private IEnumerator RequestCoroutine(WebRequest webRequest, RequestState webRequestState)
        {
            int t = PFExtensions.PFExtension.GetTimestamp();

            bool done = false;
            // Stays ERROR when the timeout fires first, because DoneCallback never ran to change
            // it.
            Request.ResponseStatus status = Request.ResponseStatus.ERROR;
            string response = string.Empty;

            Action<Request.ResponseStatus, string> DoneCallback = (s, r) =>
            {
                status = s;
                response = r;
                done = true;
            };
            webRequestState.doneCallback = DoneCallback;

            webRequest.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), webRequestState);

            while (!done)
            {
                int time = PFExtensions.PFExtension.GetTimestamp() - t;
                // Uses integer division: the default 10000 gives 10, so the request is aborted
                // once the GetTimestamp difference passes 10. A timeout below 1000 gives 0.
                if (time > responseTimeout/1000)
                {
                    webRequest.Abort();
                    Debug.Log("Request timeout! " + time);
                    done = true;
                }
                // Waits a frame before checking done again.
                yield return 0;
            }

            Debug.Log("<<<<<<<<<<<<<< " + response);

            JToken responseToken = null;
            try
            {
                responseToken = JToken.Parse(response);
            }
            catch
            {
                // Covers an empty body after a timeout and the plain-text messages from the error
                // callbacks. A timeout therefore reaches the callback as ERROR with
                // {"response":{"error":{}}}.
                response = "{\"response\":{\"error\":{}}}";
                responseToken = JToken.Parse(response);
            }

            // A redirect ignores the status and re-posts the same query and method to the address
            // for redirect.pid, in a new coroutine with a fresh timeout. The caller's callback
            // runs only for a response without "redirect".
            if (responseToken["redirect"] != null)
            {
                string serverAddress = GetServerAddress(webRequestState.platform, (string)responseToken["redirect"]["pid"], false) + webRequestState.method + "/";

                WebRequest request = WebRequest.Create(serverAddress);
                request.Timeout = responseTimeout;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                RequestState requestState = new RequestState();
                requestState.platform = webRequestState.platform;
                requestState.query = webRequestState.query;
                requestState.method = webRequestState.method;
                requestState.callback = webRequestState.callback;
                requestState.request = request;

                Debug.Log(">>>>>>>>>>>>>> " + serverAddress + requestState.query);

                Main.instance.StartCoroutine(RequestCoroutine(request, requestState));
            }
            else if(webRequestState.callback != null)
            {
                webRequestState.callback(status, responseToken);
            }
        }

        /// <summary>
        /// May run off the main thread, so it reports only through doneCallback. It writes the
        /// query without its "?" and then chains to BeginGetResponse. Any failure ends the request
        /// as ERROR with the exception text.
        /// </summary>
        protected void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            RequestState requestState = (RequestState)asynchronousResult.AsyncState;

            try
            {
                using (Stream postStream = requestState.request.EndGetRequestStream(asynchronousResult))
                {
                    string postData = requestState.query.Remove(0, 1);
                    byte[] byteArray = Encoding.UTF8.GetBytes(postData);
                    postStream.Write(byteArray, 0, byteArray.Length);
                }

                requestState.request.BeginGetResponse(new AsyncCallback(OnGetAsynchronousResponseCallback), requestState);
            }
            catch (WebException exception)
            {
                requestState.doneCallback(Request.ResponseStatus.ERROR, exception.Message + "\n" + exception.Status);
            }
            catch (Exception exception)
            {
                requestState.doneCallback(Request.ResponseStatus.ERROR, exception.Message);
            }
        }

        /// <summary>
        /// Reads the whole body and reports READY. HTTP error statuses surface as WebException from
        /// EndGetResponse and are reported as ERROR with message and status.
        /// </summary>
        protected void OnGetAsynchronousResponseCallback(IAsyncResult asynchronousResult)
        {
            RequestState requestState = (RequestState)asynchronousResult.AsyncState;

            try
            {
                using (WebResponse response = requestState.request.EndGetResponse(asynchronousResult))
                {
                    Stream dataStream = response.GetResponseStream();
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        string responseStr = reader.ReadToEnd();
                        requestState.doneCallback(Request.ResponseStatus.READY, responseStr);
                    }

                    dataStream.Close();
                }
            }
            catch (WebException exception)
            {
                requestState.doneCallback(Request.ResponseStatus.ERROR, exception.Message + "\n" + exception.Status);
            }
            catch (Exception exception)
            {
                requestState.doneCallback(Request.ResponseStatus.ERROR, exception.Message);
            }
        }

        /// <summary>
        /// Appends the platform and, when pid is not empty, the pid, each followed by "/". Platform
        /// "and" with pid "7" ends in "and/7/", and callers then add method + "/". A null pid is
        /// not equal to string.Empty, so it adds a bare "/".
        /// </summary>
        protected static string GetServerAddress(string platform, string pid = "", bool test = false)
        {
            string serverAddress = "http://game-api.example/";

            serverAddress += @"barunner-";
            serverAddress += platform + "/";
            serverAddress += pid != string.Empty ? pid + "/" : string.Empty;

            return serverAddress;
        }
    }
}
