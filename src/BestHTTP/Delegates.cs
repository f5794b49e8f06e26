/*
 * Callback signatures the HTTP layer raises around a request's life: before headers are sent, on
 * redirect, on progress, per header, and on completion.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// Counts are long. A handler computing a fraction should first check that downloadLength is
    /// nonzero; for example, 512 of 2048 gives 0.25.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}
