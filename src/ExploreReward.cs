/*
 * Converts reward category names from text into ExploreReward values, and turns those values into
 * translated labels for display. Matching ignores letter case. Input that matches nothing is
 * logged as an error and falls back to Gold when parsing, or to a fixed placeholder label when
 * converting to text. Callers therefore always get a value back, even when the input is bad.
 */
using System;
using UnityEngine;

public enum ExploreReward
{
	Gold,
	TrainingPoints,
	SkillScrolls,
	WeaponArmor,
	Components,
    SkillPoints,
    ArtisanPoints
}

public class ExploreRewardParser {
    public static ExploreReward Parse(string type) {
        // Lowercasing first makes the match case-insensitive: "Training Points" becomes "training
        // points" and maps to TrainingPoints. Spaces are not trimmed, so " gold" falls through to
        // the error path.
        type = type.ToLower();
        switch (type) {
            case "gold":
                return ExploreReward.Gold;
            case "training points":
                return ExploreReward.TrainingPoints;
            case "skill scrolls":
                return ExploreReward.SkillScrolls;
            // This is the only text form that uses a slash rather than a space.
            case "weapons/armor":
                return ExploreReward.WeaponArmor;
            case "components":
                return ExploreReward.Components;
            case "skill points":
                return ExploreReward.SkillPoints;
            case "artisan points":
                return ExploreReward.ArtisanPoints;
        }
        // An unknown name is logged and mapped to Gold instead of throwing.
        Debug.LogError("Unknown explore reward type: " + type);
        return ExploreReward.Gold;
    }

    public static string ToStr(ExploreReward type) {
        switch (type) {
            case ExploreReward.Gold:
                return Localization.Instance.GetText("Enum.ExploreReward.Gold", null);
            case ExploreReward.TrainingPoints:
                return Localization.Instance.GetText("Enum.ExploreReward.TrainingPoints", null);
            case ExploreReward.SkillScrolls:
                return Localization.Instance.GetText("Enum.ExploreReward.SkillScrolls", null);
            case ExploreReward.WeaponArmor:
                // WeaponArmor is looked up under the "Equipment" key, not under a key matching its
                // own name.
                return Localization.Instance.GetText("Enum.ExploreReward.Equipment", null);
            case ExploreReward.Components:
                return Localization.Instance.GetText("Enum.ExploreReward.Components", null);
            case ExploreReward.SkillPoints:
                return Localization.Instance.GetText("Enum.ExploreReward.SkillPoints", null);
            case ExploreReward.ArtisanPoints:
                return Localization.Instance.GetText("Enum.ExploreReward.ArtisanPoints", null);
        }
        // This is reached only for values outside the declared members, such as an integer cast to
        // ExploreReward.
        Debug.LogError("Unknown explore reward type: " + type);
        return "Str not found";
    }
}
