using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Confirms sending the picked hero on a heroic mission: it shows the hero, how long the
/// mission takes for the hero's rarity, whether the hero is one the area prefers, and the
/// reward the hero would bring back. Buttons: confirm (sends the hero) and back.
/// </summary>
public class HeroPickConfirmDialog : Menu
{
	public Button backBtn;
	public Button confirmBtn;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI durationTxt;
	public GameObject preferredHeroObj;
	public UnitPaneVis heroPaneVis;
	public BRewardItemsPanel rewardItemsPanel;

	HeroicMission mission;
	Hero hero;
	Action<Hero> confirmed;

	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
		confirmBtn.onClick.AddListener(ConfirmClicked);
	}

	public override void BackClicked()
	{
		Hide();
	}

	public void Open(HeroicMission mission, Hero hero, Action<Hero> confirmed)
	{
		this.mission = mission;
		this.hero = hero;
		this.confirmed = confirmed;
		Show();

		titleTxt.text = mission.areaDef.ItemName;
		heroPaneVis.SetUnit(hero);
		durationTxt.text = TimeUtils.TimeRemainingToTKFormat(mission.GetTimeToComplete(hero.Rarity));
		preferredHeroObj.SetActive(mission.areaDef.IsPreferredHero(hero.unitCode));
		rewardItemsPanel.DisplayRewards(mission.GetReward(hero.unitCode));
	}

	void ConfirmClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		Hide();
		confirmed(hero);
	}
}
