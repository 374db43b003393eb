// Stand-in for the app's backend (REST api) and its storage host: one HTTP server on 127.0.0.1, in memory, seeded from data/ beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExhibitionHall.Server
{
    /// <summary>
    /// Requests keep the code's paths: "/api/open/&lt;api&gt;" (APP_SERVER_NAME, WEB_SERVER_NAME), "/api/&lt;api&gt;"
    /// (SERVER_NAME) or a bare "/&lt;api&gt;" reach the api; any other GET is a stored file, by its path with or
    /// without the storage prefix ("static/resource/[publish/]"), e.g. a bundle at "prod/bund/android/model/..".
    /// </summary>
    public sealed class StandInServer
    {
        public string Address { get; private set; }
        public int Port { get; private set; }
        public Store Store { get; private set; }
        /// <summary>When set, told each request and its answer ("GET api/.. -> 0", "GET file .. -> 404").</summary>
        public Action<string> Log;

        private HttpListener listener;
        private Dictionary<string, Func<Call, JToken>> routes;

        public static StandInServer Start(int port = 0, string dataDir = null)
        {
            var server = new StandInServer { Store = new Store(dataDir ?? FindDataDir()) };
            server.routes = Routes.Build(server.Store);
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 5) { continue; }
                server.listener = l;
                server.Port = p;
                server.Address = "http://127.0.0.1:" + p;
                break;
            }
            new Thread(server.Loop) { IsBackground = true, Name = "stand-in server" }.Start();
            return server;
        }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        public static void Main(string[] args)
        {
            var server = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            server.Log = Console.WriteLine;
            Console.WriteLine("stand-in server: " + server.Address + " (phone " + server.Store.Phone + ", password " + server.Store.Password + "); Ctrl-C stops it");
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.WaitOne();
            server.Stop();
        }

        private static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        private static string FindDataDir()
        {
            string beside = Path.Combine(AppContext.BaseDirectory, "ServerData");
            if (Directory.Exists(beside)) return beside;
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string d = Path.Combine(dir.FullName, "stubs", "Server", "data");
                if (Directory.Exists(d)) return d;
            }
            throw new DirectoryNotFoundException("stubs/Server/data not found");
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Trim('/');
                if (DemoRoutes.TryServe(ctx, Store)) return; // the Demo classes' own servers, answered plainly
                bool underApi = path.StartsWith("api/");
                string api = underApi ? path.Substring(4) : path;
                if (!routes.ContainsKey(api) && api.StartsWith("open/")) api = api.Substring(5); // "open/" is the servers' prefix unless the api itself starts with it
                if (underApi || routes.ContainsKey(api))
                {
                    var call = new Call(api, ctx.Request);
                    JObject reply;
                    try
                    {
                        if (!routes.TryGetValue(api, out var handler)) throw new ApiError(404, "the stand-in server does not serve api " + api);
                        JToken data;
                        lock (Store) data = handler(call);
                        reply = new JObject { ["code"] = 0, ["msg"] = "", ["message"] = "", ["data"] = data ?? JValue.CreateNull() };
                    }
                    catch (ApiError e)
                    {
                        reply = new JObject { ["code"] = e.Code, ["msg"] = e.Message, ["message"] = e.Message, ["data"] = JValue.CreateNull() };
                    }
                    Log?.Invoke(ctx.Request.HttpMethod + " " + api + " -> " + reply["code"] + (reply["code"].ToString() == "0" ? "" : " " + reply["msg"]));
                    Write(ctx, 200, "application/json;charset=utf-8", Encoding.UTF8.GetBytes(reply.ToString(Formatting.None)));
                }
                else if ((ctx.Request.HttpMethod == "GET" || ctx.Request.HttpMethod == "HEAD") && Store.TryGetFile(path, out byte[] bytes))
                {
                    Write(ctx, 200, Store.ContentType(path), ctx.Request.HttpMethod == "HEAD" ? null : bytes, bytes.Length);
                }
                else if (ctx.Request.HttpMethod == "GET" && path == "" && Store.ViewerPage(ctx.Request.QueryString["id"]) is byte[] page)
                {
                    Write(ctx, 200, "text/html; charset=utf-8", page);
                }
                else
                {
                    Log?.Invoke(ctx.Request.HttpMethod + " file " + path + " -> 404");
                    Write(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("no file " + path));
                }
            }
            catch (Exception e)
            {
                try { Write(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.ToString())); } catch (Exception) { }
            }
        }

        private static void Write(HttpListenerContext ctx, int status, string type, byte[] body, long length = -1)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = length >= 0 ? length : body.Length;
            if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }

    /// <summary>An answer with a non-zero code, as the backend gives for a request it refuses.</summary>
    public sealed class ApiError : Exception
    {
        public int Code { get; }
        public ApiError(int code, string message) : base(message) { Code = code; }
    }

    /// <summary>One api request: its arguments (query, JSON body and form fields in one object), token and uploaded file.</summary>
    public sealed class Call
    {
        public readonly string Api;
        public readonly JObject Args = new JObject();
        public readonly string Token;
        /// <summary>The language asked for (x-local); lists answer the rows of it where the table has any.</summary>
        public readonly string Lng;
        public byte[] File;
        public string FileName;

        /// <summary>A call made inside the server (paging a built list, one row of a batch).</summary>
        public Call(string api, JObject args, string token = null)
        {
            Api = api;
            if (args != null) Args = args;
            Token = token;
        }

        public Call(string api, HttpListenerRequest request)
        {
            Api = api;
            Token = request.Headers["x-authorization"];
            Lng = request.Headers["x-local"];
            // The client writes GET values unescaped ("a=1&b=x y"), so the raw query is split by hand.
            string query = request.Url.Query.TrimStart('?');
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                Args[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            if (!request.HasEntityBody) return;
            byte[] body;
            using (var ms = new MemoryStream()) { request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string type = request.ContentType ?? "";
            if (type.StartsWith("multipart/form-data"))
            {
                Multipart.Parse(body, type, Args, this);
            }
            else if (body.Length > 0)
            {
                var token = JToken.Parse(Encoding.UTF8.GetString(body));
                if (token is JObject o) foreach (var p in o.Properties()) Args[p.Name] = p.Value;
            }
        }

        public string S(string key) => Args[key] == null || Args[key].Type == JTokenType.Null ? null : Args[key].ToString();
        public long L(string key) => long.TryParse(S(key), out long v) ? v : 0;
        public int I(string key, int def = 0) => int.TryParse(S(key), out int v) ? v : def;
    }

    internal static class Multipart
    {
        /// <summary>Reads the form parts: text fields go to args, the part with a file name (or a non-text type) is the upload.</summary>
        public static void Parse(byte[] body, string contentType, JObject args, Call call)
        {
            string boundary = contentType.Split(';').Select(s => s.Trim()).First(s => s.StartsWith("boundary=")).Substring(9).Trim('"');
            byte[] sep = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, sep, 0);
            while (pos >= 0)
            {
                int start = pos + sep.Length;
                if (start + 2 <= body.Length && body[start] == '-' && body[start + 1] == '-') break;
                start += 2; // CRLF
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0) break;
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                int next = IndexOf(body, sep, headEnd + 4);
                if (next < 0) break;
                int len = next - 2 - (headEnd + 4);
                var content = new byte[Math.Max(0, len)];
                Array.Copy(body, headEnd + 4, content, 0, content.Length);
                string disposition = head.Split("\r\n").FirstOrDefault(h => h.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) ?? "";
                string name = Attr(disposition, "name");
                string file = Attr(disposition, "filename");
                bool typed = head.IndexOf("Content-Type", StringComparison.OrdinalIgnoreCase) >= 0 && head.IndexOf("text/plain", StringComparison.OrdinalIgnoreCase) < 0;
                if (file != null || typed) { call.File = content; call.FileName = file ?? name ?? "file"; }
                else if (name != null) args[name] = Encoding.UTF8.GetString(content);
                pos = next;
            }
        }

        private static string Attr(string header, string attr)
        {
            foreach (string part in header.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith(attr + "=")) return p.Substring(attr.Length + 1).Trim('"');
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
