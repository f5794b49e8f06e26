/*
 * Gives a number of tower trophies, which Apply adds to the player's tower PvP data. Convert
 * copies the count into the new loot set unchanged. ToRewardDef stores it as the single integer
 * that FromRewardDef reads back.
 */
using UnityEngine;

/// <summary>
/// Reward that would give trophies
/// </summary>
public class LootTowerTrophies : ILoot {
    public int trophies;

    public LootTowerTrophies(int trophies) {
        this.trophies = trophies;
    }

    public LootType GetLootType() {
        return LootType.TowerTrophies;
    }

    public int GetBonusQuantity() {
        return 0;
    }

    public LootDef ToRewardDef() {
        var rd = new LootDef();
        rd.Init(GetLootType(), new int[] { trophies });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from) {
        var trophies = from.intValues[0];
        var reward = new LootTowerTrophies(trophies);

        return reward;
    }

    public void Apply() {
        // No check on sign or size is made here; the count is passed straight to AddTrophies.
        Secure.PlayerProfile.Instance.tower.pvpData.AddTrophies(trophies);
    }

    public bool Merge(ILoot combine) {
        // Trophy entries never merge, so two rewards of 10 stay as two separate entries.
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        newRS.AddTowerTrophies(trophies);
    }

    public int GetQuantity() {
        // The trophy count doubles as the quantity reported to callers.
        return trophies;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.TowerTrophies.Name", null);
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return true;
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
            assets.towerTrophies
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
