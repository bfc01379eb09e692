/*
 * Sends HTTP GET and POST requests in one of two ways: blocking calls that return the response
 * text, or Begin/End callbacks that hand the response text to a caller-supplied callback. The
 * asynchronous paths keep their request, body and callback in one RequestState shared by the
 * instance, so each new call overwrites what an earlier one stored. A POST runs SendPostAsync,
 * then OnRequestStreamReady, then OnResponseRead; a GET runs GetAsync, then StartGetResponse, then
 * OnResponseReceived.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

#nullable disable

public sealed class WebRequestClient
{
  /// <summary>
  /// Shared by every asynchronous call on this instance; the callbacks read the body and callback
  /// from here rather than from their IAsyncResult.
  /// </summary>
  private RequestState state = new RequestState();

  public WebRequestClient()
  {
  }

  public void SendPostAsync(string url, string body, ResponseCallback callback)
  {
    try
    {
      this.state.Request = (HttpWebRequest) WebRequest.Create(url);
      this.state.Request.ContentType = StringTable.Get(-586881196);
      this.state.Request.Method = StringTable.Get(-586881140);
      this.state.RequestBody = body;
      this.state.Callback = callback;
      // BeginGetRequestStream starts on a thread-pool task, and its IAsyncResult is not kept; the
      // request is passed as the async state for OnRequestStreamReady.
      Task.Factory.StartNew<IAsyncResult>((Func<IAsyncResult>) (() =>
      {
        return this.state.Request.BeginGetRequestStream(new AsyncCallback(this.OnRequestStreamReady), (object) this.state.Request);
      }));
    }
    catch (Exception ex)
    {
      // Errors while building the request are only logged, and the callback is not called.
      Utility.Logger.Logger.LogException(ex);
    }
  }

  public string PostAndRead(string url, string body)
  {
    try
    {
      HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
      // The body is encoded as UTF-8, and its byte count is the content length; for example, 'é'
      // counts as two bytes, not one character.
      byte[] bytes = Encoding.UTF8.GetBytes(body);
      httpWebRequest.Method = StringTable.Get(-586881140);
      httpWebRequest.ContentType = StringTable.Get(-586881149);
      httpWebRequest.ContentLength = (long) bytes.Length;
      httpWebRequest.GetRequestStream().Write(bytes, 0, bytes.Length);
      return new StreamReader(((HttpWebResponse) httpWebRequest.GetResponse()).GetResponseStream()).ReadToEnd();
    }
    catch (Exception ex)
    {
      Utility.Logger.Logger.LogException(ex);
      // Any failure, including an HTTP error status, is logged and yields null.
      return (string) null;
    }
  }

  public void GetAsync(string url, ResponseCallback callback)
  {
    this.state.Request = (HttpWebRequest) WebRequest.Create(url);
    this.state.Request.ContentType = StringTable.Get(-586881149);
    this.state.Request.Method = StringTable.Get(-586881134);
    // The timeout is in milliseconds, so 20 seconds; a null Proxy sends the request directly
    // instead of through a default proxy.
    this.state.Request.Timeout = 20000;
    this.state.Request.Proxy = (IWebProxy) null;
    this.state.Callback = callback;
    Task.Factory.StartNew<IAsyncResult>(new Func<IAsyncResult>(this.StartGetResponse));
  }

  public string GetString(string url)
  {
    // A blocking version of GetAsync with the same settings; unlike PostAndRead, it lets
    // exceptions reach the caller.
    HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
    httpWebRequest.ContentType = StringTable.Get(-586881149);
    httpWebRequest.Method = StringTable.Get(-586881134);
    httpWebRequest.Timeout = 20000;
    httpWebRequest.Proxy = (IWebProxy) null;
    WebResponse response = httpWebRequest.GetResponse();
    Stream responseStream = response.GetResponseStream();
    StreamReader streamReader = new StreamReader(responseStream);
    string end = streamReader.ReadToEnd();
    streamReader.Close();
    responseStream.Close();
    response.Close();
    return end;
  }

  public void OnResponseReceived(IAsyncResult result)
  {
    try
    {
      // The request comes back from AsyncState, as passed in StartGetResponse.
      HttpWebResponse response = (HttpWebResponse) ((HttpWebRequest) result.AsyncState).EndGetResponse(result);
      Stream stream = response.GetResponseStream();
      StreamReader reader = new StreamReader(stream);
      string end = reader.ReadToEnd();
      stream.Close();
      reader.Close();
      response.Close();
      this.state.ResponseText = end;
    }
    catch (Exception ex)
    {
      // On failure the exception message becomes the response text, and the return still runs the
      // finally block.
      this.state.ResponseText = ex.Message;
      return;
    }
    finally
    {
      // Runs on success and on failure, so a set callback receives either the body or an error
      // message.
      this.state.Callback?.Invoke(this.state.ResponseText);
    }
  }

  public void OnRequestStreamReady(IAsyncResult result)
  {
    try
    {
      HttpWebRequest asyncState = (HttpWebRequest) result.AsyncState;
      Stream stream = asyncState.EndGetRequestStream(result);
      byte[] bytes = Encoding.UTF8.GetBytes(this.state.RequestBody);
      stream.Write(bytes, 0, bytes.Length);
      stream.Close();
      // Reading the response continues in OnResponseRead, with the same request as async state.
      asyncState.BeginGetResponse(new AsyncCallback(this.OnResponseRead), (object) asyncState);
    }
    catch (Exception ex)
    {
      // At this stage a failure is reported with a fixed table string rather than the exception
      // message.
      this.state.Callback?.Invoke(StringTable.Get(-586881112));
      Utility.Logger.Logger.LogException(ex);
    }
  }

  public void OnResponseRead(IAsyncResult result)
  {
    try
    {
      HttpWebResponse response = (HttpWebResponse) ((HttpWebRequest) result.AsyncState).EndGetResponse(result);
      Stream stream = response.GetResponseStream();
      StreamReader reader = new StreamReader(stream);
      string end = reader.ReadToEnd();
      stream.Close();
      reader.Close();
      response.Close();
      this.state.ResponseText = end;
      this.state.Callback?.Invoke(this.state.ResponseText);
    }
    catch (Exception ex)
    {
      // Unlike in OnRequestStreamReady, errors here go to the callback as the exception message
      // and are not logged.
      this.state.Callback?.Invoke(ex.Message);
    }
  }

  private IAsyncResult StartGetResponse()
  {
    // The request is passed as async state because OnResponseReceived ends the call through it.
    HttpWebRequest httpWebRequest = this.state.Request;
    AsyncCallback endGetResponse = new AsyncCallback(this.OnResponseReceived);
    object request = (object) this.state.Request;
    return httpWebRequest.BeginGetResponse(endGetResponse, request);
  }
}
