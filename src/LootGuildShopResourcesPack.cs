/*
 * Holds a count of resource packs that are not granted directly: Apply only logs an error. The
 * packs become real rewards when Convert rolls each one into the target LootSet. Each roll adds
 * five summed gold rolls, one artisan points roll, three component rolls and training points, all
 * scaled by the player's lord level at conversion time. Merge sums the counts, and the LootDef
 * form keeps only the count.
 */
using UnityEngine;

public class LootGuildShopResourcesPack : ILoot {
    public int qty;

    public LootGuildShopResourcesPack(int qty) {
        this.qty = qty;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.GuildShopResourcesPack;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(GetLootType(), qty);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        int qty = from.intValues[0];
        LootGuildShopResourcesPack instance = new LootGuildShopResourcesPack(qty);
        return instance;
    }

    public void Apply() {
        Debug.LogError("Can't apply resources pack");
    }

    public bool Merge(ILoot combine) {
        LootGuildShopResourcesPack l = (LootGuildShopResourcesPack)combine;
        qty += l.qty;
        return true;
    }

    public void Convert(LootSet newLS, LootSetConvertConfig config) {
        // Every pack is rolled independently, so qty 3 adds three separate sets of gold, points
        // and components to the same LootSet.
        for (int i = 0; i < qty; i++) {
            RollPack(newLS);
        }       
    }

    private void RollPack(LootSet newLS) {
        // The level is read at the moment of conversion, so the same pack converted later at a
        // higher level can yield more.
        int adventureLevel = (int)Secure.PlayerProfile.Instance.lordLevel;   

        //gold
        int rolls = 5;
        // Five goldRoll results are summed and added through a single AddGold call with no bonus.
        int gold = 0;
        for (int i = 0; i < rolls; i ++) {
            gold += DataAsset.Instance.def.loot.goldRoll.Roll(adventureLevel);
        }
        newLS.AddGold(gold, 0);

        //artisan points
        int training = DataAsset.Instance.def.loot.RollArtisanPoints(adventureLevel);
        newLS.AddArtisanTrainingPoints(training, 0);

        //components
        for (int i = 0; i < 3; i++) {
            ComponentWeight component = DataAsset.Instance.def.loot.RollComponent(adventureLevel);
            // The quantity of each rolled component also depends on the level, through GetQty.
            newLS.AddComponent(component.component, component.GetQty(adventureLevel));
        }

        //xp
        int points = 50 * adventureLevel + Random.Range(1, adventureLevel);
        // Points are 50 per level plus Unity's integer Random.Range, whose upper bound is
        // exclusive; at level 10 that is 500 plus a value from 1 to 9.
        newLS.AddTrainingPoints(points, 0);       
    }

    public int GetQuantity() {
        return qty;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.ResourcesPack.Name");
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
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
            lootRewardTheme.guildShopResourcesPack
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
