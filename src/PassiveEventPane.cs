/*
 * Panel entry created at runtime for one active passive event. Init must run first, because it
 * binds the pane to the event type, the player's progress record and the event's reward set, which
 * UpdatePane reads. The pane shows score against the next reward threshold and always reports
 * itself visible. Its button opens the passive events menu on that type.
 */
using UnityEngine.UI;
using UnityEngine;

public class PassiveEventPane : EventPaneNew
{
    public PassiveEventType passiveEventType;
    public Image icon;

    public NewItemNotification notification;

    private PassiveEventData ped;
    private SKUPassiveEventRewardSet rewardSet;

	public PassiveEventPane()
	{
	}

    /// <summary>
    /// Sets the title and icon for the type and subscribes the notification badge to the
    /// collectable type mapped from it.
    /// </summary>
    public void Init(PassiveEventType type, SKUPassiveEvent evnt)
    {
        passiveEventType = type;

        title.text = PassiveEventParser.TitleStr(passiveEventType);
        // The icon array is indexed by the type's numeric value.
        icon.sprite = DataAsset.Instance.def.globalAssets.passiveEventsIconSprites[(int)type];

        notification.typesToNotify.Add(PassiveEventParser.ToCollectableType(type));

        ped = Secure.PlayerProfile.Instance.passiveEvents.GetDataForEvent(evnt);
        rewardSet = evnt.GetRewardSet();
    }

    public override bool UpdatePane()
    {
        // Without rewards, the pane shows a fallback text but still reports itself visible.
        if (rewardSet == null || rewardSet.rewards.Count < 1)
        {
            desc.text = Localization.Instance.GetText("EventsDlg.PassiveEvent.NoSKUReward", null);
            return true;
        }

        SKUPassiveEventReward nextReward = null;

        // Example: with 3 rewards and claimedItemIndex 0, reward 1 is next. With claimedItemIndex
        // 2, the last reward stays the target.
        if (ped.claimedItemIndex + 1 < rewardSet.rewards.Count)
        {
            nextReward = rewardSet.rewards[ped.claimedItemIndex + 1];
        }
        else
        {
            nextReward = rewardSet.rewards[ped.claimedItemIndex];
        }

        // Scores use N0 formatting with group separators, giving text such as "type: 1,250/5,000".
        desc.text = PassiveEventParser.TypeStr(passiveEventType) + ": " + ped.score.ToString("N0") + "/" + nextReward.threshold.ToString("N0");
        return true;
    }

    protected override void GoBtnClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1f);
        Menus.Instance.passiveEventsMenu.Open(passiveEventType);
    }
}
