using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

/// <summary>
/// One passive event (resources used while it runs count towards reward thresholds): its title,
/// description and time left, the player's score, and the next reward with its threshold and
/// state (claimable, in progress, or all claimed). Buttons: claim (opens the reward and counts
/// it as claimed) and back.
/// </summary>
public class PassiveEventsMenu : Menu
{
	public Button backBtn;
	public Button claimBtn;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI descTxt;
	public TextMeshProUGUI timeLeftTxt;
	public TextMeshProUGUI scoreTxt;
	public TextMeshProUGUI stateTxt;
	public Image icon;
	public BRewardItemsPanel rewardItemsPanel;

	PassiveEventType passiveEventType;
	SKUPassiveEvent evnt;
	PassiveEventData data;
	SKUPassiveEventRewardSet rewardSet;

	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
		claimBtn.onClick.AddListener(ClaimClicked);
	}

	public override void BackClicked()
	{
		CancelInvoke("UpdateTimeLeft");
		Hide();
	}

	public void Open(PassiveEventType passiveEventType)
	{
		this.passiveEventType = passiveEventType;
		evnt = SKUSettings.Instance.GetActivePassiveEvent(passiveEventType);
		if (evnt == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("MainMenu.NoActiveEvent"));
			return;
		}
		data = PlayerProfile.Instance.passiveEvents.GetDataForEvent(evnt);
		rewardSet = evnt.GetRewardSet();

		Show();
		titleTxt.text = PassiveEventParser.TitleStr(passiveEventType);
		descTxt.text = PassiveEventParser.DescStr(passiveEventType);
		icon.sprite = DataAsset.Instance.def.globalAssets.passiveEventsIconSprites[(int)passiveEventType];
		Refresh();
		InvokeRepeating("UpdateTimeLeft", 0f, 1f);
	}

	PassiveEventPaneState GetState(out SKUPassiveEventReward reward)
	{
		reward = null;
		if (rewardSet == null || data.claimedItemIndex + 1 >= rewardSet.rewards.Count)
		{
			return PassiveEventPaneState.Claimed;
		}
		reward = rewardSet.rewards[data.claimedItemIndex + 1];
		return data.score >= reward.threshold ? PassiveEventPaneState.Claimable : PassiveEventPaneState.InProgress;
	}

	void Refresh()
	{
		SKUPassiveEventReward reward;
		PassiveEventPaneState state = GetState(out reward);

		claimBtn.interactable = state == PassiveEventPaneState.Claimable;
		rewardItemsPanel.gameObject.SetActive(reward != null);
		if (reward == null)
		{
			scoreTxt.text = data.score.ToString("N0");
			stateTxt.text = Localization.Instance.GetText("EventsDlg.PassiveEvent.AllClaimed");
			return;
		}
		scoreTxt.text = PassiveEventParser.TypeStr(passiveEventType) + ": " + data.score.ToString("N0") + "/" + reward.threshold.ToString("N0");
		stateTxt.text = Localization.Instance.GetText("EventsDlg.PassiveEvent." + state);
		rewardItemsPanel.DisplayRewards(reward.GetLootSet());
	}

	void UpdateTimeLeft()
	{
		timeLeftTxt.text = TimeUtils.TimeRemainingToTKFormat(TimeUtils.GetTimeRemainning(evnt.endDate));
	}

	void ClaimClicked()
	{
		SKUPassiveEventReward reward;
		if (GetState(out reward) != PassiveEventPaneState.Claimable)
		{
			return;
		}
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		data.claimedItemIndex++;
		PlayerProfile.Instance.CollectableChanged();
		Menus.Instance.rewardItemsDialog.Open(reward.GetLootSet(), PassiveEventParser.TitleStr(passiveEventType));
		PlayerProfile.Instance.Save(true);
		Refresh();
	}
}
