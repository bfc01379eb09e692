// Stand-in for SureLock's licence and cloud settings servers (outside code that can't be had), for tests and runs on
// this machine: an HttpListener on 127.0.0.1. Cloud: a POST to /surelock/cloud/putsettings stores the settings of
// the CloudSettings envelope under a new Cloud ID (empty FilePath) or under the given known ID; a POST to
// /surelock/cloud/getsettings returns the settings stored for FilePath. Activation and deactivation are always refused.
// The tests compile it in; for a run of SureLock, stubs/SureLockServerStub.csproj builds it as an exe:
//     SureLockServerStub.exe http://127.0.0.1:8080      (Ctrl+C stops it)
// and SureLock.exe.config's appSettings key ServerUrl points SureLock at that URL.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Threading;
using System.Xml.Linq;

public sealed class SureLockServerStub : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly ConcurrentDictionary<string, string> settings = new ConcurrentDictionary<string, string>();

    public string Url { get; private set; }

    public static void Main(string[] args)
    {
        using (var server = new SureLockServerStub(args.Length > 0 ? args[0] : null))
        {
            Console.WriteLine("SureLock server stand-in at " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    // url: where to listen (e.g. http://127.0.0.1:8080); null: a free port of 127.0.0.1
    public SureLockServerStub(string url = null)
    {
        if (url == null)
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
        }
        Url = url.TrimEnd('/');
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
                // a new Cloud ID (empty FilePath) or a known one: stored; any other ID is refused and nothing is stored
                bool success = id.Length == 0 || settings.ContainsKey(id);
                if (id.Length == 0) id = Guid.NewGuid().ToString("N").Substring(0, 8);
                if (success) settings[id] = (string)request.Element("Settings");
                reply = success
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
