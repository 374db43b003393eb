// Stand-in for UnityEngine.Networking: UnityWebRequest does real HTTP (System.Net.Http) and file:// off the
// main thread, honours NetworkSetting.Redirect and completes on the main thread through EngineLoop.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string url, method;
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public float downloadProgress { get; private set; }
        public float uploadProgress { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        byte[] body;
        string contentType;
        CancellationTokenSource cancel;
        UnityWebRequestAsyncOperation operation;

        /// <summary>
        /// The constructor is internal, so requests come only from the static factories; Unity's
        /// UnityWebRequest(string, string) constructor is public.
        /// </summary>
        internal UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), body = formData.data, contentType = formData.contentType };

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            string boundary = "----UnityBoundary" + Guid.NewGuid().ToString("N");
            var stream = new MemoryStream();
            void Write(string s) { var b = Encoding.UTF8.GetBytes(s); stream.Write(b, 0, b.Length); }
            foreach (var section in multipartFormSections)
            {
                Write("--" + boundary + "\r\nContent-Disposition: form-data");
                if (!string.IsNullOrEmpty(section.sectionName)) Write("; name=\"" + section.sectionName + "\"");
                if (!string.IsNullOrEmpty(section.fileName)) Write("; filename=\"" + section.fileName + "\"");
                Write("\r\n");
                if (!string.IsNullOrEmpty(section.contentType)) Write("Content-Type: " + section.contentType + "\r\n");
                Write("\r\n");
                stream.Write(section.sectionData, 0, section.sectionData.Length);
                Write("\r\n");
            }
            Write("--" + boundary + "--\r\n");
            return new UnityWebRequest(uri, "POST")
            {
                downloadHandler = new DownloadHandlerBuffer(),
                body = stream.ToArray(),
                contentType = "multipart/form-data; boundary=" + boundary,
            };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation(this);
            cancel = new CancellationTokenSource();
            var token = cancel.Token;
            Task.Run(() => Transfer(token));
            return operation;
        }

        async Task Transfer(CancellationToken token)
        {
            long code = 0;
            byte[] data = null;
            string failure = null;
            string reason = null;
            try
            {
                Uri uri = NetworkSetting.Redirect(new Uri(url));
                if (uri.IsFile)
                {
                    data = await File.ReadAllBytesAsync(uri.LocalPath, token);
                    code = 200;
                }
                else
                {
                    using var request = new HttpRequestMessage(new HttpMethod(method), uri);
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        if (contentType != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    }
                    using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token);
                    uploadProgress = 1;
                    code = (long)response.StatusCode;
                    reason = response.ReasonPhrase;
                    long? length = response.Content.Headers.ContentLength;
                    using var input = await response.Content.ReadAsStreamAsync(token);
                    var output = new MemoryStream();
                    var buffer = new byte[16384];
                    int read;
                    while ((read = await input.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        if (length > 0) downloadProgress = Math.Min(0.99f, (float)output.Length / length.Value);
                    }
                    data = output.ToArray();
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                return;
            }
            catch (Exception e)
            {
                failure = e is FileNotFoundException || e is DirectoryNotFoundException ? "Cannot open file: " + url
                    : e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            EngineLoop.Post(() => Complete(code, reason, data, failure));
        }

        void Complete(long code, string reason, byte[] data, string failure)
        {
            if (isDone) return;
            responseCode = code;
            if (failure != null)
            {
                isNetworkError = true;
                error = failure;
            }
            else
            {
                if (code >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + code + " " + reason;
                }
                if (downloadHandler != null)
                {
                    string processing = downloadHandler.Receive(data, error == null);
                    if (error == null) error = processing;
                }
            }
            uploadProgress = 1;
            downloadProgress = 1;
            Finish();
        }

        void Finish()
        {
            isDone = true;
            operation.Finish();
        }

        public void Abort()
        {
            if (isDone || operation == null) return;
            cancel.Cancel();
            isNetworkError = true;
            error = "Request aborted";
            Finish();
        }

        public void Dispose()
        {
            if (operation != null && !isDone)
            {
                cancel.Cancel();
                isDone = true;
            }
            cancel?.Dispose();
            cancel = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        internal void Finish() { Complete(); }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// version and crc are not used, so the bytes are neither cached by version nor checked
        /// against the CRC, which Unity does when crc is nonzero.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(uri, crc) };
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        /// <summary>
        /// text always decodes as UTF-8; Unity takes the charset from the response Content-Type and
        /// falls back to UTF-8.
        /// </summary>
        public string text => data == null ? null : Encoding.UTF8.GetString(data);

        /// <summary>Takes the bytes on the main thread; answers an error text if they cannot be decoded.</summary>
        internal string Receive(byte[] bytes, bool decode)
        {
            data = bytes ?? Array.Empty<byte>();
            return decode ? Decode(data) : null;
        }

        internal virtual string Decode(byte[] bytes) => null;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override string Decode(byte[] bytes)
        {
            var tex = new Texture2D(2, 2);
            if (!tex.LoadImage(bytes)) return "Failed to decode the texture data";
            texture = tex;
            return null;
        }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly AudioType audioType;
        public AudioClip audioClip { get; private set; }

        public DownloadHandlerAudioClip(string url, AudioType audioType) { this.audioType = audioType; }

        /// <summary>
        /// audioType is only echoed in the error text, where Unity picks an MP3, Ogg, WAV or other
        /// decoder from it; here any data that is not a 16-bit WAV fails, and the url argument is
        /// unused.
        /// </summary>
        internal override string Decode(byte[] bytes)
        {
            // PCM WAV only: "RIFF" size "WAVE", then chunks; "fmt " gives channels, rate and bits, "data" the samples.
            if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
                return "Cannot decode audio data that is not PCM WAV (" + audioType + ")";
            int channels = 0, rate = 0, bits = 0;
            for (int at = 12; at + 8 <= bytes.Length;)
            {
                string id = Encoding.ASCII.GetString(bytes, at, 4);
                int size = Math.Min(BitConverter.ToInt32(bytes, at + 4), bytes.Length - at - 8);
                if (id == "fmt ") { channels = BitConverter.ToInt16(bytes, at + 10); rate = BitConverter.ToInt32(bytes, at + 12); bits = BitConverter.ToInt16(bytes, at + 22); }
                if (id == "data" && bits == 16 && channels > 0)
                {
                    var samples = new float[size / 2];
                    for (int i = 0; i < samples.Length; i++) samples[i] = BitConverter.ToInt16(bytes, at + 8 + 2 * i) / 32768f;
                    audioClip = AudioClip.Create("audio", samples.Length / channels, channels, rate, false);
                    audioClip.SetData(samples, 0);
                    return null;
                }
                at += 8 + size + (size & 1);
            }
            return "Cannot decode audio data that is not 16-bit PCM WAV";
        }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; private set; }

        public DownloadHandlerAssetBundle(string url, uint crc) { }

        /// <summary>
        /// Unity reads a built asset bundle archive from the bytes; here they go to
        /// AssetBundle.FromDescription, and its failure text, if any, becomes the request's error.
        /// </summary>
        internal override string Decode(byte[] bytes)
        {
            assetBundle = AssetBundle.FromDescription(bytes, out string failure);
            return failure;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public string contentType => "application/x-www-form-urlencoded";

        public byte[] data
        {
            get
            {
                var parts = new List<string>();
                foreach (var f in fields) parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""));
                return Encoding.UTF8.GetBytes(string.Join("&", parts));
            }
        }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName => null;
        public string contentType { get; }

        public MultipartFormDataSection(string data)
        {
            sectionData = Encoding.UTF8.GetBytes(data);
            contentType = "text/plain; charset=utf-8";
        }
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName { get; }
        public string contentType { get; }

        public MultipartFormFileSection(string fileName, byte[] data)
        {
            sectionName = "file";
            sectionData = data;
            this.fileName = fileName;
            contentType = "application/octet-stream";
        }
    }
}
