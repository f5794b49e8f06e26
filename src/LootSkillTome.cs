/*
 * Stands for a number of tomes, each of which becomes skill scrolls for one randomly chosen hero.
 * Convert rolls every tome on its own through RollTome. RollTome picks a rollable hero and
 * converts one ancient scroll loot and one standard scroll loot for that hero into the new set.
 * Apply only logs an error, so a tome has to be converted rather than applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootSkillTome : ILoot {

    /// <summary>
    /// These are the scroll counts per tome: one ancient and four standard, both for the same
    /// rolled hero.
    /// </summary>
    public const int ancientSkillScrollQty = 1;
    public const int standardSkillScrollQty = 4;

    public int qty;

    public LootSkillTome(int qty) {
        this.qty = qty;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootType GetLootType() {
        return LootType.SkillTome;
    }

    public LootDef ToRewardDef() {
        var rd = new LootDef();
        rd.Init(GetLootType(), new int[] { qty });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from) {
        var sp = from.intValues[0];
        var reward = new LootSkillTome(sp);

        return reward;
    }

    public void Apply() {
        Debug.LogError("Can't apply skill tome");
    }

    public bool Merge(ILoot combine) {
        var reward = (LootSkillTome)combine;
        // Tomes always merge; quantities of 2 and 3 become 5, and each tome is still rolled on its
        // own at conversion.
        this.qty += reward.qty;
        return true;
    }

    public void Convert(LootSet newLS, LootSetConvertConfig config) {
        for (int i = 0; i < qty; i++) {
            // Each iteration rolls its own hero, so a quantity of 3 can give scrolls for up to
            // three different heroes.
            RollTome(newLS, config);
        }
    }

    private void RollTome(LootSet newLS, LootSetConvertConfig config) {
        List<UnitAsset> heroesAssets = DataAsset.Instance.def.GetRollableHeroes();
        // Random.Range excludes the count, and the list of rollable heroes must not be empty.
        var rolledHero = heroesAssets[UnityEngine.Random.Range(0, heroesAssets.Count)].unitCode;
        var loot1 = new LootHeroRandomSkillScroll(SkillScrollType.Ancient, ancientSkillScrollQty, rolledHero);
        var loot2 = new LootHeroRandomSkillScroll(SkillScrollType.Standard, standardSkillScrollQty, rolledHero);
        loot1.Convert(newLS, config);
        loot2.Convert(newLS, config);
    }

    public int GetQuantity() {
        return qty;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.SkillTome.Name", null);
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts() {
        return new LootItemSpriteLayout[]
        {
            default(LootItemSpriteLayout)
        };
    }

    public Sprite[] GetSprites() {
        var assets = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[]
        {
           assets.skillTome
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
