/*
 * Carries the settings an ILoot uses while LootSet.Convert turns raw loot into final loot: the
 * adventure level for equipment rolls, gold and training point multipliers, and a skill scroll
 * fallback. The static factories differ only in where the level comes from and in the multipliers.
 * Every factory except CreateAdventure sets both multipliers to 1.
 */
using UnityEngine;
using Secure;

public class LootSetConvertConfig {
    public enum UnableToAddSkillScrollsAction {
        ConvertToSkillPoints,
        RollAgain,
    }

    public int adventureLevel;
    public float goldMultiplier;
    public float tpMultiplier;
    /// <summary>
    /// No factory sets this, so it keeps the enum's default value, ConvertToSkillPoints.
    /// </summary>
    public UnableToAddSkillScrollsAction onUnableToAddSkillScrolls;

    public static LootSetConvertConfig CreateQuest() {
        return new LootSetConvertConfig() {
            adventureLevel = PlayerProfile.Instance.lordLevel,
            goldMultiplier = 1f,
            tpMultiplier = 1f
        };
    }

    public static LootSetConvertConfig CreateDefault() {
        return new LootSetConvertConfig() {
            adventureLevel = PlayerProfile.Instance.lordLevel,
            goldMultiplier = 1f,
            tpMultiplier = 1f
        };
    }

    /// <summary>
    /// Rounds up: 10 gold with a multiplier of 1.25 gives 12.5, returned as 13.
    /// </summary>
    public int GetGoldBonus( int gold ) {
        return Mathf.CeilToInt( gold * goldMultiplier );
    }

    public int GetTPBonus( int tp ) {
        return Mathf.CeilToInt( tp * tpMultiplier );
    }

    public static LootSetConvertConfig CreateBasicAdventure( int adventureLevel ) {
        return new LootSetConvertConfig() {
            adventureLevel = adventureLevel,
            goldMultiplier = 1f,
            tpMultiplier = 1f,
        };
    }

    public static LootSetConvertConfig CreateAdventure( int adventureLevel, float goldMultiplier, float tpMultiplier ) {
        return new LootSetConvertConfig() {
            adventureLevel = adventureLevel,
            goldMultiplier = goldMultiplier,
            tpMultiplier = tpMultiplier,
        };
    }

    public static LootSetConvertConfig CreateTreasureChest( int adventureLevel ) {
        return new LootSetConvertConfig() {
            adventureLevel = adventureLevel,
            goldMultiplier = 1f,
            tpMultiplier = 1f,
        };
    }

    public static LootSetConvertConfig CreateDailyTreasureChest(  ) {
        return new LootSetConvertConfig() {
            adventureLevel = PlayerProfile.Instance.lordLevel,
            goldMultiplier = 1f,
            tpMultiplier = 1f,
        };
    }

    /// <summary>
    /// Lowers a rolled level by one but never below 1, so 5 gives 4, while 1, 0 and negative levels
    /// give 1.
    /// </summary>
    public int ModifyLootDropLevel( int origLevel ) {
        if (origLevel > 1) {
            return origLevel - 1;
        } else {
            return 1;
        }
    }
}
