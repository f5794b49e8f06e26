/*
 * Shows a single skill icon in the skill info dialog, built once from a prefab in Awake and
 * refreshed through SetSkill, with a selected highlight and tick when the hero has the skill
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillInfoPane : MonoBehaviour
{
	public GameObject skillDisplayParent;
	public GameObject selectedImg;
	public GameObject selectedTickImg;
	public GameObject skillDisplayPrefab;

	SkillDisplay skillDisplay;

	void Awake()
	{
		GameObject skillDisplayObj = Instantiate(skillDisplayPrefab);
		skillDisplayObj.transform.SetParent(skillDisplayParent.transform, false);
        skillDisplayObj.SetActive(true);
		skillDisplay = skillDisplayObj.GetComponent<SkillDisplay>();
	}

	/// <summary>
	/// Hides the bar, level and name, leaving only the icon and the selection state.
	/// </summary>
	public void SetSkill(Hero hero, Skill skill, SkillType skillType)
	{
		skillDisplay.SetSkill(skill);
		skillDisplay.HideBarAndLevel();

		selectedImg.SetActive(false);
		selectedTickImg.SetActive(false);

		if(hero.SkillAssigned(skill.skillCode))
		{
			selectedImg.SetActive(true);
			selectedTickImg.SetActive(true);
		}

		skillDisplay.ShowSkillName(false);
	}
}
