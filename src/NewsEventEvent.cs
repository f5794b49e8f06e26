/*
 * Animated news pane in the older event panel. It appears once the player's lord level reaches the
 * event panel's unlock level and stays for good. A first tap maximizes it and a tap while
 * maximized opens the news dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewsEventEvent : EventPane
{
    public Button eventBtn;

    private void Awake()
    {
        eventBtn.onClick.AddListener(EventBtnClicked);
    }

    /// <summary>
    /// Never completed, so EventPanel never destroys this pane.
    /// </summary>
    public override bool IsCompleted()
    {
        return false;
    }

    public override void UpdateEvent()
    {
        // The update is skipped while the profile, the SKU settings or the event panel settings
        // are not yet available.
        if (Secure.PlayerProfile.Instance == null || SKUSettings.Instance == null || SKUSettings.Instance.eventPanel == null)
            return;
        //once the player reaches level SKUSettings.Instance.eventPanel.unlockLevel then we can show
        if (!isShowing && (int)Secure.PlayerProfile.Instance.lordLevel >= SKUSettings.Instance.eventPanel.unlockLevel)
        {
            Show();
        }
    }

    /// <summary>
    /// Example: a minimized pane needs two taps, the first to maximize and the second to open the
    /// dialog. After the auto-minimize time passes, it needs two taps again.
    /// </summary>
    private void EventBtnClicked()
    {
        if (isMaximized)
        {
            SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1f);
            Menus.Instance.newsEventDialog.Open();
        }
        else
        {
            MaximizePane();
        }
    }
}
