/*
 * Grants a defense unit at a level. The LootDef stores the unit code followed by the level.
 * Convert is the step that resolves placeholders. UnitCode.Random rolls a defense at the adventure
 * level, capped by the loot formula, and a level of zero or less means the level is drawn within
 * the chosen unit's min and max. Apply adds the unit asset at the stored level. Entries never
 * merge, and the sprites and text all come from the unit asset looked up by code.
 */
using System;
using System.Text;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootDefense : ILoot
{
    /// <summary>
    /// May be UnitCode.Random, which Convert replaces with a rolled unit.
    /// </summary>
    public UnitCode defenseUnitCode;
    /// <summary>
    /// Zero or below means Convert chooses a level, and a positive value is used as given.
    /// </summary>
    public int defenseLevel;

    public LootDefense( UnitCode defenseUnitCode, int defenseLevel)
    {
        this.defenseUnitCode = defenseUnitCode;
        this.defenseLevel = defenseLevel;
    }

    public UnitAsset GetDefense()
    {
        return DataAsset.Instance.def.GetUnit(defenseUnitCode);
    }

    public int GetBonusQuantity()
    {
        return 0;
    }
    public LootType GetLootType()
    {
        return LootType.Defense;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        def.Init(GetLootType(), new int[] { (int)this.defenseUnitCode, this.defenseLevel });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        UnitCode defenseUnitCode = (UnitCode)from.intValues[0];
        int defenseLevel = from.intValues[1];

        LootDefense defense = new LootDefense(defenseUnitCode, defenseLevel);
        return defense;
    }
    
    public void Apply()
    {
        PlayerProfile.Instance.AddDefense(GetDefense(), this.defenseLevel);
    }
    
    public bool Merge(ILoot combine)
    {
        return false;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // The adventure level is capped before any roll. For example, an adventure level of 40
        // with a cap of 30 rolls at 30.
        int level = Mathf.Min(config.adventureLevel, DataAsset.Instance.def.loot.cappedLootAdventureLevel);

        if (defenseUnitCode == UnitCode.Random)
        {
            // A missing level only logs an error. Execution continues and still rolls with the
            // non-positive level.
            if (level <= 0)
            {
                Debug.LogError("Adventure level required");
            }

            LootFormulaDef lootFormula = DataAsset.Instance.def.loot;
            UnitAsset defense = lootFormula.RollDefense(level);

            // When no defense can be rolled, one random adventure drop is converted into the same
            // set instead, and nothing else is added.
            if (defense == null)
            {
                LootRandomAdventureLootDrop randomAdv = new LootRandomAdventureLootDrop(1);
                randomAdv.Convert(newRS, config);
                return;
            }

            // The level comes from the loot formula, given the capped adventure level and the
            // rolled unit's min and max levels.
            int machineLevel = lootFormula.GetUnitDropLevel(level, defense.minLevel, defense.maxLevel);
            newRS.AddDefense(defense.unitCode, machineLevel);
        }
        else
        {
            // This handles a fixed unit with no level set, so only the level needs to be rolled.
            if (defenseLevel <= 0)
            {
                if (level <= 0)
                {
                    Debug.LogError("Adventure level required");
                }

                UnitAsset defense = DataAsset.Instance.def.GetUnit(defenseUnitCode);

                // An unknown unit code logs an error and adds nothing to the new set.
                if (defense == null)
                {
                    Debug.LogError("Defense with unitcode:" + defenseUnitCode + " doesnt exist");
                    return;
                }

                LootFormulaDef lootFormula = DataAsset.Instance.def.loot;
                int machineLevel = lootFormula.GetUnitDropLevel(level, defense.minLevel, defense.maxLevel);
                newRS.AddDefense(this.defenseUnitCode, machineLevel);
            }
            else
            {
                // Both the unit and the level are fixed, so they are copied unchanged.
                newRS.AddDefense(this.defenseUnitCode, this.defenseLevel);
            }
        }
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName()
    {
        return this.GetDefense().UnitName;
    }

    public int GetLevel()
    {
        return this.defenseLevel;
    }

    public bool AlwaysDisplayQuantity()
    {
        return false;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        // Three layers, drawn in this order. Each layout index pairs with the sprite at the same
        // index in GetSprites.
        LootItemSpriteLayout[] layout = new LootItemSpriteLayout[3];
        layout[0] = LootItemSpriteLayout.Bg;
        layout[1] = LootItemSpriteLayout.Icon;
        layout[2] = LootItemSpriteLayout.Border;

        return layout;

    }

    public Sprite[] GetSprites()
    {
        UnitAsset defense = GetDefense();
        GlobalAssets globalAssets = DataAsset.Instance.def.globalAssets;

        Sprite[] sprites = new Sprite[3];
        // The unit's rarity, cast to int, indexes both the background array and the border array.
        // Each array therefore needs an entry for every rarity.
        sprites[0] = globalAssets.rarityIconBGSprites[(int)defense.rarity];
        sprites[1] = defense.icon;
        sprites[2] = globalAssets.rarityIconBorders[(int)defense.rarity];

        return sprites;
    }

    public string GetItemTitle()
    {
        return Localization.Instance.GetText("LootItem.Machine.Title");
    }

    public string GetItemMessage()
    {
        UnitAsset defense = GetDefense();
        // Fills the Level and MachineName placeholders, using the stored level rather than a
        // rolled one.
        return Localization.Instance.GetFormatedText("LootItem.Machine.Message", new string[] { "Level", "MachineName" }, new string[] {
            this.defenseLevel.ToString(), defense.UnitName});
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
}
