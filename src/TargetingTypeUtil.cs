/*
 * Maps each TargetingType to localized display text, and returns "???" for any value without a
 * case.
 */
using UnityEngine;

public class TargetingTypeUtil {

	public static string Format(TargetingType targetingType) {
		switch(targetingType) {
		case TargetingType.None: {
			return Localization.Instance.GetText("Enum.Targeting.None");
		}
		case TargetingType.Single: {
			return Localization.Instance.GetText("Enum.Targeting.Single");
		}
		case TargetingType.Enemies: {
			// Several text keys differ from the enum names: Enemies uses AllEnemies, Row uses Line
			// and Column uses Row.
			return Localization.Instance.GetText("Enum.Targeting.AllEnemies");
		}
		case TargetingType.Row: {
			return Localization.Instance.GetText("Enum.Targeting.Line");
		}
		case TargetingType.Self: {
			return Localization.Instance.GetText("Enum.Targeting.Self");
		}
		case TargetingType.Column: {
			return Localization.Instance.GetText("Enum.Targeting.Row");
		}
		case TargetingType.Party: {
			return Localization.Instance.GetText("Enum.Targeting.Party");
		}
		case TargetingType.Double: {
			return Localization.Instance.GetText("Enum.Targeting.Double");
		}
		case TargetingType.All: {
			return Localization.Instance.GetText("Enum.Targeting.All");
		}
		default: {
			return "???";
		}
		}
	}
}
