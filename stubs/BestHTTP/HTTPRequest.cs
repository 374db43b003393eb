// Stand-in for BestHTTP's HTTPRequest: sends over System.Net.Http off the main thread, to the address the network setting gives, and calls back on the main thread through EngineLoop.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest
    {
        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }
        public object Tag { get; set; }
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        /// <summary>
        /// DisableCache is stored but never read in this stub; in BestHTTP it keeps the request out
        /// of the local response cache.
        /// </summary>
        public bool DisableCache { get; set; }
        public byte[] RawData { get; set; }
        public OnUploadProgressDelegate OnUploadProgress;
        public OnDownloadProgressDelegate OnProgress;

        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly List<(string name, byte[] data, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
        readonly CancellationTokenSource abort = new CancellationTokenSource();
        readonly OnRequestFinishedDelegate callback;
        internal bool connectTimedOut;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            this.callback = callback;
        }

        public void SetHeader(string name, string value) { headers[name] = value ?? ""; }

        public void AddField(string fieldName, string value) { fields.Add((fieldName, System.Text.Encoding.UTF8.GetBytes(value ?? ""), null, null)); }

        public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType) { fields.Add((fieldName, content ?? Array.Empty<byte>(), fileName, mimeType)); }

        public void Send()
        {
            State = HTTPRequestStates.Processing;
            HTTPManager.Active.Add(this);
            Task.Run(Run);
        }

        public void Abort()
        {
            if (State <= HTTPRequestStates.Processing) abort.Cancel();
        }

        async Task Run()
        {
            HTTPResponse response = null;
            HTTPRequestStates state;
            using var timeout = new CancellationTokenSource(Timeout);
            using var both = CancellationTokenSource.CreateLinkedTokenSource(abort.Token, timeout.Token);
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), NetworkSetting.Redirect(Uri)) { Content = BuildContent() };
                message.Options.Set(HTTPManager.RequestKey, this);
                foreach (var header in headers)
                {
                    if (message.Headers.TryAddWithoutValidation(header.Key, header.Value) || message.Content == null) continue;
                    // A content header (Content-Type); a form keeps its own multipart Content-Type.
                    if (fields.Count > 0 && header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using var answer = await HTTPManager.Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, both.Token);
                long length = answer.Content.Headers.ContentLength ?? -1;
                var body = new MemoryStream();
                using (var stream = await answer.Content.ReadAsStreamAsync(both.Token))
                {
                    var buffer = new byte[65536];
                    for (int read; (read = await stream.ReadAsync(buffer, both.Token)) > 0;)
                    {
                        body.Write(buffer, 0, read);
                        long done = body.Length;
                        EngineLoop.Post(() => OnProgress?.Invoke(this, done, length < 0 ? done : length));
                    }
                }
                response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, body.ToArray());
                state = HTTPRequestStates.Finished;
            }
            catch (Exception ex)
            {
                Exception = ex;
                state = abort.IsCancellationRequested ? HTTPRequestStates.Aborted
                    : connectTimedOut ? HTTPRequestStates.ConnectionTimedOut
                    : timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut
                    : HTTPRequestStates.Error;
            }
            EngineLoop.Post(() =>
            {
                HTTPManager.Active.Remove(this);
                State = abort.IsCancellationRequested ? HTTPRequestStates.Aborted : state;
                callback?.Invoke(this, State == HTTPRequestStates.Finished ? response : null);
            });
        }

        HttpContent BuildContent()
        {
            if (fields.Count == 0)
            {
                return RawData == null ? null : new UploadContent(this, RawData);
            }
            var form = new MultipartFormDataContent();
            foreach (var (name, data, fileName, mimeType) in fields)
            {
                var part = new ByteArrayContent(data);
                if (fileName == null)
                {
                    form.Add(part, name);
                    continue;
                }
                if (MediaTypeHeaderValue.TryParse(mimeType, out var type)) part.Headers.ContentType = type;
                form.Add(part, name, fileName);
            }
            var bytes = form.ReadAsByteArrayAsync().Result;
            return new UploadContent(this, bytes) { Headers = { ContentType = form.Headers.ContentType } };
        }

        /// <summary>A body sent in chunks, reporting upload progress on the main thread.</summary>
        sealed class UploadContent : HttpContent
        {
            readonly HTTPRequest request;
            readonly byte[] data;

            public UploadContent(HTTPRequest request, byte[] data) { this.request = request; this.data = data; }

            protected override async Task SerializeToStreamAsync(Stream stream, System.Net.TransportContext context)
            {
                for (int sent = 0; sent < data.Length;)
                {
                    int n = Math.Min(65536, data.Length - sent);
                    await stream.WriteAsync(data.AsMemory(sent, n));
                    sent += n;
                    long done = sent;
                    EngineLoop.Post(() => request.OnUploadProgress?.Invoke(request, done, data.Length));
                }
            }

            protected override bool TryComputeLength(out long length) { length = data.Length; return true; }
        }
    }
}
