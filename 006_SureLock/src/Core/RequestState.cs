using System.Net;

public delegate void ResponseCallback(string response);

/// <summary>
/// State of one asynchronous request of WebRequestClient.
/// </summary>
public sealed class RequestState
{
    public HttpWebRequest Request;
    public string RequestBody;
    public string ResponseText;
    public ResponseCallback Callback;
}
