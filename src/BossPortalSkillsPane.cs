/*
 * Lists the boss's active skills, then its passive ones, each in a fresh copy of the skill prefab
 * placed in the container. Every skill uses the unit's minimum level and the matching monster
 * skill level.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossPortalSkillsPane : MonoBehaviour
{
	public TextMeshProUGUI lblSkillsButton;

	public BossPortalSkillPane skillPrefab;
	public Transform container;

	public void Display(UnitStatsBuilder stats, UnitAsset boss)
	{
		this.lblSkillsButton.text = Localization.Instance.GetText("BossPortalDlg.Skills");

		int unitLevel = boss.minLevel; //Just a display, get a game constant for skill level from min level
		int skillLevel = GameConstantsDef.Instance.GetMonsterSkillLevel(unitLevel);

		foreach (UnitSkillDef skill in boss.skillDefs)
		{
			this.DisplaySkill(skill, unitLevel, skillLevel);
		}

		foreach (UnitSkillDef skillPassive in boss.passiveSkillDefs)
		{
			this.DisplaySkill(skillPassive, unitLevel, skillLevel);
		}
	}

	private void DisplaySkill(UnitSkillDef skill, int unitLevel, int skillLevel)
	{
		// Parenting with false keeps the prefab's local layout instead of its world position.
		BossPortalSkillPane skillPane = Instantiate(skillPrefab);
		skillPane.Display(skill.skillAsset, unitLevel, skillLevel);
		skillPane.gameObject.SetActive(true);
		skillPane.transform.SetParent(this.container, false);
	}
}
