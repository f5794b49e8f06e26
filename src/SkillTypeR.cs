/*
 * Returns localized names for Active, Passive and Soul. Any other type, Star included, gives the
 * fixed text "Unknown Skill Type".
 */
using UnityEngine;

public class SkillTypeR {
	
	public static string GetString(SkillType skillType) {
		switch(skillType) {
		case SkillType.Active: return Localization.Instance.GetText("Enum.SkillType.Active");
		case SkillType.Passive: return Localization.Instance.GetText("Enum.SkillType.Passive");
		case SkillType.Soul: return Localization.Instance.GetText("Enum.SkillType.Soul");
		}
		return "Unknown Skill Type";
	}
}
