/*
 * Shows one skill's icon, level, XP bar and name, plus a badge counting new skill scrolls.
 * SetSkill sets the base look and fades unlearned skills. UpdateVis later refreshes the level, bar
 * and badge for the stored skill.
 */
using UnityEngine;
using UnityEngine.UI;
using Renromex.NKKit.Unity;
using TMPro;

public class SkillDisplay : MonoBehaviour 
{
	public Image skillBGImg;
	public Image skillImg;
	public TextMeshProUGUI skillLevelTxt;
	public Image skillBarFillImg;
	public GameObject skillBarObj;
	public GameObject newItemObj;
	public int newCount;
	public Text newItemTxt;
	public Image border;
	public TextMeshProUGUI skillNameTxt;

	public Color fadedBGColor;
	public Color fadedImgColor;
	public Color borderActiveColor;
	public Color borderPassiveColor;

	private Skill skill;
	
	public void SetSkill(Skill skill)
	{
		this.skill = skill;
		
		skillImg.sprite = skill.skillDef.icon;
		skillBGImg.sprite = DataAsset.Instance.def.globalAssets.skillBGSprites[(int)skill.skillDef.skillType];
		skillLevelTxt.text = Localization.Instance.GetFormatedText("Heroes.HeroDlg.SkillLevel", "Level", skill.level.ToString());
		skillBarFillImg.fillAmount = skill.GetXPPerc();
		newItemObj.SetActive(false);
		
		// A level of zero or below counts as unlearned: the background, level and bar are hidden
		// and the icon uses the faded color. DisplayReadyToLearn can later restore the background
		// and full icon color.
		if(skill.level <= 0)
		{
			skillBGImg.gameObject.SetActive(false);
			skillImg.color = fadedImgColor;
			skillLevelTxt.gameObject.SetActive(false);
			skillBarObj.SetActive(false);
		}else
		{
			skillBGImg.gameObject.SetActive(true);
			skillImg.color = Color.white;
			skillLevelTxt.gameObject.SetActive(true);
			skillBarObj.SetActive(true);

			// Skill types other than Active and Passive keep whatever border color was set before.
			if(skill.GetSkillType() == SkillType.Active)
			{
				border.color = borderActiveColor;
			}else if(skill.GetSkillType() == SkillType.Passive)
			{
				border.color = borderPassiveColor;
			}
		}

		skillNameTxt.text = skill.skillDef.SkillName;
		ShowSkillName(true);
	}
	
	public void SetNewScrolls(Skill skill)
	{
		SkillScroll standardScroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Standard);
		SkillScroll ancientScroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Ancient);
		// Only scrolls flagged new are counted. For example, 60 new standard plus 50 new ancient
		// gives 110, shown as 99+; a total of 0 hides the badge.
		newCount = 0;
		
		if(standardScroll.isNew)
		{
			newCount += standardScroll.quantity;
		}
		
		if(ancientScroll.isNew)
		{
			newCount += ancientScroll.quantity;
		}
		
		if(newCount > 0)
		{
			newItemObj.SetActive(true);
			
			if(newCount > 99)
			{
				newItemTxt.text = "99+";
			}else
			{
				newItemTxt.text = newCount.ToString();
			}
		}else
		{
			newItemObj.SetActive(false);
		}
	}
	
	public void DisplayReadyToLearn()
	{
		skillBGImg.gameObject.SetActive(true);
		skillImg.color = Color.white;
	}
	
	public void HideBarAndLevel()
	{
		skillLevelTxt.gameObject.SetActive(false);
		skillBarObj.SetActive(false);
	}

	public void ShowSkillName(bool show)
	{
		skillNameTxt.gameObject.SetActive(show);
	}
	
	public void UpdateVis()
	{
		// Does nothing until SetSkill has stored a skill.
		if(skill == null)
		{
			return;
		}
		
		skillLevelTxt.text = Localization.Instance.GetFormatedText("Heroes.HeroDlg.SkillLevel", "Level", skill.level.ToString());
		skillBarFillImg.fillAmount = skill.GetXPPerc();
		SetNewScrolls(skill);
	}
}
