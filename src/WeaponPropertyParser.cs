/*
 * Turns text into weapon properties. Single names need an exact, case-sensitive match. Combined
 * text is split on "With" and each part is parsed on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponPropertyParser
{
    public static WeaponProperty Parse(string type)
    {
        // Empty text gives None; null text throws when Length is read.
        if (type.Length == 0)
        {
            return WeaponProperty.None;
        }

        if (type == "Physical")
        {
            return WeaponProperty.Physical;
        }
        else if (type == "Heal")
        {
            return WeaponProperty.Heal;
        }
        else if (type == "Spell")
        {
            return WeaponProperty.Spell;
        }
        else if (type == "SpellDamage")
        {
            return WeaponProperty.SpellDamage;
        }
        else if (type == "LowerResistance")
        {
            return WeaponProperty.LowerResistance;
        }
        else if (type == "CritChance")
        {
            return WeaponProperty.CritChance;
        }
        else if (type == "IgnoreArmorPercent")
        {
            return WeaponProperty.IgnoreArmorPercent;
        }
        else if (type == "GainLifeOnPhysicalHit")
        {
            return WeaponProperty.GainLifeOnPhysicalHit;
        }


        // An unknown name gives Physical, not None, so the caller still gets a usable property
        // after the error is logged.
        Debug.LogError("Unknown WeaponProperty: " + type);
        return WeaponProperty.Physical;
    }

    /// <summary>
    /// Parts are not trimmed. "SpellWithCritChance" gives [Spell, CritChance], but "Spell With
    /// CritChance" leaves the part "Spell ", which is logged and returns Physical. Empty input
    /// gives [None].
    /// </summary>
    public static List<WeaponProperty> ParseWeaponProperties(string type)
    {
        List<WeaponProperty> properties = new List<WeaponProperty>();

        string[] parts = type.Split(new string[] { "With" }, StringSplitOptions.None);
        foreach (string part in parts)
        {
            properties.Add(Parse(part));
        }

        return properties;
    }
}
