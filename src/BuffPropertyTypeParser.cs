/*
 * Converts buff property names from text to BuffPropertyType values and scales percentage-style
 * values into fractions.
 */
using UnityEngine;

public class BuffPropertyTypeParser
{
	/// <summary>
	/// Armor percent, crit chance, ignore-armor percent and cooldown-reduction chance arrive as
	/// percentages, so 25 becomes 0.25; every other type passes through unchanged.
	/// </summary>
	public static float ParseBuffPropertyValue(BuffPropertyType type, float value)
	{
		if (type == BuffPropertyType.ArmorPercent || 
			type == BuffPropertyType.CritChance || 
			type == BuffPropertyType.IgnoreArmorPercent || 
			type == BuffPropertyType.ReduceCooldownChance)
		{
			return value / 100.0f;
		}

		return value;
	}

	public static BuffPropertyType ParseBuffPropertyType(string type)
	{
		// Null or empty text yields None without logging, while unmatched non-empty text logs an
		// error and also yields None.
		if (type == null || type.Length == 0) return BuffPropertyType.None;

		if (type == "ArmorPercent") return BuffPropertyType.ArmorPercent;

		if (type == "Damage") return BuffPropertyType.Damage;

		if (type == "Health") return BuffPropertyType.Health;

		if (type == "ReduceCooldownChance") return BuffPropertyType.ReduceCooldownChance;
		
		if (type == "ReduceCooldownDuration") return BuffPropertyType.ReduceCooldownDuration;

		//Hacky
		if (type == "PhysicalDamage" || type == "Physical") return BuffPropertyType.PhysicalDamage;

		if (type == "Heal") return BuffPropertyType.Heal;

		if (type == "Spell") return BuffPropertyType.Spell;

		if (type == "LowerResistance") return BuffPropertyType.LowerResistance;

		if (type == "CritChance") return BuffPropertyType.CritChance;

		if (type == "IgnoreArmorPercent") return BuffPropertyType.IgnoreArmorPercent;

		if (type == "GainLifeOnPhysicalHit") return BuffPropertyType.GainLifeOnPhysicalHit;

		Debug.LogError("Invalid ParseBuffPropertyType: " + type);
		return BuffPropertyType.None;
	}
}
