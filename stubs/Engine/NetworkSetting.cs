// Part of the engine stand-in: the one network setting (see README). When ServerAddress is set
// (by the start or a test) to the server stand-in's address, the BestHTTP replacement and the
// UnityWebRequest stand-in send every request there, keeping method, path, query, headers and body.
using System;

namespace UnityEngine
{
    public static class NetworkSetting
    {
        /// <summary>For example "http://127.0.0.1:5000"; null sends requests where the code says.</summary>
        public static string ServerAddress;

        public static Uri Redirect(Uri uri)
        {
            if (string.IsNullOrEmpty(ServerAddress) || uri == null || !uri.IsAbsoluteUri || uri.IsFile)
            {
                return uri;
            }
            var target = new Uri(ServerAddress);
            var builder = new UriBuilder(uri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port };
            return builder.Uri;
        }

        public static string Redirect(string url)
        {
            if (string.IsNullOrEmpty(ServerAddress) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return url;
            }
            return Redirect(uri).AbsoluteUri;
        }
    }
}
