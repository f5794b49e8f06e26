/*
 * Holds a reward of one specific hero, identified by heroCode. Apply adds a fixed hero portal for
 * that hero to the profile's reward items. Convert instead resolves the reward against what the
 * player owns: a hero already in the profile becomes one soul stone, and otherwise the hero itself
 * is added. The LootDef form holds only the hero code, and Merge always refuses, so each hero
 * reward stays a separate entry.
 */
using UnityEngine;

public class LootHero : ILoot {
    public UnitCode heroCode;

    public LootHero(UnitCode heroCode) {
        this.heroCode = heroCode;
    }

    public UnitAsset GetHero() {
        return DataAsset.Instance.def.GetUnit(heroCode);
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.Hero;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(LootType.Hero, (int)heroCode);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        UnitCode heroCode = (UnitCode)from.intValues[0];
        LootHero instance = new LootHero(heroCode);
        return instance;
    }

    public void Apply() {
        Secure.PlayerProfile.Instance.rewardItems.AddFixedHeroPortal(heroCode);
    }

    public bool Merge(ILoot combine) {
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        // A unit missing from the data only logs an error; conversion still continues and adds a
        // reward for that code.
        if (!DataAsset.Instance.def.HasUnit(heroCode)) {
            Debug.LogError("Hero not found in data def" + heroCode);
        }
        // A duplicate hero turns into a single soul stone of the same hero.
        if (Secure.PlayerProfile.Instance.GetHero(heroCode) != null) {
            newRS.AddSoulStone(heroCode, 1);
        } else {
            newRS.AddHero(heroCode);
        }        
    }

    public int GetQuantity() {
        return 1;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.Hero.Name");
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
            lootRewardTheme.heroPortalSprite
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
