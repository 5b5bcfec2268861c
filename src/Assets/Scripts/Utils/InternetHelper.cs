/*
 * Checks whether the game server is reachable by making a blocking HTTP request. Available returns
 * false at once on GPRS without Wi-Fi. Otherwise it returns true only when a status from 200 to
 * 298 comes back within 5 seconds and the first 80 characters of the body contain "OK". Any
 * exception, including a timeout, gives false.
 */
using System;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class InternetHelper : MonoBehaviour {
    [DllImport("__Internal")]
    static extern bool _Available(string url);

    private static readonly string url = "http://game-server.example/ping.php";

    /// <summary>
    /// Blocks the calling thread for up to the timeout, so calling it on Unity's main thread stalls
    /// frames.
    /// </summary>
    public static bool Available(){
        if(DeviceInfo.NetworkType == (int)DeviceInfo.NETWORK_TYPE.GPRS && !DeviceInfo.isWiFiConnected){
            return false;
        }

        string value = string.Empty;
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.Timeout = 5000;
        try
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {

                bool success = (int)response.StatusCode < 299 && (int)response.StatusCode >= 200;
                if (success)
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        // Reads one block of up to 80 characters; unfilled slots stay as null
                        // characters, which the Contains check passes over.
                        char[] cs = new char[80];

                        reader.Read(cs, 0, cs.Length);

                        foreach (char c in cs)
                        {
                            value += c;
                        }

                        if (value.Contains("OK"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        catch
        {
            return false;
        }
    }

}
