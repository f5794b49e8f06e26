// Stand-in for Stan's Assets' Mobile Native Popups (MNAndroidMessage, MobileNativeDialog, MobileNativeRateUs):
// there is no native UI here, so a popup is answered with its first button (OK, Yes, Rate) on the next engine
// frame, after the game has subscribed to OnComplete; Rate opens the store page given. Compiled with the game: the answers are its MNDialogResult.
using System;
using UnityEngine;

public class MNAndroidMessage
{
    public Action OnComplete = delegate { };

    public static MNAndroidMessage Create(string title, string message, string ok)
    {
        var popup = new MNAndroidMessage();
        Debug.Log("Popup: " + title + ": " + message + " [" + ok + "]");
        EngineLoop.Post(() => popup.OnComplete());
        return popup;
    }
}

public class MobileNativeDialog
{
    public Action<MNDialogResult> OnComplete = delegate { };

    public MobileNativeDialog(string title, string message)
    {
        Debug.Log("Dialog: " + title + ": " + message + " [Yes]");
        EngineLoop.Post(() => OnComplete(MNDialogResult.YES));
    }
}

public class MobileNativeRateUs
{
    public Action<MNDialogResult> OnComplete = delegate { };
    string title, message, androidAppUrl;

    public MobileNativeRateUs(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void SetAppleId(string appleId) { }

    public void SetAndroidAppUrl(string url) { androidAppUrl = url; }

    public void Start()
    {
        Debug.Log("Rate us: " + title + ": " + message + " [Rate]");
        EngineLoop.Post(() =>
        {
            Application.OpenURL(androidAppUrl);
            OnComplete(MNDialogResult.RATED);
        });
    }
}
