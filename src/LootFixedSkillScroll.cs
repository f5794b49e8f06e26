/*
 * Grants a scroll for one specific skill, either standard or ancient. The LootDef stores the skill
 * code followed by the scroll type. Convert first asks the player profile whether this scroll can
 * be added. If it cannot, the config decides between giving skill points straight away and rolling
 * another droppable skill, and skill points are also the fallback when the roll returns nothing.
 * Apply adds the stored skill and type directly. The display stacks the scroll's background and
 * icon with the small circle and icon of the hero that owns the skill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootFixedSkillScroll : ILoot
{
    public SkillCode skillCode;
    public SkillScrollType skillScrollType;

    public LootFixedSkillScroll(SkillCode skillCode, SkillScrollType skillScrollType)
    {
        this.skillCode = skillCode;
        this.skillScrollType = skillScrollType;
    }

    public SkillAsset GetSkill()
    {
        return DataAsset.Instance.def.GetSkill(skillCode);
    }

    public LootType GetLootType()
    {
        return LootType.FixedSkillScroll;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }
    
    public void Apply()
    {
        PlayerProfile.Instance.AddSkillScroll(this.skillCode, this.skillScrollType);
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // Index 0 holds the skill code and index 1 the scroll type. FromRewardDef reads them back
        // in this order.
        def.Init(GetLootType(), new int[] { (int)this.skillCode, (int)this.skillScrollType });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        SkillCode skillCode = (SkillCode)from.intValues[0];
        SkillScrollType type = (SkillScrollType)from.intValues[1];

        LootFixedSkillScroll skillScroll = new LootFixedSkillScroll(skillCode, type);
        return skillScroll;
    }
    
    public bool Merge(ILoot combine)
    {
        return false;
    }

    private List<SkillCode> GetDropableSkillScrolls()
    {
        List<SkillCode> list = new List<SkillCode>();

        foreach(UnitAsset unit in DataAsset.Instance.def.heroes)
        {
            foreach(SkillAsset skill in unit.skills)
            {
                if(skill.skillType != SkillType.Soul)
                {
                    if (PlayerProfile.Instance.CanAddSkillScroll(skill.skillCode) == false)
                    {
                        list.Add(skill.skillCode); 
                    }
                }
            }
        }

        return list;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // This branch handles the case where the player profile will not accept this scroll, so a
        // substitute has to be chosen.
        if(PlayerProfile.Instance.CanAddSkillScroll(this.skillCode) == false)
        {
            if (config.onUnableToAddSkillScrolls == LootSetConvertConfig.UnableToAddSkillScrollsAction.ConvertToSkillPoints)
            {
                // The number of points depends only on the scroll type, not on which skill was
                // blocked.
                int pts = DataAsset.Instance.def.formulas.GetConvertSkillScrollSkillPoints(this.skillScrollType);
                newRS.AddSkillPoints(pts);
            }
            else
            {
                //Get a skill that can be added
                SkillAsset skillAsset = DataAsset.Instance.def.loot.RollDropableSkillScroll();
                // The roll returns null when no skill can take a scroll, so the conversion to
                // points is used here too.
                if (skillAsset == null)
                {
                    //No skill scrolls can be added
                    int pts = DataAsset.Instance.def.formulas.GetConvertSkillScrollSkillPoints(this.skillScrollType);
                    newRS.AddSkillPoints(pts);
                }
                else
                {
                    // The original scroll type is kept, and only the skill is replaced by the
                    // rolled one.
                    newRS.AddFixedSkillScroll(this.skillScrollType, skillAsset.skillCode);
                }
            }
        }
        else
        {
            // The scroll can be added, so it is copied unchanged.
            newRS.AddFixedSkillScroll(this.skillScrollType, this.skillCode);
        }
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName()
    {
        return this.GetSkill().SkillName;
    }

    public int GetLevel()
    {
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        LootItemSpriteLayout[] layout = new LootItemSpriteLayout[4];
        // There are four layers, and each index pairs with the sprite at the same index in
        // GetSprites. Ancient scrolls use the ancient background, and every other type uses the
        // standard one.
        layout[0] = (this.skillScrollType == SkillScrollType.Ancient) ? LootItemSpriteLayout.AncientSkillScrollBG : LootItemSpriteLayout.StandardSkillScrollBG;        
        layout[1] = LootItemSpriteLayout.SkillScrollIcon;
        layout[2] = LootItemSpriteLayout.HeroIconBg;
        layout[3] = LootItemSpriteLayout.HeroIcon;

        return layout;
    }

    public Sprite[] GetSprites()
    {
        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        // This is the hero that owns the skill. Its rarity, cast to int, indexes the small circle
        // sprites, and its small icon is the top layer.
        UnitAsset hero = DataAsset.Instance.def.GetUnitWithSkill(this.skillCode);

        Sprite[] sprites = new Sprite[4];
        sprites[0] = (this.skillScrollType == SkillScrollType.Ancient) ? theme.skillScrollAncientBgSprite : theme.skillScrollNormalBgSprite;
        sprites[1] = (this.skillScrollType == SkillScrollType.Ancient) ? theme.skillScrollAncientSprite : theme.skillScrollNormalSprite;
        sprites[2] = DataAsset.Instance.def.globalAssets.heroRaritySmallCircleSprites[(int)hero.rarity]; 
        sprites[3] = hero.smallIcon;

        return sprites;
    }

    public string GetItemTitle()
    {
        UnitAsset hero = DataAsset.Instance.def.GetUnitWithSkill(this.skillCode);

        // Ancient scrolls use their own title key. Every other scroll type uses the standard key.
        // Both fill the "UnitName" placeholder with the owning hero's name.
        if (this.skillScrollType == SkillScrollType.Ancient)
        {
            return Localization.Instance.GetFormatedText("LootItem.FixedSkillScrollAncient.Title", "UnitName", hero.UnitName);
        }

        return Localization.Instance.GetFormatedText("LootItem.FixedSkillScrollStandard.Title", "UnitName", hero.UnitName);
    }

    public string GetItemMessage()
    {
        return this.GetSkill().SkillName;
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
}
