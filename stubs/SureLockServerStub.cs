// Stand-in for SureLock's licence and cloud settings servers (outside code that can't be had), for tests and runs on
// this machine: an HttpListener on 127.0.0.1. Cloud: a POST to /surelock/cloud/putsettings stores the settings of
// the CloudSettings envelope under a new Cloud ID (empty FilePath) or under the given known ID; a POST to
// /surelock/cloud/getsettings returns the settings stored for FilePath. Activation and deactivation are always refused.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Xml.Linq;

public sealed class SureLockServerStub : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly ConcurrentDictionary<string, string> settings = new ConcurrentDictionary<string, string>();

    public string Url { get; private set; }

    public SureLockServerStub()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        Url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        listener.BeginGetContext(OnRequest, null);
    }

    private void OnRequest(IAsyncResult result)
    {
        HttpListenerContext context;
        try { context = listener.EndGetContext(result); listener.BeginGetContext(OnRequest, null); }
        catch (Exception) { return; }
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        string reply;
        string path = context.Request.Url.AbsolutePath;
        if (path.EndsWith("/cloud/putsettings") || path.EndsWith("/cloud/getsettings"))
        {
            XElement request = XDocument.Parse(body).Root;
            string id = (string)request.Element("FilePath") ?? string.Empty;
            if (path.EndsWith("/putsettings"))
            {
                bool known = settings.ContainsKey(id);
                if (id.Length == 0) id = Guid.NewGuid().ToString("N").Substring(0, 8);
                if (id.Length > 0 && (known || !settings.ContainsKey(id))) settings[id] = (string)request.Element("Settings");
                reply = known || ((string)request.Element("FilePath")).Length == 0
                    ? "<Result><status>success</status><cloudid>" + id + "</cloudid><ErrorResult>Success</ErrorResult></Result>"
                    : "<Result><status>failed</status><ErrorResult>Invalid ID</ErrorResult></Result>";
            }
            else
            {
                string stored;
                reply = settings.TryGetValue(id, out stored)
                    ? "<Result><Status>Success</Status><Settings><![CDATA[" + stored + "]]></Settings></Result>"
                    : "<Result><Status>Failed</Status></Result>";
            }
        }
        else
        {
            reply = "<Result><Status>Error</Status><StatusHeader>Refused</StatusHeader>"
                + "<StatusDescription>" + SecurityElement.Escape("This server does not activate licences.") + "</StatusDescription></Result>";
        }
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(reply);
        context.Response.ContentType = "text/xml";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    public void Dispose()
    {
        listener.Close();
    }
}
