/*
 * Fills a dialog describing a hero's soul skill: its name, stars for the soul level, progress
 * toward the next soul level, casting cost and the description at the current soul level, plus the
 * next level's description while below max. Open stores the hero before UpdateVis reads it, so the
 * dialog must be opened through Open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class SoulSkillInfoDialog : Menu 
{
	public Button					backBtn;
	public TextMeshProUGUI			skillLabel;
	public TextMeshProUGUI			skillDesc;
	public TextMeshProUGUI			experienceTxt;
	public TextMeshProUGUI			castingCostTxt;
	public StarDisplay				starDisplay;
	public Image					xpBar;
	public SkillInfoPane			skillInfoPane;
	public TextMeshProUGUI 			screenTitle;

	private Hero 					hero;

	private void 					Awake()
	{
		screenTitle.text = Localization.Instance.GetText("SoulSkillInfoDlg.Title");
		backBtn.onClick.AddListener(BackClicked);
	}

	public void						Open(Hero _hero)
	{
		hero = _hero;
		Show();
		UpdateVis();
	}

	private void 					UpdateVis()
	{
		SkillAsset skillAsset = hero.unitAsset.soulSkillDef.skillAsset;
		skillLabel.text = skillAsset.SkillName;

		int numStars = (int)hero.soulLevel;

		starDisplay.SetStars(numStars);

		if (hero.IsMaxSoulLevel())
		{
			experienceTxt.text = Localization.Instance.GetText("SoulSkillInfoDlg.MaxLevel");
			xpBar.fillAmount = 1.0f;
		}
		else if (!hero.IsMaxSoulLevel())
		{
			int expForLevel = hero.GetSoulExperienceForNextLevel();
			experienceTxt.text = hero.soulExperience.ToString() + "/" + expForLevel.ToString();
			// Fill is the fraction of the next level's experience already gathered, e.g. 30 of 120
			// gives 0.25.
			xpBar.fillAmount = (float)hero.soulExperience / (float)expForLevel;
		}

		List<Skill> soulSkills = hero.GetSkillsOfType(SkillType.Soul);
		// Expects the hero to have at least one soul skill; only the first one is shown.
		Skill skill = soulSkills[0];

		skillInfoPane.SetSkill(hero, skill, SkillType.Soul);

		skillDesc.text = Localization.Instance.GetFormatedText("SoulSkillInfoDlg.Current", "Description", skillAsset.GetSkillDesc((int)hero.level, (int)hero.soulLevel));
		castingCostTxt.text = Localization.Instance.GetText("SoulSkillInfoDlg.CastingCost") + "\n" + hero.unitAsset.soulSkillCost.ToString();

		if (!hero.IsMaxSoulLevel())
		{
			// The next soul level's description is appended in green below the current one, using
			// soulLevel + 1.
			skillDesc.text += "\n\n<color=#78DF5A>" + Localization.Instance.GetFormatedText("SoulSkillInfoDlg.Next", "Description", skillAsset.GetSkillDesc((int)hero.level, (int)hero.soulLevel + 1)) + "</color>";
		}
	}

	public override void			BackClicked()
	{
		Hide();
	}
}
