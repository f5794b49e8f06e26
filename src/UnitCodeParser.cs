/*
 * Turns unit type text into UnitCode values, ignoring case, through a dictionary built once from
 * the enum names plus a few fixed aliases. A second helper looks up a unit's localized name from
 * its enum name.
 */
#region Using

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class UnitCodeParser
{
    #region Private Declarations

    /// <summary>
    /// Built lazily on the first Parse call and kept for the whole run.
    /// </summary>
    private static Dictionary<string, UnitCode> map = null;
    
    #endregion

    #region Public Methods
	public static UnitCode Parse(string type, bool logError = true)
	{
        // Input is lower-cased but not trimmed, so surrounding spaces cause a miss; a null string
        // throws here.
        type = type.ToLower();

        if (map == null)
        {
            map = new Dictionary<string, UnitCode>();
			Array values = Enum.GetValues(typeof(UnitCode));
			foreach (UnitCode val in values)
			{
               map[val.ToString().ToLower()] = val;
			}
            
            // Aliases are written after the enum names, so one that lowercases to the same text as
            // an enum name replaces it.
            map["raq,orcoverlord"] = UnitCode.RaqOrcOverlord;
            map["bastian,demonologist"] = UnitCode.BastianDemonologist;
            map["auroch,lordofsuffering"] = UnitCode.AurochLordOfSuffering;
            map["kragnor,undeadwarlord"] = UnitCode.UndeadWarlordBoss;
            map["korgan,banditlord"] = UnitCode.BanditLordKorgan;
            map["necromancer"] = UnitCode.NecromancerBasic;

            map["marull,necromancer"] = UnitCode.NecromancerBoss;
            map["undeadwarlord"] = UnitCode.UndeadWarlordBasic;
            map["shikar,vampirelord"] = UnitCode.ShikarVampireLord;

            map["demonicwatcher"] = UnitCode.Beholder;
        }        

        if (map.ContainsKey(type))
            return map[type];

        if (logError)
            Debug.LogError("Invalid  type: " + type);
        // Unknown text gives UnitCode.None, with an error logged unless logError is false.
        return UnitCode.None;
	}
    #endregion
}

public class HeroTypeR
{
    public static string GetString(UnitCode type)
    {
		// Builds the key from the enum name, not from an asset's locCode, so the two only agree
		// when they are spelled the same.
		return Localization.Instance.GetText("Unit." + type.ToString() + ".HeroName");
    }
}
