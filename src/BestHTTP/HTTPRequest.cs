using System;
using System.Collections.Generic;

using BestHTTP.Extensions;
using BestHTTP.Forms;
using BestHTTP.Futures;

namespace BestHTTP
{
    /// <summary>
    /// Subset of SupportedProtocol.
    /// </summary>
    public enum SupportedProtocols
    {
        /// <summary>
        /// Unknown is 0, the default for an unset field.
        /// </summary>
        Unknown,
        HTTP = 1,
        WebSocket,
        ServerSentEvents,
    }

    #region Delegate Declarations

    /// <summary>
    /// Signature of the delegates that will be called as a response to a HTTPRequest.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Signature of the delegate to report a file's download progress.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    /// <summary>
    /// Signature of the delegate to report a file's upload progress.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// Signature of a delegate used to collect all the headers.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    /// <summary>
    /// Signature of a delegate to remove a header.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    /// <summary>
    /// Called before a redirection is sent out.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
    #endregion
}
