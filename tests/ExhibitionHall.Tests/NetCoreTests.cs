/*
 * Runs QCNetManager's request queue against an HttpListener on the loopback address that records
 * each request and answers with JSON echoing its path. The constructor disposes the shared
 * manager, starts the listener, and routes the manager's error handlers into the same events list
 * that each request's own handlers write to, so one list shows the order of all callbacks. Tests
 * register servers by name in QCServerManager, queue requests, and wait until isRunning is false;
 * Dispose closes the listener and removes the servers and address the tests set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP;
using RALNOZA.Core.Main;
using RALNOZA.Manager.Net;
using RALNOZA.Manager.Server;
using UnityEngine;
using Xunit;

namespace ExhibitionHall.Tests
{
    /// <summary>QCNetManager's queue and error handling, against a small HTTP listener.</summary>
    [Collection("engine")]
    public class NetCoreTests : IDisposable
    {
        /// <summary>
        /// Every server and request here uses this one environment, so a request's serverName finds
        /// the server added under it.
        /// </summary>
        const QCDefaults.ENVIRONMENT_TYPE Env = QCDefaults.ENVIRONMENT_TYPE.DEVELOPMENT;
        /// <summary>
        /// One received request as the listener saw it, kept in arrival order.
        /// </summary>
        record Seen(string Method, string Path, string Query, string ContentType, byte[] Body);

        readonly HttpListener listener = new HttpListener();
        readonly ConcurrentQueue<Seen> seen = new ConcurrentQueue<Seen>();
        readonly List<string> events = new List<string>();
        /// <summary>
        /// Chosen once per test, since xUnit builds a new instance of the class for each test.
        /// </summary>
        readonly int port = FreePort();
        /// <summary>
        /// Requests between receipt and answer, and the peak of that count.
        /// </summary>
        int inFlight, maxInFlight;

        public NetCoreTests()
        {
            EngineLoop.Reset();
            // The shared manager is disposed before this test sets its handlers on it.
            QCNetManager.instance.Dispose();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
            var net = QCNetManager.instance;
            net.OnRequestError = (req, error) => events.Add("manager error " + req.api + ": " + error);
            net.ResponseCodeError = (req, result, desc) => events.Add("code error " + req.api + ": " + result.code + " " + result.message);
        }

        public void Dispose()
        {
            listener.Close();
            NetworkSetting.ServerAddress = null;
            QCServerManager.RemoveServer(Env, "net-test");
            QCServerManager.RemoveServer(Env, "net-dead");
            QCNetManager.instance.Dispose();
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return free;
        }

        async Task Serve()
        {
            // Requests are handled one after another on this loop, each held 30 ms before
            // answering.
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                int now = Interlocked.Increment(ref inFlight);
                InterlockedMax(now);
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                seen.Enqueue(new Seen(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Url.Query, context.Request.ContentType, body.ToArray()));
                Thread.Sleep(30);
                string api = context.Request.Url.AbsolutePath.TrimStart('/');
                var response = context.Response;
                string json = "{\"code\":0,\"message\":\"\",\"data\":{\"api\":\"" + api + "\"}}";
                // "fail" gets HTTP 200 with code 7 in the body; "missing" gets a 404 with its
                // status description while its body still says code 0.
                if (api == "fail") json = "{\"code\":7,\"message\":\"no such hall\"}";
                if (api == "missing")
                {
                    response.StatusCode = 404;
                    response.StatusDescription = "Hall Not Found";
                }
                Interlocked.Decrement(ref inFlight);
                var bytes = Encoding.UTF8.GetBytes(json);
                response.OutputStream.Write(bytes);
                response.Close();
            }
        }

        void InterlockedMax(int now)
        {
            // Retries the compare-and-swap until the stored peak is at least now or the swap
            // succeeds, so concurrent updates never lower it.
            for (int old; (old = maxInFlight) < now && Interlocked.CompareExchange(ref maxInFlight, now, old) != old;) { }
        }

        QCNetRequest Request(string api, HTTPMethods method, string server = "net-test", QCNetRequest req = null)
        {
            // A passed request, such as the upload, is filled in place; otherwise a plain one is
            // made.
            req ??= new QCNetRequest();
            req.api = api;
            req.httpMethods = method;
            req.serverName = server;
            req.environment = Env;
            // Reads data.api, the path the listener echoes back.
            req.OnRequestCompleted = (r, result, json) => events.Add("completed " + r.api + ": " + result.data["api"]);
            req.OnRequestError = (r, error) => events.Add("own error " + r.api + ": " + error);
            return req;
        }

        [Fact]
        public void QueueSendsOneAtATimeAndRoutesByCodeAndStatus()
        {
            // The program names its own host; the network setting points it at the listener.
            QCServerManager.AddServer(Env, "net-test", "api.hall.test", 8443);
            NetworkSetting.ServerAddress = "http://127.0.0.1:" + port;
            var ok = Request("ok", HTTPMethods.Get);
            // GET data goes into the query string in the order added, as asserted below.
            ok.AddData("siteId", 12);
            ok.AddData("name", "hall");
            var post = Request("fail", HTTPMethods.Post);
            post.AddData("title", "展厅");
            post.AddData("sort", 3);
            QCNetManager.instance.Add(ok);
            QCNetManager.instance.Add(post);
            QCNetManager.instance.Add(Request("missing", HTTPMethods.Get));

            Assert.True(EngineLoop.RunUntil(() => !QCNetManager.instance.isRunning, 10));
            // For an error the manager's handler runs before the request's own, and "fail" reaches
            // only the code-error handler.
            Assert.Equal(new[]
            {
                "completed ok: ok",
                "code error fail: 7 no such hall",
                "manager error missing: Hall Not Found",
                "own error missing: Hall Not Found",
            }, events);
            var requests = seen.ToArray();
            Assert.Equal(new[] { "GET /ok", "POST /fail", "GET /missing" }, requests.Select(r => r.Method + " " + r.Path));
            // A peak of one shows no two requests overlapped at the listener.
            Assert.Equal(1, maxInFlight);
            Assert.Equal("?siteId=12&name=hall", requests[0].Query);
            Assert.StartsWith("application/json", requests[1].ContentType);
            // POST data is sent as a JSON body in the order added, with the number unquoted.
            Assert.Equal("{\"title\":\"展厅\",\"sort\":3}", Encoding.UTF8.GetString(requests[1].Body));
        }

        [Fact]
        public void UploadSendsMultipartFieldsAndFile()
        {
            QCServerManager.AddServer(Env, "net-test", "127.0.0.1", port);
            // Request returns the object it was given, so the cast keeps the upload fields.
            var upload = (QCNetUploadRequest)Request("common/v1/file/upload", HTTPMethods.Post, req: new QCNetUploadRequest());
            upload.moduleName = "braterel";
            upload.filePath = "site/12/cover.png";
            upload.fileNameWithExtension = "cover.png";
            upload.mimeType = "image/png";
            upload.content = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0, 1, 2 };
            float progress = 0;
            upload.OnUploadProgress = (r, p) => progress = p;
            QCNetManager.instance.Add(upload);

            Assert.True(EngineLoop.RunUntil(() => !QCNetManager.instance.isRunning, 10));
            Assert.Equal(new[] { "completed common/v1/file/upload: common/v1/file/upload" }, events);
            // Progress ends at 100, not 1.
            Assert.Equal(100f, progress);
            var sent = seen.Single();
            Assert.StartsWith("multipart/form-data", sent.ContentType);
            var parts = Parts(sent);
            Assert.Equal("braterel", Encoding.UTF8.GetString(parts["moduleName"].body));
            // filePath travels as the "url" field.
            Assert.Equal("site/12/cover.png", Encoding.UTF8.GetString(parts["url"].body));
            Assert.Contains("filename=cover.png", parts["file"].head);
            Assert.Contains("image/png", parts["file"].head);
            Assert.Equal(upload.content, parts["file"].body);
        }

        [Fact]
        public void UnreachableServerEndsInErrorAndTheQueueGoesOn()
        {
            // A port probed and released, so nothing listens there and the connection fails.
            QCServerManager.AddServer(Env, "net-dead", "127.0.0.1", FreePort());
            QCServerManager.AddServer(Env, "net-test", "127.0.0.1", port);
            QCNetManager.instance.Add(Request("gone", HTTPMethods.Get, "net-dead"));
            QCNetManager.instance.Add(Request("ok", HTTPMethods.Get));

            Assert.True(EngineLoop.RunUntil(() => !QCNetManager.instance.isRunning, 10));
            // The failed request goes to both error handlers, and the queue still completes the
            // next request.
            Assert.Equal(new[] { "manager error gone: 网络异常", "own error gone: 网络异常", "completed ok: ok" }, events);
        }

        [Fact]
        public void ARequestAddedAfterAbortIsSentInsteadOfTheAbortedOne()
        {
            QCServerManager.AddServer(Env, "net-test", "127.0.0.1", port);
            QCNetManager.instance.Add(Request("old", HTTPMethods.Get));
            // Abort comes before any frame runs, so old is never sent, while new, added afterward,
            // is.
            QCNetManager.instance.Abort();
            QCNetManager.instance.Add(Request("new", HTTPMethods.Get));

            Assert.True(EngineLoop.RunUntil(() => !QCNetManager.instance.isRunning, 10));
            Assert.Equal(new[] { "completed new: new" }, events);
        }

        /// <summary>The parts of a multipart body by field name: their header text and bytes.</summary>
        static Dictionary<string, (string head, byte[] body)> Parts(Seen sent)
        {
            // The body separates parts with "--" followed by the boundary from the Content-Type,
            // quotes removed.
            string boundary = "--" + sent.ContentType.Split("boundary=")[1].Trim('"');
            // Latin1 maps each byte to one char and back, so binary file bytes survive splitting
            // the body as text.
            string text = Encoding.Latin1.GetString(sent.Body);
            var parts = new Dictionary<string, (string, byte[])>();
            // Pieces without a blank line, such as the preamble and the closing "--", are dropped.
            foreach (var part in text.Split(boundary).Where(p => p.Contains("\r\n\r\n")))
            {
                int split = part.IndexOf("\r\n\r\n");
                string head = part.Substring(0, split);
                // Takes the text after the first "name=" up to ';' or CR, quotes trimmed; for
                // name="file"; filename=cover.png this gives file, because name= comes before
                // filename=.
                string name = head.Split("name=")[1].Split(';', '\r')[0].Trim('"');
                // The body starts after the blank line (split + 4) and drops the two-char CRLF
                // ahead of the next boundary, giving length − split − 6 chars.
                parts[name] = (head, Encoding.Latin1.GetBytes(part.Substring(split + 4, part.Length - split - 6)));
            }
            return parts;
        }
    }
}
