/*
 * Holds qty skill scrolls of one scroll type, whose skills are chosen at random from a given
 * hero's skills. Apply only logs an error. The reward is realised by Convert, which rolls a skill
 * for each scroll and passes each one to a LootFixedSkillScroll conversion. The LootDef form
 * stores qty, scroll type and hero code in that order, and shorter forms are read with defaults.
 * The display combines the scroll background and icon with the hero's rarity circle and small
 * icon.
 */
using UnityEngine;

public class LootHeroRandomSkillScroll : ILoot {
    public SkillScrollType skillScrollType;
    public int qty;
    public UnitCode heroCode;

    public LootHeroRandomSkillScroll(SkillScrollType skillScrollType, int qty, UnitCode heroCode) {
        this.skillScrollType = skillScrollType;
        this.qty = qty;
        this.heroCode = heroCode;
    }

    #region ILoot
    public LootType GetLootType() {
        return LootType.HeroRandomSkillScroll;
    }

    public int GetBonusQuantity() {
        //no bonus
        return 0;
    }

    public void Apply() {
        Debug.LogError("Cannot apply RewardHeroRandomSkillScrollDef");
    }

    public LootDef ToRewardDef() {
        LootDef ret = new LootDef();
        ret.Init(GetLootType(), qty, (int)skillScrollType, (int)heroCode);
        return ret;
    }

    public static ILoot FromRewardDef(LootDef from) {
        int qty = from.intValues[0];
        // A one-value def defaults to Standard scrolls. A def shorter than three values gets
        // UnitCode.None, which Convert later rejects.
        SkillScrollType skillScrollType = SkillScrollType.Standard;
        if (from.intValues.Length > 1) {
            skillScrollType = (SkillScrollType)from.intValues[1];
        }
        UnitCode heroCode = UnitCode.None;
        if (from.intValues.Length > 2) {
            heroCode = (UnitCode)from.intValues[2];
        }
        LootHeroRandomSkillScroll instance = new LootHeroRandomSkillScroll(skillScrollType, qty, heroCode);
        return instance;
    }

    public bool Merge(ILoot combine) {
        LootHeroRandomSkillScroll l = (LootHeroRandomSkillScroll)combine;
        // Both the scroll type and the hero must match, because Convert rolls the scrolls from
        // that hero's skills.
        if (skillScrollType == l.skillScrollType && heroCode == l.heroCode) {
            qty += l.qty;
            return true;
        }
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config) {
        if (heroCode == UnitCode.None) {
            // Throws instead of rolling, so a reward whose hero code is None cannot be converted.
            throw new System.Exception("UnitCode.None was set on LootHeroRandomSkillScroll");
        }
        LootFormulaDef loot = DataAsset.Instance.def.loot;
        UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(heroCode);
        for (int i = 0; i < qty; i++) {
            // Each scroll is rolled separately and converted as a fixed scroll of the same scroll
            // type.
            SkillAsset skillAsset = loot.RollSkillScrollSkillAsset(unitAsset);
            LootFixedSkillScroll lootFixedSkillScroll = new LootFixedSkillScroll(skillAsset.skillCode, skillScrollType);
            lootFixedSkillScroll.Convert(newRS, config);
        }
    }

    public int GetQuantity() {
        return qty;
    }

    public string GetName() {
        if (skillScrollType == SkillScrollType.Ancient) {
            return Localization.Instance.GetText("LootItem.RandomAncientSkillScrolls.Name");
        } else {
            return Localization.Instance.GetText("LootItem.RandomSkillScrolls.Name");
        }
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts() {
        LootItemSpriteLayout[] ret = {
            LootItemSpriteLayout.Icon,
            LootItemSpriteLayout.SkillScrollIcon,
            LootItemSpriteLayout.HeroIconBg,
            LootItemSpriteLayout.HeroIcon
        };
        // The Icon placeholder in the first slot is replaced with the background layout for the
        // scroll type, which keeps four entries that line up with GetSprites.
        ret[0] = skillScrollType == SkillScrollType.Ancient ? LootItemSpriteLayout.AncientSkillScrollBG : LootItemSpriteLayout.StandardSkillScrollBG;
        return ret;
    }

    public Sprite[] GetSprites() {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(heroCode);
        Sprite skillBg = skillScrollType == SkillScrollType.Ancient ? lootRewardTheme.skillScrollAncientBgSprite : lootRewardTheme.skillScrollNormalBgSprite;
        Sprite skillSprite = skillScrollType == SkillScrollType.Ancient ? lootRewardTheme.skillScrollAncientSprite : lootRewardTheme.skillScrollNormalSprite;
        // The order must match GetLayouts: background, scroll icon, rarity circle indexed by the
        // hero's rarity, then the hero's small icon.
        Sprite[] ret = {
            skillBg,            
            skillSprite,
            DataAsset.Instance.def.globalAssets.heroRaritySmallCircleSprites[(int)unitAsset.rarity],
            unitAsset.smallIcon
        };
        return ret;
    }

    public string GetItemTitle() {
        return string.Empty;
    }

    public string GetItemMessage() {
        UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(heroCode);
        // The key is built from parts. For example, qty 3 of Ancient scrolls uses
        // LootItem.RandomSkillScrolls.PluralAncient.Message, and qty 1 of Standard uses
        // SingleNormal.
        string typePluralOrSingle = GetQuantity() > 1 ? "Plural" : "Single";
        // Any type other than Standard is treated as Ancient here.
        string normalOrAncient = skillScrollType == SkillScrollType.Standard ? "Normal" : "Ancient";
        string reward = Localization.Instance.GetFormatedText("LootItem.RandomSkillScrolls." + typePluralOrSingle + normalOrAncient + ".Message", "UnitName", unitAsset.UnitName);
        return reward;
    }

    public string GetItemDescription() {
        return string.Empty;
    }
    #endregion ILoot
}
