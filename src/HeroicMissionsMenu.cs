using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

/// <summary>
/// The three heroic missions (small, medium, large loot). On opening, the heroic points and
/// finished missions earned since the last visit are added to the bars; a mission unlocks when
/// the points reach its loot's threshold. Each mission's button does what its state allows: send
/// a hero (pick one, then confirm), finish now for gems while under way, or collect the reward;
/// its info button opens the mission's info. The mega button collects the reward for enough
/// finished missions. Missions reset daily. The back button closes the menu.
/// </summary>
public class HeroicMissionsMenu : Menu
{
	public Button backBtn;
	public Button megaRewardBtn;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI pointsTxt;
	public TextMeshProUGUI resetTimeTxt;
	public TextMeshProUGUI megaProgressTxt;
	public Image bronzeBar;
	public Image silverBar;
	public Image goldBar;

	// the bronze, silver and gold missions, in the order of HeroicMissions.missions
	public Button bronzeMissionBtn, silverMissionBtn, goldMissionBtn;
	public Button bronzeInfoBtn, silverInfoBtn, goldInfoBtn;
	public TextMeshProUGUI bronzeNameTxt, silverNameTxt, goldNameTxt;
	public TextMeshProUGUI bronzeStateTxt, silverStateTxt, goldStateTxt;

	Button[] missionBtns;
	TextMeshProUGUI[] missionNameTxts;
	TextMeshProUGUI[] missionStateTxts;

	HeroicMissions heroicMissions;
	HeroicMission missionToSend;

	void Awake()
	{
		missionBtns = new Button[] { bronzeMissionBtn, silverMissionBtn, goldMissionBtn };
		Button[] missionInfoBtns = new Button[] { bronzeInfoBtn, silverInfoBtn, goldInfoBtn };
		missionNameTxts = new TextMeshProUGUI[] { bronzeNameTxt, silverNameTxt, goldNameTxt };
		missionStateTxts = new TextMeshProUGUI[] { bronzeStateTxt, silverStateTxt, goldStateTxt };

		titleTxt.text = Localization.Instance.GetText("HeroicMissionsDlg.Title");
		backBtn.onClick.AddListener(BackClicked);
		megaRewardBtn.onClick.AddListener(MegaRewardClicked);
		for (int i = 0; i < missionBtns.Length; i++)
		{
			int index = i;
			missionBtns[i].onClick.AddListener(() => MissionClicked(index));
			missionInfoBtns[i].onClick.AddListener(() => MissionInfoClicked(index));
		}
	}

	public override void BackClicked()
	{
		heroicMissions.HeroicMissionUnlockedEvent -= MissionUnlocked;
		heroicMissions.HeroicMissionResetEvent -= Refresh;
		foreach (HeroicMission mission in heroicMissions.missions)
		{
			mission.HeroicMissionReadyForCollectionEvent -= Refresh;
		}
		CancelInvoke("UpdateTimes");
		Hide();
	}

	public void Open()
	{
		heroicMissions = PlayerProfile.Instance.heroicMissions;
		Show();

		heroicMissions.HeroicMissionUnlockedEvent += MissionUnlocked;
		heroicMissions.HeroicMissionResetEvent += Refresh;
		foreach (HeroicMission mission in heroicMissions.missions)
		{
			mission.HeroicMissionReadyForCollectionEvent += Refresh;
		}

		// points and finished missions earned elsewhere since the last visit
		int pendingPoints = heroicMissions.pendingPoints;
		heroicMissions.pendingPoints = 0;
		heroicMissions.AddPoints(pendingPoints);
		int pendingCompletes = heroicMissions.pendingMissionsComplete;
		heroicMissions.pendingMissionsComplete = 0;
		heroicMissions.AddMissionCompletes(pendingCompletes);
		PlayerProfile.Instance.Save(false);

		Refresh();
		InvokeRepeating("UpdateTimes", 1f, 1f);
	}

	public override void ReturnShow(Menu menuReturnedFrom)
	{
		Refresh();
	}

	void MissionUnlocked(HeroicLootType type)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
		Refresh();
	}

	void Refresh()
	{
		pointsTxt.text = ((int)heroicMissions.points).ToString("N0");
		bronzeBar.fillAmount = Mathf.Clamp01(heroicMissions.GetBronzePerc());
		silverBar.fillAmount = Mathf.Clamp01(heroicMissions.GetSilverPerc());
		goldBar.fillAmount = Mathf.Clamp01(heroicMissions.GetGoldPerc());
		megaProgressTxt.text = Mathf.Min(heroicMissions.missionsComplete, heroicMissions.GetPointsToUnlockMega()) + "/" + heroicMissions.GetPointsToUnlockMega();
		megaRewardBtn.interactable = heroicMissions.IsMegaRewardAvailable();

		for (int i = 0; i < missionBtns.Length && i < heroicMissions.missions.Count; i++)
		{
			HeroicMission mission = heroicMissions.missions[i];
			mission.SetSeen();
			missionNameTxts[i].text = mission.areaDef.ItemName;
			missionStateTxts[i].text = StateText(mission);
		}
		UpdateTimes();
	}

	string StateText(HeroicMission mission)
	{
		switch (mission.status)
		{
			case HeroicMissionStatus.Unassigned:
				if (!mission.IsUnlocked())
				{
					return Localization.Instance.GetFormatedText("HeroicMissionsDlg.PointsNeeded", "Points", mission.lootDef.pointsToUnlock.ToString("N0"));
				}
				return Localization.Instance.GetText("HeroicMissionsDlg.SendHeroBtn");
			case HeroicMissionStatus.InProgress:
				return TimeUtils.TimeRemainingToTKFormat(mission.GetTimeUntilCompletetion());
			case HeroicMissionStatus.ReadyForCollection:
				return Localization.Instance.GetText("HeroicMissionsDlg.CollectBtn");
			default:
				return Localization.Instance.GetText("HeroicMissionsDlg.Completed");
		}
	}

	void UpdateTimes()
	{
		resetTimeTxt.text = TimeUtils.TimeRemainingToTKFormat(heroicMissions.GetTimeUntilHeroicMissionReset());
		for (int i = 0; i < missionStateTxts.Length && i < heroicMissions.missions.Count; i++)
		{
			if (heroicMissions.missions[i].status == HeroicMissionStatus.InProgress)
			{
				missionStateTxts[i].text = StateText(heroicMissions.missions[i]);
			}
		}
	}

	void MissionClicked(int index)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		HeroicMission mission = heroicMissions.missions[index];
		switch (mission.status)
		{
			case HeroicMissionStatus.Unassigned:
				if (!mission.IsUnlocked())
				{
					Menus.Instance.confirmDialog.ShowOk(StateText(mission));
					return;
				}
				missionToSend = mission;
				Menus.Instance.chooseUnitDialog.Open(Localization.Instance.GetText("HeroicMissionsDlg.ChooseHero"), HeroChosen, true, null, true, mission.areaDef.preferredHeroes);
				break;
			case HeroicMissionStatus.InProgress:
				missionToSend = mission;
				Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(FinishNowPurchased);
				Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetText("HeroicMissionsDlg.FinishNow"), mission.GetCostToFinishNow(), CurrencyType.Metal);
				break;
			case HeroicMissionStatus.ReadyForCollection:
				Menus.Instance.rewardItemsDialog.Open(mission.GetReward(), mission.areaDef.ItemName);
				mission.RewardCollected();
				PlayerProfile.Instance.Save(true);
				Refresh();
				break;
			default:
				Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("HeroicMissionsDlg.Completed"));
				break;
		}
	}

	void HeroChosen(Unit unit)
	{
		Menus.Instance.chooseUnitDialog.Close();
		Menus.Instance.heroPickConfirmDialog.Open(missionToSend, (Hero)unit, SendHero);
	}

	void SendHero(Hero hero)
	{
		missionToSend.AssignHeroToMission(hero);
		PlayerProfile.Instance.Save(true);
		Refresh();
	}

	void FinishNowPurchased()
	{
		if (missionToSend.status == HeroicMissionStatus.InProgress)
		{
			missionToSend.FinishNow();
			PlayerProfile.Instance.Save(true);
		}
		Refresh();
	}

	void MissionInfoClicked(int index)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Menus.Instance.heroicMissionsInfoDialog.Open(heroicMissions.missions[index]);
	}

	void MegaRewardClicked()
	{
		if (!heroicMissions.IsMegaRewardAvailable())
		{
			return;
		}
		Menus.Instance.rewardItemsDialog.Open(heroicMissions.GetMegaReward(), Localization.Instance.GetText("HeroicMissionsDlg.MegaReward"));
		heroicMissions.MegaRewardCollected();
		int pendingCompletes = heroicMissions.pendingMissionsComplete;
		heroicMissions.pendingMissionsComplete = 0;
		heroicMissions.AddMissionCompletes(pendingCompletes);
		PlayerProfile.Instance.Save(true);
		Refresh();
	}
}
