/*
 * Holds a gold reward whose final amount scales with a player progress value selected by
 * typeMultiplier. The LootDef form stores baseAmount and then the multiplier type as an int.
 * Convert carries both values unchanged into another LootSet, so scaling is deferred until later.
 * GetQuantity does the scaling against the current player profile, and Apply credits that result,
 * so the amount paid depends on when Apply runs.
 */
using UnityEngine;
using System;

public class LootGoldMultiplier : ILoot {
    public int baseAmount;
    public LootTypeMultiplier typeMultiplier;

    public LootGoldMultiplier(int baseAmount, LootTypeMultiplier typeMultiplier) {
        this.baseAmount = baseAmount;
        this.typeMultiplier = typeMultiplier;
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.GoldMultiplier;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        // The enum is stored as its int value, and FromRewardDef casts it back from intValues[1].
        ret.Init(GetLootType(), baseAmount, (int)typeMultiplier);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        int baseAmount = from.intValues[0];
        int typeMultiplier = from.intValues[1];
        LootGoldMultiplier instance = new LootGoldMultiplier(baseAmount, (LootTypeMultiplier)typeMultiplier);
        return instance;
    }

    public void Apply() {
        Secure.PlayerProfile.Instance.AddGold(GetQuantity());
    }

    public bool Merge(ILoot combine) {
        LootGoldMultiplier l = (LootGoldMultiplier)combine;
        // Only rewards with the same multiplier type combine. Summing base amounts is valid
        // because each is multiplied by the same factor; for example, 50 and 30 at KeeperLevel
        // become 80 times the level.
        if(typeMultiplier == l.typeMultiplier) {
            baseAmount += l.baseAmount;
            return true;
        }
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        newRS.AddGoldMultiplier(baseAmount, typeMultiplier);
    }

    public int GetQuantity() {
        switch(typeMultiplier) {
            case LootTypeMultiplier.KeeperLevel:                
                // For example, lordLevel 7 with baseAmount 100 yields 700.
                return (int)Secure.PlayerProfile.Instance.lordLevel * baseAmount;
            case LootTypeMultiplier.FeastHallLevel:
                return (int)Secure.PlayerProfile.Instance.kitchen.level * baseAmount;
            case LootTypeMultiplier.TowerLevel:
                // The floor count is clamped to at least 1, so a tower with no floors still yields
                // baseAmount rather than 0.
                int maxLevel = Math.Max(Secure.PlayerProfile.Instance.tower.floors.Count, 1);
                return maxLevel * baseAmount;
            default:
                // Any other multiplier type pays baseAmount unscaled.
                return baseAmount;
        }
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.Gold.Name");
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return true;
    }
    public LootItemSpriteLayout[] GetLayouts() {
        LootItemSpriteLayout[] ret = {
            LootItemSpriteLayout.Icon,
        };
        return ret;
    }

    public Sprite[] GetSprites() {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        Sprite[] ret = {
            lootRewardTheme.goldSprite
        };
        return ret;
    }

    public string GetItemTitle() {
        return string.Empty;
    }

    public string GetItemMessage() {
        return GetName();
    }

    public string GetItemDescription() {
        return string.Empty;
    }
    #endregion ILoot
}
