// Stand-in for UniWebView (UniWebView, UniWebViewEdgeInsets, UniWebViewMessage): a web view with nothing drawn.
// Load fetches the page over HTTP and reports OnLoadComplete with the outcome on the engine loop; Show and Hide only
// change whether it would be seen; pages send no messages. Compiled with the game: its enums (UniWebViewOrientation)
// are in src/UniWebView.cs.
using System;
using System.Net.Http;
using System.Threading;
using UnityEngine;

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public struct UniWebViewMessage
{
    public string path { get; private set; }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    static readonly HttpClient client = new HttpClient();

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

    public bool autoShowWhenLoadComplete = true;
    public string currentUrl { get; private set; }
    bool visible;
    CancellationTokenSource loading;

    public void Load(string url)
    {
        Stop();
        currentUrl = url;
        var cancel = loading = new CancellationTokenSource();
        client.GetAsync(url, cancel.Token).ContinueWith(t => EngineLoop.Post(() =>
        {
            if (cancel.IsCancellationRequested || this == null) return;
            loading = null;
            string error = null;
            if (t.IsFaulted) error = t.Exception.GetBaseException().Message;
            else if (!t.Result.IsSuccessStatusCode) error = "HTTP " + (int)t.Result.StatusCode;
            if (error == null && autoShowWhenLoadComplete) Show();
            if (OnLoadComplete != null) OnLoadComplete(this, error == null, error);
        }));
    }

    public void Stop()
    {
        if (loading != null) loading.Cancel();
        loading = null;
    }

    public void Show() { visible = true; }

    public void Hide() { visible = false; }
}
