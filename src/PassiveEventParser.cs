/*
 * Maps passive event types to display text, using localization keys built from the enum name, and
 * to the collectable types used for their rewards.
 */
using UnityEngine;

public static class PassiveEventParser
{
    public static string TitleStr(PassiveEventType type)
    {
        return Localization.Instance.GetText("PassiveEvent." + type.ToString() + ".Title");
    }

    public static string TypeStr(PassiveEventType type)
    {
        return Localization.Instance.GetText("PassiveEvent." + type.ToString() + ".Type");
    }

    /// <summary>
    /// The skill scrolls description fills its Count placeholder with the fixed text "3"; every
    /// other type uses its plain description key.
    /// </summary>
    public static string DescStr(PassiveEventType type)
    {
        switch(type)
        {
            case PassiveEventType.SkillScrolls:
                return Localization.Instance.GetFormatedText("PassiveEvent.SkillScrolls.Description", "Count", "3");
            default:
                return Localization.Instance.GetText("PassiveEvent." + type.ToString() + ".Description");
        }
    }

    /// <summary>
    /// Any type without its own case falls back to CollectableType.Hero.
    /// </summary>
    public static CollectableType ToCollectableType(PassiveEventType type)
    {
        switch (type)
        {
            case PassiveEventType.SkillScrolls: return CollectableType.PassiveEventSkillScrolls;
            case PassiveEventType.TrainingPoints: return CollectableType.PassiveEventTrainingPoints;
            case PassiveEventType.SkillPoints: return CollectableType.PassiveEventSkillPoints;
			case PassiveEventType.Gems: return CollectableType.PassiveEventGems;
			case PassiveEventType.Gold: return CollectableType.PassiveEventGold;

            default:
                return CollectableType.Hero;
        }
    }

}
