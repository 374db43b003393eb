// Stand-in for BestHTTP's HTTPManager: the shared HTTP client (connect timeout per request) and the requests in flight.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace BestHTTP
{
    public static class HTTPManager
    {
        internal static readonly List<HTTPRequest> Active = new List<HTTPRequest>();
        internal static readonly HttpRequestOptionsKey<HTTPRequest> RequestKey = new HttpRequestOptionsKey<HTTPRequest>("BestHTTP.request");

        internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            UseCookies = false,
            AutomaticDecompression = System.Net.DecompressionMethods.All,
            ConnectCallback = async (context, token) =>
            {
                context.InitialRequestMessage.Options.TryGetValue(RequestKey, out HTTPRequest request);
                using var connectTimeout = new CancellationTokenSource(request?.ConnectTimeout ?? Timeout.InfiniteTimeSpan);
                using var both = CancellationTokenSource.CreateLinkedTokenSource(token, connectTimeout.Token);
                var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, both.Token);
                    return new NetworkStream(socket, true);
                }
                catch
                {
                    socket.Dispose();
                    if (connectTimeout.IsCancellationRequested && request != null) request.connectTimedOut = true;
                    throw;
                }
            }
        }) { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>Aborts every request in flight; each still reports Aborted to its callback.</summary>
        public static void AbortAll()
        {
            foreach (var request in Active.ToArray()) request.Abort();
        }
    }
}
