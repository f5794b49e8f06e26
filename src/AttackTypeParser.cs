/*
 * Converts attack types between their text names and enum values, and turns each value into a
 * localized display label.
 */
using UnityEngine;

public class AttackTypeParser
{
	public static AttackType Parse(string type)
	{
		if (type == "None")
		{
			return AttackType.None;
		}
		if (type == "Ranged")
		{
			return AttackType.Ranged;
		}
		if (type == "Buff")
		{
			return AttackType.Buff;
		}
		if (type == "Debuff")
		{
			return AttackType.Debuff;
		}
		if (type == "Melee")
		{
			return AttackType.Melee;
		}
		if (type == string.Empty)
		{
			return AttackType.None;
		}
		// Any text that is not one of the five exact, case-sensitive names ends here, for example
		// "melee": it logs an error and falls back to None. An empty string also gives None, but
		// without the log.
		Debug.LogError("AttackType not found: " + type);
		return AttackType.None;
	}

	public static string ToString(AttackType type, SkillType skillType)
	{
		switch (type)
		{
		case AttackType.None:
			// A None attack on a passive skill shows the passive label instead. Values not listed
			// fall to the default and show the literal text Unknown.
			if (skillType == SkillType.Passive)
			{
				return Localization.Instance.GetText("Enum.AttackType.Passive", null);
			}
			return Localization.Instance.GetText("Enum.AttackType.None", null);
		case AttackType.Ranged:
			return Localization.Instance.GetText("Enum.AttackType.Ranged", null);
		case AttackType.Buff:
			return Localization.Instance.GetText("Enum.AttackType.Buff", null);
		case AttackType.Melee:
			return Localization.Instance.GetText("Enum.AttackType.Melee", null);
		case AttackType.Debuff:
			return Localization.Instance.GetText("Enum.AttackType.Debuff", null);
		case AttackType.Any:
			return Localization.Instance.GetText("Enum.AttackType.Any", null);
		default:
			return "Unknown";
		}
	}
}
