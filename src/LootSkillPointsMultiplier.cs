/*
 * Grants skill points equal to a base amount scaled by one of the player's progress values at the
 * moment of use. GetQuantity does the scaling from live profile data, and Apply adds whatever
 * GetQuantity returns, so the same loot can be worth different amounts at different times. Convert
 * and ToRewardDef carry only the base amount and the multiplier type, never the scaled total.
 */
using System;
using UnityEngine;

/// <summary>
/// Reward that would give Skill Points
/// </summary>
public class LootSkillPointsMultiplier : ILoot {
    public int baseAmount;
    public LootTypeMultiplier typeMultiplier;

    public LootSkillPointsMultiplier(int baseAmount, LootTypeMultiplier typeMultiplier) {
        this.baseAmount = baseAmount;
        this.typeMultiplier = typeMultiplier;
    }

    public LootType GetLootType() {
        return LootType.SkillPointsMultiplier;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef() {
        var rd = new LootDef();
        rd.Init(GetLootType(), new int[] { baseAmount, (int)typeMultiplier });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from) {
        var sp = from.intValues[0];
        var typeMul = from.intValues[1];
        var reward = new LootSkillPointsMultiplier(sp, (LootTypeMultiplier)typeMul);

        return reward;
    }

    public void Apply() {
        Secure.PlayerProfile.Instance.AddSkillPoints(GetQuantity());
    }

    public bool Merge(ILoot combine) {
        var reward = (LootSkillPointsMultiplier)combine;

        // Entries combine only when they scale by the same value. Bases of 5 and 3 under the same
        // multiplier become 8, while entries with different multipliers stay separate and return
        // false.
        if (this.typeMultiplier == reward.typeMultiplier) {
            this.baseAmount = this.baseAmount + reward.baseAmount;
            return true;
        }

        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        newRS.AddSkillPointsMultiplier(baseAmount, typeMultiplier);
    }

    public int GetQuantity() {
        switch (typeMultiplier) {
        case LootTypeMultiplier.KeeperLevel:
            // For example, a base of 5 with lord level 12 gives 60 points.
            return Secure.PlayerProfile.Instance.lordLevel * baseAmount;
        case LootTypeMultiplier.FeastHallLevel:
            return Secure.PlayerProfile.Instance.kitchen.level * baseAmount;
        case LootTypeMultiplier.TowerLevel:
            // An empty tower still counts as one floor, so this case never multiplies the base
            // amount by zero.
            return Math.Max(Secure.PlayerProfile.Instance.tower.floors.Count, 1) * baseAmount;
        default:
            // Any other multiplier type leaves the base amount unscaled.
            return baseAmount;
        }
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.SkillPoints.Name", null);
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return true;
    }

    public LootItemSpriteLayout[] GetLayouts() {
        return new LootItemSpriteLayout[] {
            default(LootItemSpriteLayout)
        };
    }

    public Sprite[] GetSprites() {
        var assets = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[] {
           assets.skillPointsSprite
        };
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
}
