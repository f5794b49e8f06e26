/*
 * Matches skill type text exactly. Text containing "Star" takes its first character as the star
 * count, e.g. "3Star" gives Star with star 3.
 */
using UnityEngine;

public class SkillTypeParser {
	
	public static SkillType Parse(string type, out int star) {
		if(type == "Active") {
			star = 0;
			return SkillType.Active;
		}
		if(type == "Passive") {
			star = 0;
			return SkillType.Passive;
		}
		if(type == "Soul") {
			star = 0;
			return SkillType.Soul;
		}
		if(type.Contains("Star")) {
			type = type.Substring(0, 1);
			star = int.Parse(type);
			return SkillType.Star;
		}
		// Unknown text logs an error and falls back to Active with star 0.
		Debug.LogError("SkillType not found: " + type);
		star = 0;
		return SkillType.Active;
	}

}
