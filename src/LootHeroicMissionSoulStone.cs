/*
 * Holds soul stones for one hero as a heroic mission reward; they are granted only through
 * Convert, and Apply just logs an error. Convert hands the stones to a LootSoulStone conversion,
 * but from lord level 8 on it does so only about half the time. The LootDef form stores the hero
 * code and then qty, and a one-value def reads as a single stone. The display uses the soul stone
 * sprite plus the hero's small icon, with fallbacks when the hero is not in the data.
 */
using UnityEngine;

public class LootHeroicMissionSoulStone : ILoot {
    public UnitCode heroCode;
    public int qty;

    public LootHeroicMissionSoulStone(UnitCode heroCode, int qty) {
        this.heroCode = heroCode;
        this.qty = qty;
    }

    public UnitAsset GetHero() {
        return DataAsset.Instance.def.GetUnit(heroCode);
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.HeroicMissionSoulStone;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(LootType.HeroicMissionSoulStone, (int)heroCode, qty);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        UnitCode heroCode = UnitCode.None;
        int qty = 1;

        // A one-value def carries only the hero code, so qty is 1; longer defs read qty from the
        // second slot.
        if (from.intValues.Length == 1) {
            heroCode = (UnitCode)from.intValues[0];
            qty = 1;
        } else {
            heroCode = (UnitCode)from.intValues[0];
            qty = from.intValues[1];
        }

        LootHeroicMissionSoulStone instance = new LootHeroicMissionSoulStone(heroCode, qty);
        return instance;
    }

    public void Apply() {
        Debug.LogError("Can't apply heroic mission soul stone");
    }

    public bool Merge(ILoot combine) {
        LootHeroicMissionSoulStone l = (LootHeroicMissionSoulStone)combine;
        if (l.heroCode == this.heroCode) {
            this.qty += l.qty;
            return true;
        }
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {        
        // Players below lord level 8 always receive the stones. From level 8 on, Random.value must
        // exceed 0.5, so at level 12, for example, roughly half of conversions add nothing.
        if((int)Secure.PlayerProfile.Instance.lordLevel < 8 || Random.value > 0.5f) {
            LootSoulStone reward = new LootSoulStone(heroCode, qty);
            reward.Convert(newRS, config);
        }
    }

    public int GetQuantity() {
        return qty;
    }

    public string GetName() {
        UnitAsset hero = GetHero();
        // An unknown hero code gets a generic name instead of reaching UnitName on a null hero.
        if(hero == null) {
            return Localization.Instance.GetText("LootItem.HeroicMissionSoulStone.UnknownName");
        }
        return Localization.Instance.GetFormatedText("LootItem.HeroicMissionSoulStone.Name", "UnitName", hero.UnitName);
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts() {
        LootItemSpriteLayout[] ret = {
            LootItemSpriteLayout.SoulStone,
            LootItemSpriteLayout.HeroIcon
        };
        return ret;
    }

    public Sprite[] GetSprites() {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        Sprite[] ret = {
            lootRewardTheme.soulStone,
            GetHero() != null ? GetHero().smallIcon : null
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
        return Localization.Instance.GetText("LootItem.HeroicMissionSoulStone.Description");
    }
    #endregion ILoot
}
