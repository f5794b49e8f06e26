/*
 * Panel entry for the current daily rewards event. It stays hidden until the DailyReward feature
 * is unlocked and an active event exists. While visible, it shows a countdown to the event's end
 * date, refreshed on every update. Its button opens the daily rewards dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardsEventPane : EventPaneNew
{
    /// <summary>
    /// Cached active event; it is dropped and looked up again once it stops being active.
    /// </summary>
    private SKUDailyRewardEvent evnt;
	private FeatureUnlock featureUnlock;

	public DailyRewardsEventPane()
	{
	}

    /// <summary>
    /// Takes the first active DailyRewards event from the SKU settings, casting it to
    /// SKUDailyRewardEvent. When there is none it only logs a warning and leaves evnt unchanged.
    /// </summary>
    private void FindEvent()
    {
        List<SKUEvent> events = SKUSettings.Instance.GetEvents(SKUEventType.DailyRewards, true);
        if (events.Count <= 0)
        {
            Debug.LogWarning("No active daily reward event");
            return;
        }

        evnt = (SKUDailyRewardEvent)events[0];
    }

    public override bool UpdatePane()
    {
        // The unlock record is fetched on the first update and reused afterwards.
        if(featureUnlock == null)
            featureUnlock = Secure.PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.DailyReward, 0);

        if(!featureUnlock.unlocked)
		{
            Hide();
            return false;
        }

        //Clear out invalid events
        if (evnt != null && !evnt.IsActive())
            evnt = null;

        //Rescan on demand
        if (evnt == null)
            FindEvent();

        //Hide if there is no event
        if (evnt == null)
		{
            Hide();
            return false;
        }

        Show();

        title.text = Localization.Instance.GetText("EventsDlg.DailyRewards.Title", null);
        // The countdown comes from the time remaining until evnt.endDate, formatted by TimeUtils.
        desc.text = Localization.Instance.GetFormatedText("EventsDlg.DailyRewards.Description", "Countdown", TimeUtils.TimeRemainingToTKFormat(TimeUtils.GetTimeRemainning(evnt.endDate)));

        return true;
    }

    protected override void GoBtnClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1f);
        Menus.Instance.dailyRewardsDialog.Open();
    }
}
