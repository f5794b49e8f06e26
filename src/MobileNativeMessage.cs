/*
 * Opens a native message box through MNAndroidMessage and passes its completion on to the public
 * OnComplete callback, looking up the button label by key when none is given.
 */
using UnityEngine;
using Renromex;

public class MobileNativeMessage
{
    /// <summary>
    /// The empty default lets the listeners invoke it without a null check.
    /// </summary>
    public System.Action OnComplete = delegate() { };
    public MobileNativeMessage(string title, string message)
    {      
        init(title, message, Localization.Instance.GetText("ConfirmDlg.OkBtn", null));        
    }

    public MobileNativeMessage(string title, string message, string ok)
    {
        init(title, message, ok);
    }

    void init(string title, string message, string ok)
    {
        MNAndroidMessage msg = MNAndroidMessage.Create(title, message, ok);
        msg.OnComplete += OnCompleteListener;
    }

    /// <summary>
    /// The dialog result is discarded, so subscribers only learn that the box closed.
    /// </summary>
    void OnCompleteListener(MNDialogResult res)
    {
        OnComplete();
    }

    void OnCompleteListener()
    {
        OnComplete();
    }
}
