/*
 * Describes a booster used in combining, identified only by combine menu type, rarity and level,
 * and built through Create. Its display values come from shared game data: the icon is looked up
 * by type and rarity, experience comes from a per-level table, and the bonus multiplier is one
 * global constant. The derived properties are excluded from JSON and XML, so only the raw fields
 * are saved.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Newtonsoft.Json;

[System.Serializable]
public class ItemBooster : CombineItem
{
    public CombineMenuType combineType;
    public Rarity rarity;

    public int level;

    int classType;


    public ItemBooster() { }

    public static ItemBooster Create(CombineMenuType combineType, Rarity rarity, int level)
    {
        ItemBooster booster = new ItemBooster();
        booster.combineType = combineType;
        booster.rarity = rarity;
        booster.level = level;
        return booster;
    }

    [JsonIgnore]
    [XmlIgnore]
    public string Name
    {
        get { return combineType.ToString() + " item booster"; }
    }

    [JsonIgnore]
    [XmlIgnore]
    public Sprite Icon
    {
        get { return DataAsset.Instance.def.globalAssets.GetBoosterSprite(combineType, rarity); }
    }

    [JsonIgnore]
    [XmlIgnore]
    public Rarity Rarity
    {
        get { return rarity; }
    }

    [JsonIgnore]
    [XmlIgnore]
    public int MaxLevel
    {
        get { return 50; }
    }

    [JsonIgnore]
    [XmlIgnore]
    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    [JsonIgnore]
    [XmlIgnore]
    public int Experience
    {
        // Level is 1-based here: level 1 reads levelXP[0], so level must be at least 1 and no
        // larger than the table's length.
        get { return DataAsset.Instance.def.formulas.combineData.levelXP[level - 1]; }
        set { }
    }

    [XmlIgnore]
    [JsonIgnore]
    public int SellValue
    {
        get { return 0; }
    }

    [XmlIgnore]
    [JsonIgnore]
    public int ClassType
    {
        get { return classType; }
        set { classType = value; }
    }

    /// <summary>
    /// Returns the same global constant for every item; the argument is not read.
    /// </summary>
    public float GetBonusMultiplier(CombineItem combineItem)
    {
        return DataAsset.Instance.def.formulas.gameConstants.combineBoosterBonus;
    }
}
