/*
 * Parses comma-separated gear bonus text into numeric effects and formats them back as localized
 * description lines. Parse lowercases and trims each effect, then runs it through an ordered chain
 * of substring checks where the first match wins, so a more specific phrase must stay above any
 * shorter phrase it contains. Percent values are stored as fractions (15% becomes 0.15), while
 * initiative, health, initial soul energy and regeneration stay raw numbers. GetResistance,
 * GetPenetration and TotalPropertyValue read single parsed values back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;





[System.Serializable]
public class GearBonusEffects
{
	public float initiative;
	public float critChance;
	public float critMultiplier;
	public float dodgeChance;
	public float enemyDodgeChance;
	public float soulPowerAccumulation;
	public float initialSoulEnergy;
	public List<DamageType> damageTypes;
	public float skillRecoveryReduction;
	public float skillFasterCooldowns;
	public float skillFasterCooldownsForParty;
	public float health;
	public List<DamageTypeBonus> resistances;
	public List<DamageTypeBonus> penetration;
	
	public bool fortified;
	
	
	public int regenerationHP;
	public int regenerationTicks;
	
	public List<DamageTypeBonus> damageTypeBonusPercents;
	
	/// <summary>
	/// Returns the first entry matching the type, or 0 if there is none; Parse can add several
	/// entries of one type, and only the first counts here.
	/// </summary>
	public float GetResistance (DamageType damageType)
	{
		foreach (var resistance in resistances) {
			if (resistance.damageType == damageType)
				return resistance.value;
		}
		return 0;
	}
	
	public float GetPenetration (DamageType damageType)
	{
		foreach (var pen in penetration) {
			if (pen.damageType == damageType)
				return pen.value;
		}
		return 0;
	}
	
	/// <summary>
	/// Reads the first space-separated token as an invariant-culture number, so "12 initiative"
	/// gives 12; a non-numeric first token throws a FormatException.
	/// </summary>
	static float ParseFirstNumber (string data)
	{
		var array = data.Split (" ".ToCharArray ());
		return float.Parse (array [0], System.Globalization.CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Strips % from the first token and divides by 100, so "+15% dodge" gives 0.15. The default
	/// -10000 means no fallback was given, and only then is a failed parse logged as an error;
	/// otherwise a warning is logged and the given default is returned.
	/// </summary>
	static float ParseFirstPercent (string data, float defaultValue = -10000)
	{
		var array = data.Split (" ".ToCharArray ());
		var value = array [0].Replace ("%", string.Empty);
		
		try {
			return float.Parse (value, System.Globalization.CultureInfo.InvariantCulture) / 100;
		} catch (Exception){
			if (defaultValue == -10000)
				Debug.LogError ("Parse failed " + data);
			Debug.LogWarning ("Value not found " + data + " => default " + defaultValue);
		}
		return defaultValue;
		
	}
	
	/// <summary>
	/// Starts every list empty rather than null, so the getters and GetBonusDescription can iterate
	/// them. Unrecognized effects are logged and skipped rather than stopping the parse.
	/// </summary>
	public static GearBonusEffects Parse (string data)
	{
		var bonusEffects = new GearBonusEffects ();
		bonusEffects.damageTypes = new List<DamageType> ();
		bonusEffects.resistances = new List<DamageTypeBonus> ();
		
		bonusEffects.damageTypeBonusPercents = new List<DamageTypeBonus> ();
		bonusEffects.penetration = new List<DamageTypeBonus> ();
		// This value is shared by all resistance and armor effects in one string, and each parse
		// falls back to the last value that parsed. In "+15% fire resistance, ice resist" the
		// second effect has no number, so it reuses 0.15; until one value parses, a failure logs
		// an error.
		var defaultResistance = -10000f;

		var effectList = data.Split (",".ToCharArray ());
		foreach (var effect in effectList) {
			// Lowercasing makes every phrase check below case-insensitive; empty pieces from
			// doubled or trailing commas are skipped.
			var trimEffect = effect.Trim ().ToLower ();
			if (trimEffect.Length == 0)
				continue;
			// Checked before the armor branch, which would otherwise also match and record
			// physical resistance instead of penetration.
			if (trimEffect.Contains ("armor penetration")) {
				var pen = new DamageTypeBonus ();
				pen.damageType = DamageType.Physical;
				pen.value = ParseFirstPercent (trimEffect);
				bonusEffects.penetration.Add (pen);
				continue;
			}
			// Must come before the plain dodge check, because "enemy dodge" also contains "dodge".
			if (trimEffect.Contains ("enemy dodge")) {
				bonusEffects.enemyDodgeChance = ParseFirstPercent (trimEffect);
				continue;
			}
			// Skipped here so the later "damage bonus is" branch does not try to read "applied
			// twice" as a damage type.
			if (trimEffect.Contains ("damage bonus is applied twice"))
				continue;
			if (trimEffect.Contains ("initiative")) {
				bonusEffects.initiative = ParseFirstNumber (trimEffect);
				continue;
			}
			// The multiplier phrases come before the general "crit" check, which would otherwise
			// read "crit damage" as crit chance.
			if (trimEffect.Contains ("crit multiplier")|| trimEffect.Contains ("crit damage multiplier") || trimEffect.Contains ("crit damage")) {
				bonusEffects.critMultiplier = ParseFirstPercent (trimEffect);
				continue;
			}
			if (trimEffect.Contains ("fortified")) {
				bonusEffects.fortified = true;
				continue;
			}
			
			// Any remaining effect that mentions crit is read as crit chance; for example, "+5%
			// crit" becomes 0.05.
			if (trimEffect.Contains ("crit chance") || trimEffect.Contains ("crit")) {
				bonusEffects.critChance = ParseFirstPercent (trimEffect);
				continue;
			}
			
			if (trimEffect.Contains ("dodge chance") || trimEffect.Contains ("dodge")) {
				bonusEffects.dodgeChance = ParseFirstPercent (trimEffect);
				continue;
			}
			
			// Substring skips the phrase's fixed length, so the type reads correctly only when the
			// effect starts with "bonus damage is". For example, "bonus damage is fire type"
			// becomes "fire type", then "fire".
			if (trimEffect.Contains ("bonus damage is")) {
				var damageType = trimEffect.Substring ("bonus damage is ".Length);
				damageType = damageType.Replace ("type", string.Empty);
				damageType = damageType.Trim ();
				var damageTypeEnum = DamageTypeParser.Parse (damageType);
				bonusEffects.damageTypes.Add (damageTypeEnum);
				continue;
			}
			
			// For the form "<type> bonus damage" the type is the first word; for example, "poison
			// bonus damage" yields "poison".
			if (trimEffect.Contains ("bonus damage")) {
				var damageType = trimEffect.Split (" ".ToCharArray ())[0];
				damageType = damageType.Replace ("type", string.Empty);
				damageType = damageType.Trim ();
				var damageTypeEnum = DamageTypeParser.Parse (damageType);
				bonusEffects.damageTypes.Add (damageTypeEnum);
				continue;
			}
			
			
			if (trimEffect.Contains ("damage bonus is")) {
				var damageType = trimEffect.Substring ("damage bonus is ".Length);
				damageType = damageType.Replace ("type", string.Empty);
				damageType = damageType.Trim ();
				var damageTypeEnum = DamageTypeParser.Parse (damageType);
				bonusEffects.damageTypes.Add (damageTypeEnum);
				continue;
			}
			
			if (trimEffect.Contains ("recovery reduction")) {
				// An error is logged, yet the value is still stored and later shown by
				// GetBonusDescription.
				Debug.LogError ("Not used anymore");
				bonusEffects.skillRecoveryReduction = ParseFirstNumber (trimEffect);
				continue;
			}
			
			// Both phrasings fill one field, so the sign has to come from the number itself; only
			// a negative value is shown with the slower-cooldowns text.
			if (trimEffect.Contains ("faster cooldowns") || trimEffect.Contains ("slower cooldowns")) {
				bonusEffects.skillFasterCooldowns = ParseFirstPercent (trimEffect);
				continue;
			}
			if (trimEffect.Contains ("cooldown for party")) {
				bonusEffects.skillFasterCooldownsForParty = ParseFirstPercent (trimEffect);
				continue;
			}
			
			// Resistances are checked before the element branches, so "fire resistance" is not
			// routed through AddElementEffect. The type word is the second of three tokens, as in
			// "+15% fire resistance", and otherwise the first. Longer phrasings are logged as
			// invalid and skipped, except one exact two-element string.
			if (trimEffect.Contains ("resistance") || trimEffect.Contains ("resist") || trimEffect.Contains ("resists")) {
				defaultResistance = ParseFirstPercent (trimEffect, defaultResistance);
				
				var splits = trimEffect.Split (" ".ToCharArray ());
				var damageType = (splits.Length == 3) ? splits [1] : splits [0];
				if (splits.Length > 3) {
					if (trimEffect == "+15% lightning and fire resistance") {
						
						bonusEffects.resistances.Add (DamageTypeBonus.Create (DamageType.Lightning, defaultResistance));
						bonusEffects.resistances.Add (DamageTypeBonus.Create (DamageType.Fire, defaultResistance));
						continue;
					}
					Debug.LogError ("Invalid syntax " + trimEffect);
					continue;
				}
				var damageTypeEnum = DamageTypeParser.Parse (damageType);
				bonusEffects.resistances.Add (DamageTypeBonus.Create (damageTypeEnum, defaultResistance));
				continue;
			}
			
			if (trimEffect.Contains ("health")) {
				bonusEffects.health = ParseFirstNumber (trimEffect);
				continue;
			}
			if (trimEffect.Contains ("poison and shadow type")) {
				bonusEffects.damageTypes.Add (DamageType.Poison);
				bonusEffects.damageTypes.Add (DamageType.Shadow);
				continue;
			}
			// Must come before the soul energy branch, which also matches "initial soul energy"
			// and would store it as an accumulation percent.
			if (trimEffect.Contains ("initial soul energy")) {
				bonusEffects.initialSoulEnergy = ParseFirstNumber (trimEffect);
				continue;
			}
			
			if (trimEffect.Contains ("soul power accumulation") || trimEffect.Contains ("soul energy")) {
				bonusEffects.soulPowerAccumulation = ParseFirstPercent (trimEffect);
				continue;
			}
			
			// Armor counts as physical resistance and shares the carried fallback value with the
			// resistance branch.
			if (trimEffect.Contains ("armour") || trimEffect.Contains ("armor")) {
				defaultResistance = ParseFirstPercent (trimEffect, defaultResistance);
				bonusEffects.resistances.Add (DamageTypeBonus.Create (DamageType.Physical, defaultResistance));
				continue;
			}

			
			// Order matters among the element checks: "lightning" is tested before "light",
			// because it contains it.
			if (trimEffect.Contains ("fire")) {
				AddElementEffect (bonusEffects, trimEffect, DamageType.Fire);
				continue;
			}
			
			if (trimEffect.Contains ("ice")) {
				AddElementEffect (bonusEffects, trimEffect, DamageType.Cold);
				continue;
			}
			
			if (trimEffect.Contains ("lightning")) {
				AddElementEffect (bonusEffects, trimEffect, DamageType.Lightning);
				continue;
			}
			
			if (trimEffect.Contains ("poison")) {
				AddElementEffect (bonusEffects, trimEffect, DamageType.Poison);
				continue;
			}
			
			if (trimEffect.Contains ("shadow")) {
				AddElementEffect (bonusEffects, trimEffect, DamageType.Shadow);
				continue;
			}
			
			if (trimEffect.Contains ("light")) {
				AddElementEffect (bonusEffects, trimEffect, DamageType.Light);
				continue;
			}
			if (trimEffect.Contains ("stun")) {
				AddElementEffect (bonusEffects, trimEffect, DamageType.Stun);
				continue;
			}

			if (trimEffect.Contains ("some attack"))
				continue;
			
			// For "+5 regeneration per 2 ticks", the plus sign is removed, the first number gives
			// 5 HP, and the trimmed text between "per" and "ticks" gives 2. If "ticks" is missing,
			// IndexOf returns -1 and Substring throws.
			if (trimEffect.Contains ("regeneration per")) {
				trimEffect = trimEffect.Replace ("+", string.Empty);
				bonusEffects.regenerationHP = (int)ParseFirstNumber (trimEffect);
				var roundIndex = trimEffect.IndexOf ("per") + 3;
				var ticksString = trimEffect.Substring (roundIndex);
				var endIndex = ticksString.IndexOf ("ticks");
				ticksString = ticksString.Substring (0, endIndex);
				ticksString = ticksString.Trim ();
				bonusEffects.regenerationTicks = int.Parse (ticksString);
				continue;
			}
			
			Debug.LogError ("Invalid bonus: " + trimEffect);
			
		}
		return bonusEffects;
	}
	
	/// <summary>
	/// Parses the percent and files it as a damage bonus when the effect mentions damage, and
	/// otherwise as a resistance; for example, "+10% fire damage" adds 0.1 for Fire to
	/// damageTypeBonusPercents.
	/// </summary>
	static void AddElementEffect (GearBonusEffects bonusEffects, string trimEffect, DamageType damageType)
	{
		var defaultResistance = 0f;
		defaultResistance = ParseFirstPercent (trimEffect);
		
		if (trimEffect.Contains ("damage"))
			bonusEffects.damageTypeBonusPercents.Add (DamageTypeBonus.Create (damageType, defaultResistance));
		else
			bonusEffects.resistances.Add (DamageTypeBonus.Create (damageType, defaultResistance));
	}

	/// <summary>
	/// Builds one localized line per displayed effect and joins them with newlines, so an instance
	/// with nothing to show yields an empty string. Initiative and enemy dodge appear only when
	/// negative, other single values only when positive (cooldowns either way), and every list
	/// entry is always shown.
	/// </summary>
	public string GetBonusDescription (int level)
	{
		var list = new List<string> ();
		var local = Localization.Instance;
		
		if (initiative < 0) {
			list.Add (local.GetFormatedText("Heroes.GearBonus.Initiative","Value", initiative.ToString ("N1")));
		}

		
		if (critChance > 0) {
			// The percent formats multiply by 100, so a stored 0.055 displays as "5.5%".
			list.Add (local.GetFormatedText ("Heroes.GearBonus.CritChance", "Value", critChance.ToString ("0.0%")));
		}
		if (critMultiplier > 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.CritDamage", "Value", critMultiplier.ToString ("0%")));
		}
		if (dodgeChance > 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.Dodge", "Value", dodgeChance.ToString ("0.0%")));
		}
		if (enemyDodgeChance < 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.EnemyDodgeChance", "Value", enemyDodgeChance.ToString ("0.0%")));
		}
		if (soulPowerAccumulation > 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.SoulEnergy", "Value", soulPowerAccumulation.ToString ("0%")));
		}
		if (initialSoulEnergy > 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.InitialSoulEnergy", "Value", initialSoulEnergy.ToString ("N0")));
			
		}
		if (skillRecoveryReduction > 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.SkillRecoveryReduction", "Value", skillRecoveryReduction.ToString ("N1")));
			
		}
		
		if (skillFasterCooldowns > 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.SkillFasterCooldowns", "Value", skillFasterCooldowns.ToString("0%")));
			
		}
		if (skillFasterCooldowns < 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.SkillSlowerCooldowns", "Value", skillFasterCooldowns.ToString("0%")));
			
		}
		if (skillFasterCooldownsForParty > 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.skillFasterCooldownsForParty", "+[Value] Cooldown for Party", "Value", skillFasterCooldownsForParty.ToString ("0%")));
			
		}
		if (health > 0) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.Health", "Value", health.ToString ("N0")));
		}
		
		foreach (var resistance in resistances) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.Resistance", new string[2]{"Value","Resistance"}, new string[2]{resistance.value.ToString ("0%"), DamageTypeParser.FormatResistance (resistance.damageType)}));
		}
		
		foreach (DamageType damageType in damageTypes) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.DamageType", "DamageType", DamageTypeUtil.DamageTypeToString (damageType)));
		}
		foreach (var pen in penetration) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.Penetration", new string[2]{"Value","Resistance"}, new string[2]{pen.value.ToString ("0%"), DamageTypeParser.FormatResistance (pen.damageType)}));
		}
		
		foreach (var percentBonus in damageTypeBonusPercents) {
			list.Add (local.GetFormatedText ("Heroes.GearBonus.BonusDamage", "+[Value] [DamageType] Damage", new string[2]{"Value","DamageType"}, new string[2]{percentBonus.value.ToString ("0%"), DamageTypeUtil.DamageTypeToString (percentBonus.damageType)}));
		}
		// An interval of one tick or less uses the every-turn text.
		if (regenerationHP > 0) {
			if (regenerationTicks > 1)
				list.Add (local.GetFormatedText ("Heroes.GearBonus.HPRegenTurns", "Regen [HP] HP every [Turns] turns", new string[2]{"HP","Turns"}, new string[2]{regenerationHP.ToString ("N0"),regenerationTicks.ToString ("N0")}));
			else
				list.Add (local.GetFormatedText ("Heroes.GearBonus.HPRegen", "Regen [HP] HP every turn", "HP", regenerationHP.ToString ("N0")));
		}
		if (fortified) {
			list.Add(local.GetText("Heroes.GearBonus.Fortified","Fortified (Immune to crits)"));
		}
		
		return string.Join ("\n", list.ToArray ());
	}

	/// <summary>
	/// Only Health maps to a stored value; every other property type returns 0.
	/// </summary>
	public float TotalPropertyValue (BuffPropertyType armorProperty)
	{
		switch (armorProperty) {
		case BuffPropertyType.Health:
			return health;
		}
		return 0;
	}
}
