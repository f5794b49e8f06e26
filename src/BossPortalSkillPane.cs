/*
 * Renders one boss skill as a green name, marked passive where it applies, above its description
 * at the given unit and skill levels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossPortalSkillPane : MonoBehaviour
{
	public TextMeshProUGUI lblSkillName;
	public TextMeshProUGUI lblSkillDescription;
	public void Display(SkillAsset skill, int unitLevel, int skillLevel)
	{
		string passiveStr = skill.skillType == SkillType.Passive ? " (" + Localization.Instance.GetText("Enum.SkillType.Passive") + ")" : string.Empty;

		this.lblSkillName.text = "<color=#44C010>" + skill.SkillName + passiveStr + "</color>";
		this.lblSkillDescription.text = skill.GetSkillDesc(unitLevel, skillLevel);
	}
}
