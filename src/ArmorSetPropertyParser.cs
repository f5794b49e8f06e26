/*
 * Maps exact, case-sensitive property names to ArmorSetProperty values.
 */
using System.Xml.XPath;
using System.Diagnostics;
using UnityEngine;

public class ArmorSetPropertyParser
{
	public static ArmorSetProperty ParseArmorSetProperty(string type)
	{
		if (type == "PierceResist")
		{
			return ArmorSetProperty.PierceResist;
		}
		if (type == "DamageAndHealth")
		{
			return ArmorSetProperty.DamageAndHealth;
		}
		if (type == "ChanceReduceCooldowns")
		{
			return ArmorSetProperty.ChanceReduceCooldowns;
		}
		if (type == "SlashResist")
		{
			return ArmorSetProperty.SlashResist;
		}
		// An unknown name is logged and yields PierceResist, so a misspelled entry turns into that
		// property instead of failing.
		UnityEngine.Debug.LogError("Invalid armor set property: " + type);
		return ArmorSetProperty.PierceResist;
	}
}
