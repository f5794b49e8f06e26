/*
 * ScriptableObject describing one weapon. It holds stats that grow linearly with level, an allowed
 * level range, rarity and crafting data, and localization keys and an icon path built from
 * locCode. Static helpers turn a class type into display text, find the heroes whose class
 * matches, and filter a list by rarity.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponAsset : ScriptableObject
{
    public string locCode;

    public WeaponCode code;
    public Rarity rarity;
    public float rarityRoll;

    public int minLevel;
    public int maxLevel;

    public float baseAttack;
    public float attackPerLevel;

    public float baseDefense;
    public float defensePerLevel;

    public float baseDamage;
    public float damagePerLevel;

    public WeaponClassType weaponClass;

    public CraftingRecipeDef craftingRecipe;

    public bool craftable = false;
    public bool droppable = false;
    public bool special = false;

    public GearBonusEffects bonusEffects;

    public Vector3 particleEffectOffset;
    public Transform particlePrefab;

    /// <summary>
    /// Loads from the Resources path "Weapons/&lt;locCode&gt;Icon" each time it is read, with no
    /// caching here.
    /// </summary>
    public Sprite icon
    {
        get
        {
            return ResourcesHelper.Load<Sprite>("Weapons/" + locCode + "Icon");
        }
    }

    public string WeaponNameLoc
    {
        get
        {
            return "Weapon." + locCode + ".WeaponName";
        }
    }
    public string WeaponName
    {
        get
        {
            return Localization.Instance.GetText(WeaponNameLoc);
        }
    }

    public string DescriptionLoc
    {
        get
        {
            return "Weapon." + locCode + ".Description";
        }
    }

    public string Description
    {
        get
        {
            return Localization.Instance.GetText(DescriptionLoc);
        }
    }

    /// <summary>
    /// The result is truncated, not rounded. For example, base 10 + 2.5 × level 3 = 17.5 gives 17.
    /// The same rule applies to attack and defence.
    /// </summary>
    public int GetDamage(int weaponLevel)
    {
        return (int)(this.baseDamage + (this.damagePerLevel * weaponLevel));
    }

    public int GetAttack(int weaponLevel)
    {
        return (int)(this.baseAttack + (this.attackPerLevel * weaponLevel));
    }

    public int GetDefence(int weaponLevel)
    {
        return (int)(this.baseDefense + (this.defensePerLevel * weaponLevel));
    }

    /// <summary>
    /// Both ends are inclusive: with a range of 5–10, both 5 and 10 pass.
    /// </summary>
    public bool InLevelRange(int level)
    {
        return level >= this.minLevel && level <= this.maxLevel;
    }

    /* Static */

    public static string GetWeaponClassType(WeaponClassType type)
    {
        // Returns display text. Any value not listed returns "None".
        switch (type)
        {
            case WeaponClassType.None:
                return "None";
            case WeaponClassType.OneHandedSlashing:
                return "One-handed Slashing";
            case WeaponClassType.TwoHandedSlashing:
                return "Two-handed Slashing";
            case WeaponClassType.OneHandedStabbing:
                return "One-handed Stabbing";
            case WeaponClassType.TwoHandedStabbing:
                return "Two-handed Stabbing";
            case WeaponClassType.OneHandedHacking:
                return "One-handed Hacking";
            case WeaponClassType.TwoHandedHacking:
                return "Two-handed Hacking";
            case WeaponClassType.Bow:
                return "Bow";
            case WeaponClassType.Wand:
                return "Wand";
            case WeaponClassType.Staff:
                return "Staff";
            case WeaponClassType.Fist:
                return "Fist";
            default:
                return "None";
        }
    }

    /* Gets all heroes that can equip this weapon */

    public List<UnitAsset> GetHeroesEquippableBy()
    {
        // Builds a new list of heroes whose class exactly matches, in the order of DataAsset's
        // heroes; if none match it is empty.
        List<UnitAsset> possible = new List < UnitAsset>();

        foreach (UnitAsset u in DataAsset.Instance.def.heroes)
        {
            if (u.weaponClassType == this.weaponClass)
            {
                possible.Add(u);
            }
        }

        return possible;
    }

    /// <summary>
    /// Returns a new list that keeps the input order; the input list itself is not changed.
    /// </summary>
    static public List<WeaponAsset> FilterByRarity(List<WeaponAsset> weapons, Rarity rarity)
    {
        List<WeaponAsset> filtered = new List<WeaponAsset>();

        foreach (WeaponAsset weapon in weapons)
        {
            if (weapon.rarity == rarity)
            {
                filtered.Add(weapon);
            }
        }

        return filtered;
    }
}
