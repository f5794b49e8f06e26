/*
 * Computes the gold and training-point rewards for defeating a set of combat stages, and names
 * treasure chests by mapping difficulty, heroic loot size and battle chest rarity to chest types,
 * and chest types to localized names. CombatEnemyRewards does all its work in its constructor: it
 * sums per-unit values from the shared formula data and then scales the totals. TreasureChest
 * pairs a chest type with a loot set. Its static helpers need no instance and fall back to None or
 * "???" for values they do not list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatEnemyRewards {
    public int enemyGold;
    public int enemyTrainningPoints;
    public int enemyArtisanTrainingPoints;
    /// <summary>
    /// Sums gold, training points and artisan training points over every unit of every stage. Each
    /// value comes from the unit's level, and gold also uses the unit asset's gold multiplier. Only
    /// the gold and training-point totals are then scaled by their bonus multipliers.
    /// </summary>
    public CombatEnemyRewards(List<StageDef> stages, float goldBonusMultiplier, float tpBonusMultiplier)
    {
        // Totals are zeroed first, so a null stage list returns with all three rewards at zero.
        enemyGold = 0;
        enemyTrainningPoints = 0;
        enemyArtisanTrainingPoints = 0;
        var f = DataAsset.Instance.def.formulas;
        if (stages == null)
            return;
        foreach (var stage in stages)
        {
            foreach (var unitDef in stage.units)
            {
                int gold = f.GetCombatGold(unitDef.level, unitDef.unitAsset.goldMult);
                int tp = f.GetCombatTrainingPoints(unitDef.level);
                int artisanTrainingPoints = f.GetCombatArtisanTrainingPoints(unitDef.level);
                this.enemyGold += gold;
                this.enemyTrainningPoints += tp;
                this.enemyArtisanTrainingPoints += artisanTrainingPoints;
            }
        }
        // The multiplier is applied once to the summed total, and the result is rounded up. For
        // example, 10 summed gold at a 1.25 multiplier gives 12.5, which is stored as 13. Artisan
        // training points are not scaled.
        this.enemyGold = Mathf.CeilToInt(this.enemyGold * goldBonusMultiplier);
        this.enemyTrainningPoints = Mathf.CeilToInt(this.enemyTrainningPoints * tpBonusMultiplier);
    }
}
public class TreasureChest {
    public LootSet lootSet;
    public TreasureChestType chestType;
    /// <summary>
    /// Recomputed on every read, so it always follows the current chestType and localized text.
    /// </summary>
    public string chestName { get { return GetChestName(chestType); } }
    public TreasureChest(TreasureChestType chestType, LootSet lootSet)
    {
        this.chestType = chestType;
        this.lootSet = lootSet;
    }
    /// <summary>
    /// Builds a new loot set for the given loot source instead of taking one from the caller.
    /// </summary>
    public TreasureChest(TreasureChestType chestType, AnalyticsManager.LootSources mode)
    {
        this.chestType = chestType;
        this.lootSet = new LootSet(true, mode);
    }
    public static string GetChestName(TreasureChestType chestType)
    {
        var localization = Localization.Instance;
        switch (chestType)
        {
            case TreasureChestType.CombatBronze: return localization.GetText("Enum.TreasureChest.Bronze", null);
            case TreasureChestType.CombatSilver: return localization.GetText("Enum.TreasureChest.Silver", null);
            case TreasureChestType.CombatGold: return localization.GetText("Enum.TreasureChest.Gold", null);
            case TreasureChestType.Ruby: return localization.GetText("Enum.TreasureChest.Emerald", null);
            case TreasureChestType.BasicKeeperChest: return localization.GetText("Enum.TreasureChest.BasicKeeperChest", null);
            case TreasureChestType.GreaterKeeperChest: return localization.GetText("Enum.TreasureChest.GreaterKeeperChest", null);
            case TreasureChestType.AwesomeKeeperChest: return localization.GetText("Enum.TreasureChest.AwesomeKeeperChest", null);
            case TreasureChestType.HeroicSmall: return localization.GetText("Enum.TreasureChest.BronzeHeroicMissionLoot", null);
            case TreasureChestType.HeroicMedium: return localization.GetText("Enum.TreasureChest.SilverHeroicMissionLoot", null);
            case TreasureChestType.HeroicLarge: return localization.GetText("Enum.TreasureChest.GoldHeroicMissionLoot", null);
            case TreasureChestType.HeroicEpic: return localization.GetText("Enum.TreasureChest.GrandHeroicMissionLoot", null);
            case TreasureChestType.BattleChestCommon: return localization.GetText("Enum.TreasureChest.CommonBattleChest", null);
            case TreasureChestType.BattleChestRare: return localization.GetText("Enum.TreasureChest.RareBattleChest", null);
            case TreasureChestType.BattleChestEpic: return localization.GetText("Enum.TreasureChest.EpicBattleChest", null);
        }
        // Returned for any chest type that has no case above, such as None.
        return "???";
    }
    public static TreasureChestType GetCombatTreasureChestType(Difficulty difficulty)
    {
        // Any difficulty other than Normal, Hard or Extreme maps to None.
        switch (difficulty)
        {
            case Difficulty.Normal: return TreasureChestType.CombatBronze;
            case Difficulty.Hard: return TreasureChestType.CombatSilver;
            case Difficulty.Extreme: return TreasureChestType.CombatGold;
        }
        return TreasureChestType.None;
    }
    public static TreasureChestType GetHeroicTreasureChestType(HeroicLootType type)
    {
        // Each heroic loot size maps to one chest type; Mega maps to HeroicEpic, and any unlisted
        // size maps to None.
        switch (type)
        {
            case HeroicLootType.Small: return TreasureChestType.HeroicSmall;
            case HeroicLootType.Medium: return TreasureChestType.HeroicMedium;
            case HeroicLootType.Large: return TreasureChestType.HeroicLarge;
            case HeroicLootType.Mega: return TreasureChestType.HeroicEpic;
        }
        return TreasureChestType.None;
    }
    public static TreasureChestType GetHeroBattleTreasureChestType(BattleChestRarity type)
    {
        // Only Common, Rare and Epic rarities map to battle chests; any other value gives None.
        switch (type)
        {
            case BattleChestRarity.Common: return TreasureChestType.BattleChestCommon;
            case BattleChestRarity.Rare: return TreasureChestType.BattleChestRare;
            case BattleChestRarity.Epic: return TreasureChestType.BattleChestEpic;
        }
        return TreasureChestType.None;
    }
}
