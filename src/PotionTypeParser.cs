/*
 * Converts between potion type text and the PotionType enum and looks up localized text and a
 * skill description for a potion. Parse matches names case-insensitively and returns
 * PotionType.None on any parse failure. The description path maps type and rarity to a skill code
 * through PotionInventory and reads that skill's text at level 1.
 */
using UnityEngine;
using System;

public class PotionTypeParser
{
    public static PotionType Parse(string type, bool logError = true)
    {
        PotionType potionTypeResult = PotionType.None;

        try
        {
            potionTypeResult = (PotionType)Enum.Parse(typeof(PotionType), type, true);
        }
        catch
        {
            if (logError)
            {
                Debug.LogError("Invalid potion type " + type);
            }

            return PotionType.None;
        }

        return potionTypeResult;
    }

    public static string GetName(PotionType type)
    {
        return Localization.Instance.GetText("Skill.Potion" + type + ".Name");
    }

    public static string GetMessage(PotionType type)
    {
        return Localization.Instance.GetText("Skill.Potion" + type + ".Message");
    }

    public static string GetDescription(PotionType type, Rarity rarity)
    {
        SkillCode code = PotionInventory.GetSkillCode(type, rarity);

        SkillAsset asset = DataAsset.Instance.def.GetSkill(code);
        if (asset == null)
        {
            // A missing skill asset yields placeholder text naming the code instead of null.
            return "Missing skill " + code;
        }

        return asset.GetSkillDesc(1, 1);
    }
}
