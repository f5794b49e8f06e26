/*
 * Converts explore durations between lower-cased text labels, the ExploreDuration enum and
 * localized display strings.
 */
using System;
using UnityEngine;

public class ExploreDurationParser
{
	public static ExploreDuration Parse(string type)
	{
		// Make all lower case
		type = type.ToLower();

		// Matching ignores case because of ToLower. Unknown text logs an error and falls back to
		// Hours24 instead of failing.
		switch (type)
		{
		case "10 mins":
			return ExploreDuration.Minutes10;
		case "30 mins":
			return ExploreDuration.Minutes30;
		case "4 hours":
			return ExploreDuration.Hours4;
		case "24 hours":
			return ExploreDuration.Hours24;
		default:
			Debug.LogError("Unknown explore duration type: " + type);
			return ExploreDuration.Hours24;
		}
	}

	public static string ToStr(ExploreDuration type)
	{
		// Each known value maps to its own Enum.ExploreDuration key; any other value logs an error
		// and returns a fixed placeholder text.
		switch (type)
		{
            case ExploreDuration.Minutes10: return Localization.Instance.GetText("Enum.ExploreDuration.10mins");
            case ExploreDuration.Minutes30: return Localization.Instance.GetText("Enum.ExploreDuration.30mins");
            case ExploreDuration.Hours4: return Localization.Instance.GetText("Enum.ExploreDuration.4hours");
            case ExploreDuration.Hours24: return Localization.Instance.GetText("Enum.ExploreDuration.24hours");
		default:
			Debug.LogError("Unknown explore duration type: " + type);
			return "Str not found";
		}
	}
}
