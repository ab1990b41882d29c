// Stand-in for the game's web backend (its PHP site and download server): HTTP on 127.0.0.1
// serving files from a folder that the host names. A request for /a/b reads <root>/a/b; where a
// PHP endpoint takes a posted "func" field, it reads <root>/a/b/<func>. It records each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class WebBackend : IDisposable
    {
        public class Request
        {
            public string Path;
            public string Query;
            public Dictionary<string, string> Form = new Dictionary<string, string>();
        }

        readonly HttpListener listener = new HttpListener();
        readonly string root;

        /// <summary>Every request received, in order.</summary>
        public readonly List<Request> Requests = new List<Request>();

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        public WebBackend(string root)
        {
            this.root = root;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(ctx); }
                catch (Exception) { }
                finally { ctx.Response.Close(); }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            Request req = new Request { Path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath), Query = ctx.Request.Url.Query };
            if (ctx.Request.HasEntityBody)
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                foreach (string pair in body.Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    req.Form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            lock (Requests) Requests.Add(req);

            string path = Path.GetFullPath(Path.Combine(root, req.Path.TrimStart('/')));
            string func;
            if (req.Form.TryGetValue("func", out func) && Directory.Exists(path)) path = Path.Combine(path, func);
            string full = Path.GetFullPath(root);
            if (!path.StartsWith(full, StringComparison.Ordinal) || !File.Exists(path))
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            byte[] data = File.ReadAllBytes(path);
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
