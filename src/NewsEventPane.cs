/*
 * Newer panel entry for news events. It is visible while the lord level is at least the event
 * panel's unlock level, and its button opens the news dialog.
 */
using UnityEngine;

public class NewsEventPane : EventPaneNew
{
	public NewsEventPane()
	{
	}

    public override bool UpdatePane()
    {
        // The title is set on every update, even when the pane ends up hidden.
        title.text = Localization.Instance.GetText("EventsDlg.NewsEvents.Title", null);

        //once the player reaches level SKUSettings.Instance.eventPanel.unlockLevel then we can show
        if ((int)Secure.PlayerProfile.Instance.lordLevel < SKUSettings.Instance.eventPanel.unlockLevel)
        {
            Hide();
            return false;
        }

        Show();
        return true;
    }

    protected override void GoBtnClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1f);
        Menus.Instance.newsEventDialog.Open();
    }
}
