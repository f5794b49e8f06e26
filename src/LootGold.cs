/*
 * Holds a gold reward as a base amount plus a separate bonus amount. ToRewardDef and FromRewardDef
 * move it to and from a LootDef whose first int value is the gold. Convert copies both amounts
 * into another LootSet, and Apply credits their sum to the player profile. The display methods
 * supply one icon layout with the gold sprite and the localized gold name.
 */
using UnityEngine;
using System;

public class LootGold : ILoot {
    public int gold;
    public int bonusGold;

    public LootGold(int gold, int bonusGold = 0) {
        this.gold = gold;
        this.bonusGold = bonusGold;
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.Gold;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(GetLootType(), gold);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        int gold = from.intValues[0];
        LootGold instance = new LootGold(gold);
        return instance;
    }

    public void Apply() {
        // Base and bonus are credited together; for example, gold 100 with bonusGold 20 adds 120.
        Secure.PlayerProfile.Instance.AddGold(gold + bonusGold);
    }

    public bool Merge(ILoot combine) {
        // The cast throws InvalidCastException unless combine is a LootGold, so callers must only
        // merge loot of the same type.
        LootGold l = (LootGold)combine;
        gold += l.gold;
        bonusGold += l.bonusGold;

        return true;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        newRS.AddGold(gold, bonusGold);
    }

    public int GetQuantity() {
        return gold;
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
    public int GetBonusQuantity() {
        return bonusGold;
    }

    public LootItemSpriteLayout[] GetLayouts() {
        LootItemSpriteLayout[] ret = {
            LootItemSpriteLayout.Icon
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
