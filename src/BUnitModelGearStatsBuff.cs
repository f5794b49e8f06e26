/*
 * Turns a team member's weapon and armor into changes on a unit's stat block and skills.
 * AddGearBonus adds attack, defense, damage, resistances and the shared bonus effects.
 * AddGearSkillBonus shortens the unit's active skill cooldowns; Init calls it after skills exist.
 * AddPassiveEffects adds a repeating heal command and party-wide cooldown cuts, so the owner's
 * turn and the team's skills must already be set up.
 */
using UnityEngine;
using System.Collections.Generic;
using Renromex;
using CodeStage.AntiCheat.ObscuredTypes;

public class BUnitModelGearStatsBuff {
	
	public BUnitModelGearStatsBuff() {
	}

	/// <summary>
	/// Initiative and enemy dodge values are added as absolute amounts to reduction stats, health
	/// is rounded up onto maxHP, and each resistance or penetration bonus is spread over every
	/// damage type its group expands to.
	/// </summary>
	private static void AddGearBonusEffects(BUnitModelStats stats, GearBonusEffects effects) {
		stats.reduceInitiative += Mathf.Abs(effects.initiative);
		stats.critChance += effects.critChance;
		stats.critDamageMultiplier += effects.critMultiplier;
		stats.dodgeChance += effects.dodgeChance;
		stats.reduceEnemyDodgeChanceBonus += Mathf.Abs(effects.enemyDodgeChance);
		stats.soulPowerAccumulationMultiplier += effects.soulPowerAccumulation;
		stats.initialSoulEnergy += effects.initialSoulEnergy;
		stats.maxHP = stats.maxHP + Mathf.CeilToInt(effects.health);
		if(effects.fortified)
		{
			// Fortified gear sets a very large crit immunity count instead of a flag.
			stats.immuneToCritsCount = 999999;
		}
		foreach(DamageTypeBonus bonus in effects.resistances)
		{
			DamageType[] damageTypes = DamageTypeUtil.GetDamageTypes(bonus.damageType);
			foreach(DamageType damageType in damageTypes)
			{
				stats.resistance.AddRes(damageType, bonus.value);
			}
		}
		foreach(DamageTypeBonus bonus in effects.penetration)
		{
			DamageType[] damageTypes = DamageTypeUtil.GetDamageTypes(bonus.damageType);
			foreach(DamageType damageType in damageTypes)
			{
				stats.penetration.AddRes(damageType, bonus.value);
			}
		}
		foreach(DamageTypeBonus bonus in effects.damageTypeBonusPercents)
		{
			stats.AddbBonusDamageForAttackType(true, bonus.damageType, bonus.value);
		}
	}

	/// <summary>
	/// Regen requires both amount and ticks above zero. Each unit on the team then loses a share of
	/// its active skill cooldowns; example: recovery 10 with 0.2 adds a -2 bonus.
	/// </summary>
	public static void AddPassiveEffects(BUnitModelStats stats, GearBonusEffects effects) {

		if(effects.regenerationHP > 0 && effects.regenerationTicks > 0)
		{
			var skill = new BSkillModel();
			// A bare skill owned by this unit carries the regen command.
			skill.owner = stats.owner;

			var cmd = new BFixedHealthRegenCommand();
			cmd.fixedHealAmount = effects.regenerationHP;
			cmd.RepeatInit(-1, skill, null, effects.regenerationTicks);
			stats.owner.turn.AddRepeatTurnCommand(cmd);
		}
		if(effects.skillFasterCooldownsForParty > 0f)
		{
			foreach(var unit in stats.owner.team.units)
			{
				foreach(var skill in unit.activeSkills)
				{
					skill.AddRecoveryDurationBonus(-skill.recoveryDuration * effects.skillFasterCooldownsForParty);
					skill.AddInitialCooldownDurationBonus(-skill.initialCooldownDuration * effects.skillFasterCooldownsForParty);
				}
			}
		}
	}

	private static void SetWeapon(BUnitModelStats stats, Weapon weapon) {
		stats.attack += weapon.GetAttackTotal();
		stats.defense += weapon.GetDefenceTotal();
		float damage = weapon.GetDamage ();

		GearBonusEffects effects = weapon.weaponDef.bonusEffects;
		// Listed damage types each get the weapon damage as a bonus; otherwise the damage goes to
		// the generic damageBonus.
		if (effects.damageTypes.Count > 0) {
			var types = new List<DamageType> ();
			types.AddRange (effects.damageTypes);
			foreach(DamageType damageType in types)
			{
				stats.AddBonusDamage (false, damageType, damage);
			}
		} else {
			var types = new List<DamageType> ();
			types.AddRange (DamageTypeUtil.GetDamageTypes (DamageType.All));
			stats.damageBonus += damage;
		}
		AddGearBonusEffects (stats, effects);
	}

	private static void SetArmorSet(BUnitModelStats stats, Armor armorSet) {
		stats.attack += armorSet.GetAttackTotal();
		stats.defense += armorSet.GetDefenceTotal();
		float armor = armorSet.GetArmor ();


		GearBonusEffects effects = armorSet.armorDef.bonusEffects;
		// The armor value becomes physical resistance, which CalcRes then applies against the cap.
		stats.resistance.AddRes (DamageType.Physical, armor);
		
		AddGearBonusEffects(stats, effects);
	}

	public static void AddGearBonus(BUnitModelStats stats, TeamMemberDef teamMember) {
		if (teamMember.HasWeapon ()) {
			SetWeapon (stats, teamMember.weapon);
		}
		if (teamMember.HasArmorSet ()) {
			SetArmorSet (stats, teamMember.armorSet);
		}
	}

	/// <summary>
	/// The cut is proportional to the base duration; with skillFasterCooldowns 0 it adds nothing.
	/// </summary>
	private static void AddSkillGearBonus(BUnitModelStats stats, GearBonusEffects effects) {
		foreach(var skill in stats.owner.activeSkills)
		{
			skill.AddRecoveryDurationBonus(-skill.recoveryDuration * effects.skillFasterCooldowns);
			skill.AddInitialCooldownDurationBonus(-skill.initialCooldownDuration * effects.skillFasterCooldowns);
		}
	}

	public static void AddGearSkillBonus(BUnitModelStats stats, TeamMemberDef teamMember) {
		
		if (teamMember.HasWeapon ()) {
			WeaponAsset weapon = teamMember.weapon.weaponDef;
			AddSkillGearBonus (stats, weapon.bonusEffects);
		}
		if (teamMember.HasArmorSet ()) {
			var armorSet = teamMember.armorSet.armorDef;
			AddSkillGearBonus (stats, armorSet.bonusEffects);
		}
	}
}
