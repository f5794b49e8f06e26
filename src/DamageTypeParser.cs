/*
 * Converts between DamageType values and text. FormatResistance builds a localized resistance
 * label, using DamageTypeUtil for the localized type name, and Parse turns free-form data strings
 * into DamageType.
 */
using System;

public class DamageTypeParser
{
	public static String FormatResistance(DamageType dt)
	{
		switch (dt)
		{
			case DamageType.Physical:
				return Localization.Instance.GetText("Enum.Res.Armor");
			case DamageType.Elements:
				return Localization.Instance.GetText("Enum.Res.Magic");
			case DamageType.AllResistances:
				return Localization.Instance.GetText("Enum.Res.All");
			default:
				// Any type without its own key, Fire for instance, is named through the shared
				// template, with its DamageType placeholder filled by the localized type name.
				return Localization.Instance.GetFormatedText("Enum.Res.DamageType", "DamageType", DamageTypeUtil.DamageTypeToString(dt));
		}
	}

	public static DamageType Parse(string type)
	{
		if (type == null)
			return DamageType.None;

		// Trimming and lowercasing first lets " Fire " and "FIRE" match the lowercase literals
		// below.
		type = type.Trim();

		type = type.ToLower();
		if (type == "none" || type == string.Empty)
			return DamageType.None;

		if(type == "lightning")
		{
			return DamageType.Lightning;
		}
		else if (type == "fire")
		{
			return DamageType.Fire;
		}
		else if (type == "poison")
		{
			return DamageType.Poison;
		}
		else if (type == "cold" || type == "ice")
		{
			return DamageType.Cold;
		}
		else if (type == "piercing" || type == "pierce")
		{
			// Piercing, crushing, slashing and armour spellings all fold into the single Physical
			// type.
			return DamageType.Physical;
		}
		else if (type == "crushing" || type == "crush")
		{
			return DamageType.Physical;
		}
		else if (type == "slash" || type == "slashing")
		{
			return DamageType.Physical;
		}
		else if (type == "true" || type == "truedamage" || type == "true damage")
		{
			return DamageType.TrueDamage;
		}
		else if (type == "light")
		{
			return DamageType.Light;
		}
		else if (type == "shadow")
		{
			return DamageType.Shadow;
		}
		else if (type == "physical" || type == "armour")
		{
			return DamageType.Physical;
		}
		else if (type == "stun")
		{
			return DamageType.Stun;
		}
		else if (type == "all resists" || type == "all")
		{
			// "all" gives AllResistances rather than DamageType.All, and "magic" below gives
			// Elements rather than DamageType.Magic.
			return DamageType.AllResistances;
		}
		else if (type == "allelements" || type == "magic")
		{
			return DamageType.Elements;
		}
		else if(type == "physicalandelements")
		{
			return DamageType.PhysicalAndElements;
		}

		// Unrecognized text is logged and treated as None instead of throwing.
		UnityEngine.Debug.LogError("DamageType not found: " + type);
		return DamageType.None;
	}
}
