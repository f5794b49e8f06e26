/*
 * Stands for a count of skill scrolls whose skills are rolled on conversion. Convert first picks
 * the scroll type. A combat conversion always rolls the type from the adventure level; any other
 * conversion uses the stored type and rolls one only if it is None. BasicConvert then rolls a
 * skill for each unit, with shop and lord-level rules, and converts each one through a
 * LootFixedSkillScroll.
 */
using Secure;
using UnityEngine;
using SmartLocalization;

public class LootRandomSkillScroll : ILoot
{
    public SkillScrollType skillScrollType;
    public int qty;

    public LootRandomSkillScroll(SkillScrollType skillScrollType, int qty)
    {
        this.skillScrollType = skillScrollType;
        this.qty = qty;
    }

    #region ILoot methods

    public LootType GetLootType()
    {
        return LootType.RandomSkillScroll;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public void Apply()
    {
        Debug.LogError("Cannot apply RewardRandomSkillScrollDef");
    }

    public LootDef ToRewardDef()
    {
        LootDef lootDef = new LootDef();
        // The layout is quantity then scroll type, the order FromRewardDef reads.
        lootDef.Init(GetLootType(), new int[] { qty, (int)skillScrollType });
        return lootDef;
    }
    public static ILoot FromRewardDef(LootDef from)
    {
        int quantity = from.intValues[0];
        SkillScrollType skillScrollType = (SkillScrollType)from.intValues[1];
        LootRandomSkillScroll loot = new LootRandomSkillScroll(skillScrollType, quantity);
        return loot;
    }

    public bool Merge(ILoot combine)
    {
        // The cast requires another LootRandomSkillScroll. Only matching scroll types add their
        // quantities, so Standard and Ancient stay apart.
        LootRandomSkillScroll lootRandomSkillScroll = (LootRandomSkillScroll)combine;
        if (skillScrollType == lootRandomSkillScroll.skillScrollType)
        {
            qty += lootRandomSkillScroll.qty;
            return true;
        }
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        if (newRS.IsCombatConvert())
        {
            CombatConvert(newRS, config);
        }
        else
        {
            StandardConvert(newRS, config);
        }
    }
    public void StandardConvert(LootSet newRS, LootSetConvertConfig config)
    {
        BasicConvert(newRS, config, skillScrollType);
    }

    public void CombatConvert(LootSet newRS, LootSetConvertConfig config)
    {
        LootFormulaDef lootDef = DataAsset.Instance.def.loot;
        // The stored scroll type is ignored here and replaced by a roll for the adventure level.
        SkillScrollType skillScrollType = lootDef.RollSkillScrollType(config.adventureLevel);
        BasicConvert(newRS, config, skillScrollType);
    }

    public void BasicConvert(LootSet newRS, LootSetConvertConfig config, SkillScrollType skillScrollType)
    {
        LootFormulaDef lootDef = DataAsset.Instance.def.loot;
        PlayerProfile profile = PlayerProfile.Instance;

        // A None type is rolled once, before the loop, so every unit of this entry shares that
        // type.
        if (skillScrollType == SkillScrollType.None)
        {
            skillScrollType = lootDef.RollSkillScrollType(config.adventureLevel);
        }

        for (int i = 0; i < qty; i++)
        {
            SkillScrollRollType skillScrollRollType = lootDef.RollSkillScrollRollType();

            // Shop items replace the rolled kind with an even chance between heroes the player
            // owns and any hero.
            if(newRS.IsShopItem()) {
                if(Random.Range(0f, 1f) < 0.5f) {
                    skillScrollRollType = SkillScrollRollType.AnyHeroesPlayerOwns;
                } else {
                    skillScrollRollType = SkillScrollRollType.AnyHero;
                }
            }

            // This is checked after the shop rule. At or below this lord level the choice is
            // always heroes the player owns, even for shop items.
            if (profile.lordLevel <= lootDef.alwaysRollSkillScrollForPartyBeforeLordLevel)
            {
                skillScrollRollType = SkillScrollRollType.AnyHeroesPlayerOwns;
            }

            SkillAsset skillAsset = null;
            skillAsset = lootDef.RollSkillScroll(skillScrollRollType);
            // Each unit becomes its own LootFixedSkillScroll, and that object's Convert writes
            // into newRS.
            LootFixedSkillScroll fixedSkillReward = new LootFixedSkillScroll(skillAsset.skillCode, skillScrollType);
            fixedSkillReward.Convert(newRS, config);
        }
    }
    #endregion

    #region Ui
    public int GetQuantity()
    {
        return qty;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.RandomSkillScroll.Name");
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[1];
    }
    public Sprite[] GetSprites()
    {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        Sprite sprite = null;
        // Only Ancient gets the ancient sprite; Standard and None share the normal one.
        if (skillScrollType == SkillScrollType.Ancient)
        {
            sprite = lootRewardTheme.randomAncientSkillScrollSprite;
        }
        else
        {
            sprite = lootRewardTheme.randomSkillScrollSprite;
        }
        return new Sprite[] { sprite };
    }

    public string GetItemTitle()
    {
        return string.Empty;
    }
    public string GetItemMessage()
    {
        // Only Standard gets the normal message. Every other type, None included, shows the
        // ancient message, whereas GetSprites gives None the normal sprite.
        if (skillScrollType == SkillScrollType.Standard)
        {
            return Localization.Instance.GetText("LootItem.RandomNormalSkillScroll.Message");
        }
        else
        {
            return Localization.Instance.GetText("LootItem.RandomAncientSkillScroll.Message");
        }
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
    #endregion
}
