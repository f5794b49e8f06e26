/*
 * Holds a reward of guild marks. It round-trips through a LootDef with the amount in intValues[0]
 * and copies the amount into another LootSet on Convert. On Apply it credits the marks through the
 * player's hero battle data. Merge always refuses, so each guild marks reward stays a separate
 * entry.
 */
using UnityEngine;

public class LootGuildMarks : ILoot {
    public int guildMarks;

    public LootGuildMarks(int guildMarks) {
        this.guildMarks = guildMarks;
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.GuildMarks;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(GetLootType(), guildMarks);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        // Reads the single value that ToRewardDef writes.
        int guildMarks = from.intValues[0];
        LootGuildMarks instance = new LootGuildMarks(guildMarks);
        return instance;
    }

    public void Apply() {
        Secure.PlayerProfile.Instance.heroBattleData.AddGuildMarks(guildMarks);
    }

    public bool Merge(ILoot combine) {
        // Because of how it is applied
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        newRS.AddGuildMarks(guildMarks);
    }

    /// <summary>
    /// The quantity is the stored amount with no bonus part, which matches GetBonusQuantity
    /// returning 0.
    /// </summary>
    public int GetQuantity() {
        return guildMarks;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.GuildMarks.Name");
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return true;
    }
    public LootItemSpriteLayout[] GetLayouts() {
        LootItemSpriteLayout[] ret = {
            LootItemSpriteLayout.Icon
        };
        return ret;
    }

    public Sprite[] GetSprites() {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        // Uses the guildMarks sprite from the shared loot reward theme.
        Sprite[] ret = {
            lootRewardTheme.guildMarks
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
