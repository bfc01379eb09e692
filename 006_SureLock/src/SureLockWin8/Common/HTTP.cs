/*
 * Sends HTTP POST and GET requests, either blocking and returning the body, or asynchronously
 * handing a string to an HttpResponseDelegate. An async POST runs AsyncHttpPost, then
 * GetRequestStreamCallback, which writes the stored input as UTF-8 and starts the response, then
 * GetResponseCallback. An async GET runs AsyncHttpGet, then ReadStreamFromResponse. Both async
 * paths keep request, input, output and delegate in one SureLockWebRequest per HTTP instance,
 * which every async call overwrites. On failure the delegate receives an error text in place of
 * the body.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Utility.Logger;

namespace SureLockWin8.Common
{
    /// <summary>
    /// Carries one asynchronous request's state between the starting call and its callbacks.
    /// </summary>
    public class SureLockWebRequest
    {
        public HttpWebRequest myRequest;
        /// <summary>
        /// Request body for async POST, read by GetRequestStreamCallback; it must be non-null
        /// there, because encoding a null string throws and the delegate then gets the connectivity
        /// message.
        /// </summary>
        public string xmlInput = null;
        public string xmlOutput = null;
        public HttpResponseDelegate delegete;
    }

    public class HTTP
    {
        /// <summary>
        /// Shared by all async calls on this instance; a call made before an earlier one finishes
        /// replaces the delegate and input that the earlier call's callbacks will read.
        /// </summary>
        SureLockWebRequest AsyncWebRequestObject = new SureLockWebRequest();

        public void AsyncHttpPost(string url, string postData, HttpResponseDelegate delegete)
        {
            try
            {
                AsyncWebRequestObject.myRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                // Async POST declares a form-encoded body, unlike HttpPost, which sends text/xml.
                AsyncWebRequestObject.myRequest.ContentType = "application/x-www-form-urlencoded";
                AsyncWebRequestObject.myRequest.Method = "POST";
                AsyncWebRequestObject.xmlInput = postData;
                AsyncWebRequestObject.delegete = delegete;

                // Starting the request on a pool task lets this method return at once; the try
                // above covers only setup, so an exception thrown by BeginGetRequestStream stays
                // in the task and is not logged here.
                Task.Factory.StartNew(() => AsyncWebRequestObject.myRequest.BeginGetRequestStream(GetRequestStreamCallback, AsyncWebRequestObject.myRequest));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        public string HttpPost(string URL, string postData)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
                // ContentLength must be the UTF-8 byte count, not the character count: "é" is one
                // character but two bytes.
                byte[] xmlData = Encoding.UTF8.GetBytes(postData);
                request.Method = "POST";
                request.ContentType = "text/xml";
                request.ContentLength = xmlData.Length;
                request.GetRequestStream().Write(xmlData, 0, xmlData.Length);
                return new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()).ReadToEnd();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return null;
            }
        }

        public void AsyncHttpGet(string url, HttpResponseDelegate delegete)
        {
            AsyncWebRequestObject.myRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            AsyncWebRequestObject.myRequest.ContentType = "text/xml";
            AsyncWebRequestObject.myRequest.Method = "GET";
            AsyncWebRequestObject.myRequest.Timeout = 20000;
            // A null proxy sends the request directly, skipping proxy lookup.
            AsyncWebRequestObject.myRequest.Proxy = null;
            AsyncWebRequestObject.delegete = delegete;

            Task.Factory.StartNew(() => AsyncWebRequestObject.myRequest.BeginGetResponse(ReadStreamFromResponse, AsyncWebRequestObject.myRequest));
        }

        /// <summary>
        /// Blocking GET with no try block, so network and HTTP errors reach the caller as
        /// exceptions.
        /// </summary>
        public string HttpGetWebRequest(string url)
        {
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
            req.ContentType = "text/xml";
            req.Method = "GET";
            // 20000 ms gives the blocking GetResponse below 20 seconds before it throws a
            // WebException.
            req.Timeout = 20000;
            req.Proxy = null;
            var res = req.GetResponse();
            var stream = res.GetResponseStream();
            StreamReader sr = new StreamReader(stream);
            string response = sr.ReadToEnd();
            sr.Close();
            stream.Close();
            res.Close();
            return response;
        }

        public void ReadStreamFromResponse(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)asynchronousResult.AsyncState;
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.EndGetResponse(asynchronousResult);
                Stream streamResponse = response.GetResponseStream();
                StreamReader streamRead = new StreamReader(streamResponse);
                string responseString = streamRead.ReadToEnd();

                streamResponse.Close();
                streamRead.Close();
                response.Close();

                AsyncWebRequestObject.xmlOutput = responseString;
            }
            catch (Exception ex)
            {
                AsyncWebRequestObject.xmlOutput = ex.Message;
            }
            finally
            {
                // Runs in the finally block, so the delegate gets the body on success and the
                // exception message on failure, with nothing else telling the two apart.
                if (AsyncWebRequestObject.delegete != null)
                    AsyncWebRequestObject.delegete(AsyncWebRequestObject.xmlOutput);
            }
        }

        public void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)asynchronousResult.AsyncState;

                // End the operation
                Stream postStream = httpWebRequest.EndGetRequestStream(asynchronousResult);

                // Convert the string into a byte array.
                string tempxmlstring = AsyncWebRequestObject.xmlInput;
                byte[] xmldata = Encoding.UTF8.GetBytes(tempxmlstring);

                // Write to the request stream.
                postStream.Write(xmldata, 0, xmldata.Length);
                postStream.Close();

                // Start the asynchronous operation to get the response
                httpWebRequest.BeginGetResponse(GetResponseCallback, httpWebRequest);
            }
            catch (Exception ex)
            {
                // Any failure getting or writing the request stream, not only lost connectivity,
                // produces this fixed text.
                if (AsyncWebRequestObject.delegete != null) AsyncWebRequestObject.delegete("Please make sure device has internet connectivity.");
                Logger.LogException(ex);
            }
        }

        public void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)asynchronousResult.AsyncState;
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.EndGetResponse(asynchronousResult);
                Stream streamResponse = response.GetResponseStream();
                StreamReader streamRead = new StreamReader(streamResponse);
                string responseString = streamRead.ReadToEnd();
                streamResponse.Close();
                streamRead.Close();
                response.Close();

                AsyncWebRequestObject.xmlOutput = responseString;

                if (AsyncWebRequestObject.delegete != null) AsyncWebRequestObject.delegete(AsyncWebRequestObject.xmlOutput);
            }
            catch (Exception ex)
            {
                if (AsyncWebRequestObject.delegete != null) AsyncWebRequestObject.delegete(ex.Message);
            }
        }
    }
}
