/*
 * Turns text names into SkillProperty values through a lookup table built on first use, and fills
 * skill description templates with fixed digit strings. ParseSkillProperty trims its input and
 * rewrites a handful of alternative spellings to their table keys. For names it does not know, it
 * logs an error and falls back to SkillProperty.None. ParseSkillDescription works independently of
 * the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillParser
{
	/// <summary>
	/// Null until the first ParseSkillProperty call fills it; later calls reuse the same
	/// dictionary.
	/// </summary>
	static Dictionary<string,SkillProperty> skillMap = null;
	
	public static SkillProperty ParseSkillProperty(string type)
	{
		// Only surrounding whitespace is removed and matching is case-sensitive, so "heal" is not
		// found, while " Health " trims to "Health", is rewritten to "Heal" and returns
		// SkillProperty.Heal.
		type = type.Trim();
		
		// An empty or all-whitespace input maps to the None key; the other branches translate
		// alternative names to keys that exist in the table below.
		if(type == string.Empty)
			type = "None";
		else if(type == "DOT")
			type = "DoTDamage";
		else if(type == "IncreaseResistanceParty")
			type = "IncreaseResistance";
		else if(type == "Health")
			type = "Heal";
		
		if(skillMap == null)
		{
			skillMap = new Dictionary<string, SkillProperty>();
			skillMap["None"] = SkillProperty.None;
			skillMap["DoTDamage"] = SkillProperty.DoTDamage;
			skillMap["IncreaseArmor"] = SkillProperty.IncreaseArmor;
			skillMap["Freeze"] = SkillProperty.Freeze;
			skillMap["IncreaseArmorAndResistance"] = SkillProperty.IncreaseArmorAndResistance;
			skillMap["IncreaseTPPercent"] = SkillProperty.IncreaseTPPercent;
			skillMap["IncreaseHealthValue"] = SkillProperty.IncreaseHealthValue;
			skillMap["Heal"] = SkillProperty.Heal;
			skillMap["HealAllyHurtEnemy"] = SkillProperty.HealAllyHurtEnemy;
			skillMap["RemoveBadEffects"] = SkillProperty.RemoveBadEffects;
			skillMap["IncreaseResistance"] = SkillProperty.IncreaseResistance;
			skillMap["ExtraPercentGold"] = SkillProperty.ExtraPercentGold;
			skillMap["ReviveWithPercentHealth"] = SkillProperty.ReviveWithPercentHealth;
			skillMap["IncreaseAllArmor"] = SkillProperty.IncreaseAllArmor;
			skillMap["Thorns"] = SkillProperty.Thorns;
			skillMap["DoubleAttack"] = SkillProperty.DoubleAttack;
			skillMap["DamageTargetIfHealthLessThan"] = SkillProperty.DamageTargetIfHealthLessThan;
			skillMap["ReduceRecoverySometimes"] = SkillProperty.ReduceRecoverySometimes;
			skillMap["IncreaseCritChanceConditional"] = SkillProperty.IncreaseCritChanceConditional;
			skillMap["TrueDamageSometimes"] = SkillProperty.TrueDamageSometimes;
			skillMap["IncreaseFireResistance"] = SkillProperty.IncreaseFireResistance;
			skillMap["Stuns"] = SkillProperty.Stuns;
			skillMap["IncreaseDamage"] = SkillProperty.IncreaseDamage;
			skillMap["IncreaseHeals"] = SkillProperty.IncreaseHeals;
			skillMap["BonusHealth"] = SkillProperty.BonusHealth;
			skillMap["HitsTwo"] = SkillProperty.HitsTwo;
			skillMap["UntargetableAndNextAttackBuff"] = SkillProperty.UntargetableAndNextAttackBuff;
			skillMap["ReducePhysicalDamage"] = SkillProperty.ReducePhysicalDamage;
			skillMap["RandomTarget"] = SkillProperty.RandomTarget;
			skillMap["DoubleToStunned"] = SkillProperty.DoubleToStunned;
			skillMap["IncreaseRecoveryByYforZ"] = SkillProperty.IncreaseRecoveryByYforZ;
			skillMap["DealDamageLowerRecovery"] = SkillProperty.DealDamageLowerRecovery;
			skillMap["HealDOT"] = SkillProperty.HealDOT;
			skillMap["IncreaseArmorAndResistanceDOT"] = SkillProperty.IncreaseArmorAndResistanceDOT;
			skillMap["ReduceRecovery"] = SkillProperty.ReduceRecovery;
			skillMap["IncreaseDamageNextAttack"] = SkillProperty.IncreaseDamageNextAttack;
			skillMap["IncreaseCritChance"] = SkillProperty.IncreaseCritChance;
			skillMap["IncreaseDamagePercentConditional"] = SkillProperty.IncreaseDamagePercentConditional;
			skillMap["AvoidTrapEffectsChance"] = SkillProperty.AvoidTrapEffectsChance;
			skillMap["TakeHalf"] = SkillProperty.TakeHalf;
			skillMap["IncreaseCritChanceAndCritMiss"] = SkillProperty.IncreaseCritChanceAndCritMiss;
			skillMap["KillingBlowReduceRecovery"] = SkillProperty.KillingBlowReduceRecovery;
			skillMap["IncreaseArmorAndDamage"] = SkillProperty.IncreaseArmorAndDamage;
			skillMap["ReduceDamage"] = SkillProperty.ReduceDamage;
			skillMap["Toad"] = SkillProperty.Toad;
			skillMap["FreezeWithExtraDamage"] = SkillProperty.FreezeWithExtraDamage;
			skillMap["TargetAttackRandom"] = SkillProperty.TargetAttackRandom;
			skillMap["LowerArmor"] = SkillProperty.LowerArmor;
			skillMap["AttackerFrozen"] = SkillProperty.AttackerFrozen;
			skillMap["IncreaseSkillZDamagePercent"] = SkillProperty.IncreaseSkillZDamagePercent;
			skillMap["IncreaseSkillZCharges"] = SkillProperty.IncreaseSkillZCharges;
			skillMap["IncreaseSkillZChargesAndArmor"] = SkillProperty.IncreaseSkillZChargesAndArmor;
			skillMap["IncreaseResistanceLowerArmor"] = SkillProperty.IncreaseResistanceLowerArmor;
		}
		
		// Unknown names are logged and mapped to None rather than throwing, so callers can tell
		// them apart from an empty input only through the log.
		if(skillMap.ContainsKey(type))
		{
			return skillMap[type];
		}

		Debug.LogError("ParseSkillProperty not found: " + type);
		return SkillProperty.None;
	}

	/// <summary>
	/// Each placeholder becomes a fixed digit string, with several spellings accepted per
	/// placeholder; e.g. "Heals [Y Value] for [zValue]" becomes "Heals 1 for 4". Replace is ordinal
	/// and case-sensitive, so only the listed spellings change.
	/// </summary>
	public static string ParseSkillDescription(string description)
	{
		description = description.Replace("[effect]", "0");
		
		description = description.Replace("[xValue]", "0");
		description = description.Replace("[X Value]", "0");
		description = description.Replace("[X value]", "0");
		
		description = description.Replace("[yValue]", "1");
		description = description.Replace("[Y Value]", "1");
		description = description.Replace("[Y value]", "1");
		description = description.Replace("[YValue]", "1");
		
		description = description.Replace("[minEffect]", "2");
		description = description.Replace("[maxEffect]", "3");
		
		description = description.Replace("[zValue]", "4");
		description = description.Replace("[Z Value]", "4");
		description = description.Replace("[Z value]", "4");
		description = description.Replace("[ZValue]", "4");
		
		return description;
	}
}
