/*
 * Fetches a URL with a plain WebRequest. It can block and return the body, or run asynchronously
 * and deliver the body or an error text through callbacks carried in a UrlRequestState. The static
 * timeout applies to both forms.
 */
using System;
using System.Net;
using System.IO;
using UnityEngine;

public class UrlRequest : MonoBehaviour
{
    /// <summary>
    /// Milliseconds, assigned to WebRequest.Timeout. It is static, so changing it affects every
    /// later request from this class.
    /// </summary>
    public static int responseTimeout = 500;
    /// <summary>
    /// Exceptions from creating or sending the request propagate to the caller, and the response is
    /// closed only after its body has been read.
    /// </summary>
    public static string GetResponse(string url)
    {
        WebRequest request = WebRequest.Create(url);
        request.Timeout = responseTimeout;
        WebResponse response = request.GetResponse();

        string responseStr = ReadWebResponseStream(response);

        response.Close();
        return responseStr;
    }

    /// <summary>
    /// Throws NullReferenceException before any request when successCallback is null. failCallback
    /// may be null, in which case errors are dropped. Errors while creating the request reach
    /// failCallback synchronously.
    /// </summary>
    public static void GetResponse(string url, Action<string> successCallback, Action<string> failCallback = null)
    {
        ValidateRequestCallbacks(successCallback, failCallback);

        try
        {
            WebRequest request = WebRequest.Create(url);
            request.Timeout = responseTimeout;

            UrlRequestState state = new UrlRequestState();
            state.successCallback = successCallback;
            state.failCallback = failCallback;
            state.request = request;

            request.BeginGetResponse(new AsyncCallback(OnGetAsynchronousResponseCallback), state);
        }
        catch (WebException exception)
        {
            if (failCallback != null)
                failCallback(exception.Message + "\n" + exception.Status);
        }
        catch (Exception exception)
        {
            if (failCallback != null)
                failCallback(exception.Message + "\n" + exception.Source);
        }
    }
#region
    /// <summary>
    /// Reads the stream to the end as text; the caller closes the response afterwards.
    /// </summary>
    protected static string ReadWebResponseStream(WebResponse webResponse)
    {
        Stream dataStream = webResponse.GetResponseStream();
        StreamReader reader = new StreamReader(dataStream);
        string responseStr = reader.ReadToEnd();

        return responseStr;
    }

    /// <summary>
    /// May run off the main thread. An exception thrown by successCallback itself lands in these
    /// catch blocks, so failCallback can run after successCallback and the response is then left
    /// unclosed.
    /// </summary>
    protected static void OnGetAsynchronousResponseCallback(IAsyncResult asynchronousResult)
    {
        UrlRequestState state = (UrlRequestState)asynchronousResult.AsyncState;

        try
        {
            WebResponse response = state.request.EndGetResponse(asynchronousResult);

            string responseStr = ReadWebResponseStream(response);
            state.successCallback(responseStr);

            response.Close();
        }
        catch (WebException exception)
        {
            if (state.failCallback != null)
                state.failCallback(exception.Message + "\n" + exception.Status);
        }
        catch (Exception exception)
        {
            if (state.failCallback != null)
                state.failCallback(exception.Message + "\n" + exception.Source);
        }
    }

    protected static void ValidateRequestCallbacks(Action<string> successCallback, Action<string> failCallback)
    {
        if (successCallback == null)
        {
            throw new NullReferenceException();
        }
    }
#endregion
}

/// <summary>
/// Carries the request and both callbacks from GetResponse to the completion callback.
/// </summary>
public class UrlRequestState
{
    public WebRequest request;
    public WebResponse response;

    public Action<string> successCallback;
    public Action<string> failCallback;
}
