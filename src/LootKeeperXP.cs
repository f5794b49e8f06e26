/*
 * Holds an amount of keeper experience. It round-trips through a LootDef with the amount in
 * intValues[0], and Convert copies it into another LootSet. Merge adds any other keeper XP reward
 * into this one. Apply passes the amount to the profile as pending lord XP.
 */
using UnityEngine;

public class LootKeeperXP : ILoot {
    public int keeperXP;

    public LootKeeperXP(int keeperXP) {
        this.keeperXP = keeperXP;
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.KeeperXP;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(GetLootType(), keeperXP);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        int keeperXP = from.intValues[0];        
        LootKeeperXP instance = new LootKeeperXP(keeperXP);
        return instance;
    }

    public void Apply() {
        Secure.PlayerProfile.Instance.AddPendingLordXP(keeperXP);
    }

    public bool Merge(ILoot combine) {
        // Merging always succeeds; for example, 150 and 50 become one reward of 200. The cast
        // requires combine to be a LootKeeperXP.
        LootKeeperXP l = (LootKeeperXP)combine;
        keeperXP += l.keeperXP;

        return true;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        newRS.AddKeeperXP(keeperXP);
    }

    public int GetQuantity() {
        // The quantity is the XP amount, which is always shown because AlwaysDisplayQuantity
        // returns true.
        return keeperXP;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.KeeperXP.Name");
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
        Sprite[] ret = {
            lootRewardTheme.keeperXP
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
