/*
 * Serialized definition of one heroic-mission loot tier: the points that unlock it, its completion
 * time and its gem pricing, plus GetReward, which builds a LootSet for a given hero. The reward
 * contents are fixed in code for each tier rather than read from these fields. A preferred hero
 * gets about twice the scrolls, gold and platinum of the non-preferred branch, and every set is
 * tagged with the Exploring loot source.
 */
using UnityEngine;
using System;

[System.Serializable]
public class HeroicLootDef
{
    public HeroicLootType lootType;
    public int pointsToUnlock;
    public int timeToComplete;
    public int lastMinuteCount;
    public float gemsToOpenPerLastMinutes;
    public float gemsToOpenPerMinute;

    public HeroicLootDef()
    {
    }


    /// <summary>
    /// A tier with no case in the chosen branch returns an empty set. Mega appears only in the
    /// non-preferred branch, so a preferred hero on a Mega mission receives nothing.
    /// </summary>
    public LootSet GetReward(UnitCode unitCode, bool isPreferredHero = false)
    {
        LootSet set = new LootSet(false, AnalyticsManager.LootSources.Exploring);

        if (isPreferredHero)
        {
            switch (lootType)
            {
                case HeroicLootType.Small:
                    set.AddSoulStone(unitCode, 1);
                    set.AddRandomHeroSkillScroll(unitCode, SkillScrollType.Standard, 2);
                    // The hero-specific tiers use the *Multiplier adders with KeeperLevel. Mega
                    // uses the flat AddTrainingPoints and AddGold with a second argument of 0.
                    set.AddTrainingPointsMultiplier(20, LootTypeMultiplier.KeeperLevel);
                    set.AddGoldMultiplier(50, LootTypeMultiplier.KeeperLevel);
                    break;
                case HeroicLootType.Medium:
                    set.AddSoulStone(unitCode, 1);
                    set.AddRandomHeroSkillScroll(unitCode, SkillScrollType.Standard, 4);
                    set.AddGoldMultiplier(100, LootTypeMultiplier.KeeperLevel);
                    set.AddPlatinum(10);
                    break;
                case HeroicLootType.Large:
                    set.AddSoulStone(unitCode, 2);
                    set.AddRandomHeroSkillScroll(unitCode, SkillScrollType.Standard, 6);
                    set.AddGoldMultiplier(200, LootTypeMultiplier.KeeperLevel);
                    set.AddSkillPointsMultiplier(20, LootTypeMultiplier.KeeperLevel);
                    set.AddPlatinum(20);
                    break;
            }
        }
        else
        {
            switch (lootType)
            {
                case HeroicLootType.Small:
                    // Only this tier uses AddHeroicMissionSoulStone. Every other hero-specific
                    // tier adds its stones through AddSoulStone.
                    set.AddHeroicMissionSoulStone(unitCode, 1);
                    set.AddRandomHeroSkillScroll(unitCode, SkillScrollType.Standard, 1);
                    set.AddTrainingPointsMultiplier(10, LootTypeMultiplier.KeeperLevel);
                    set.AddGoldMultiplier(25, LootTypeMultiplier.KeeperLevel);
                    break;
                case HeroicLootType.Medium:
                    set.AddSoulStone(unitCode, 1);
                    set.AddRandomHeroSkillScroll(unitCode, SkillScrollType.Standard, 2);
                    set.AddGoldMultiplier(50, LootTypeMultiplier.KeeperLevel);
                    set.AddPlatinum(5);
                    break;
                case HeroicLootType.Large:
                    set.AddSoulStone(unitCode, 1);
                    set.AddRandomHeroSkillScroll(unitCode, SkillScrollType.Standard, 3);
                    set.AddGoldMultiplier(100, LootTypeMultiplier.KeeperLevel);
                    set.AddSkillPointsMultiplier(10, LootTypeMultiplier.KeeperLevel);
                    set.AddPlatinum(10);
                    break;
                case HeroicLootType.Mega:
                    // Nothing in the Mega reward depends on unitCode, so the result is the same
                    // whichever hero went.
                    set.AddHeroPortal(HeroRewardType.GoldHeroPrison, 2);
                    set.AddRandomSkillScroll(SkillScrollType.Ancient, 3);
                    set.AddTrainingPoints(1000, 0);
                    set.AddGold(5000, 0);
                    set.AddPlatinum(20);
                    break;
            }
        }

        return set;
    }
}
