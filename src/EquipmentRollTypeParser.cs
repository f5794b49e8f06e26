/*
 * Maps a label to an equipment roll type, treating the " Recipe" and plain forms alike. Matching
 * is exact and case-sensitive, with no trimming. Any unknown label logs an error and falls back to
 * BaseWeapon.
 */
using UnityEngine;

public class EquipmentRollTypeParser
{
    public static EquipmentRollType Parse(string data)
    {
        if (data == "Base Armor Set Recipe" || data == "Base Armor Set")
        {
            return EquipmentRollType.BaseArmorSet;
        }

        if (data == "Special Armor Set Recipe" || data == "Special Armor Set")
        {
            return EquipmentRollType.SpecialArmorSet;
        }

        if (data == "Base Weapon Recipe" || data == "Base Weapon")
        {
            return EquipmentRollType.BaseWeapon;
        }

        if (data == "Special Weapon Recipe" || data == "Special Weapon")
        {
            return EquipmentRollType.SpecialWeapon;
        }

        Debug.LogError("Unknown type " + data);
        return EquipmentRollType.BaseWeapon;
    }
}
