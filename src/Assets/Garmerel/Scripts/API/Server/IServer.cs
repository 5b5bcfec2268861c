/*
 * Declares the server client's contract: get and set pairs for mode, format, request type and
 * response timeout in integer form, a blocking SendRequest that returns a string, and an
 * asynchronous one that reports a status and a JSON token to a callback. ServerFormat and
 * ServerType have one member each.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Garmerel.Server
{
    public enum ServerMode
    {
        Release,
        Test
    }

    public enum ServerFormat
    {
        JSON
    }

    public enum ServerType
    {
        POST
    }

    public interface IServer
    {
        ServerMode GetMode();
        void SetMode(ServerMode mode);
        ServerFormat GetFormat();
        void SetFormat(ServerFormat format);
        ServerType GetServerType();
        void SetServerType(ServerType type);
        int GetResponseTimeout();
        void SetResponseTimeout(int responseTimeout);

        string SendRequest(string query);
        void SendRequest(string platform, string method, string query, Action<Request.ResponseStatus, JToken> callback);
    }
}
