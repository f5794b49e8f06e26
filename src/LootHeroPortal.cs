/*
 * Holds a count of hero portals of one HeroRewardType. The LootDef form stores qty and then the
 * type as an int. Convert copies both into another LootSet, and Apply adds the portals to the
 * profile's reward items. Merge sums the counts only when the types match. The type also drives
 * display: the localized name embeds a standard or golden label, and the sprite switches to the
 * gold portal image for GoldHeroPrison.
 */
using UnityEngine;

public class LootHeroPortal : ILoot {
    public int qty;
    public HeroRewardType heroRewardType;
    
    public LootHeroPortal(HeroRewardType heroRewardType, int qty) {
        this.heroRewardType = heroRewardType;
        this.qty = qty;
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.HeroPortal;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(GetLootType(), qty, (int)heroRewardType);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        int qty = from.intValues[0];
        // Reads the type from the second slot, matching the order in which ToRewardDef passes
        // values to Init.
        HeroRewardType heroRewardType = (HeroRewardType)from.intValues[1];
        LootHeroPortal instance = new LootHeroPortal(heroRewardType, qty);
        return instance;
    }

    public void Apply() {
        Secure.PlayerProfile.Instance.rewardItems.AddHeroPortals(heroRewardType, qty);
    }

    public bool Merge(ILoot combine) {
        LootHeroPortal l = (LootHeroPortal)combine;
        // Portals of different types stay separate. For example, 2 HeroPrison merged with 3
        // HeroPrison give 5, but merging with GoldHeroPrison returns false and changes nothing.
        if (l.heroRewardType == this.heroRewardType) {
            this.qty += l.qty;
            return true;
        }
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        newRS.AddHeroPortal(heroRewardType, qty);
    }

    public int GetQuantity() {
        return qty;
    }

    public string PortalTypeToString() {
        // Types other than the two handled cases leave this empty, so the name receives an empty
        // PortalType value.
        string portalType = string.Empty;
        switch(heroRewardType) {
            case HeroRewardType.HeroPrison:
                portalType = Localization.Instance.GetText("LootItem.HeroPortal.Standard");
                break;

            case HeroRewardType.GoldHeroPrison:
                portalType = Localization.Instance.GetText("LootItem.HeroPortal.Golden");
                break;
        }
        return portalType;
    }

    public string GetName() {
        return Localization.Instance.GetFormatedText("LootItem.HeroPortal.Name", "PortalType", PortalTypeToString());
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
        Sprite sprite = null;
        if(heroRewardType == HeroRewardType.GoldHeroPrison) {
            sprite = lootRewardTheme.goldHeroPortalSprite;
        } else {
            // Every type other than GoldHeroPrison, including HeroPrison, uses the standard portal
            // sprite.
            sprite = lootRewardTheme.heroPortalSprite;
        }
        Sprite[] ret = {
            sprite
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
