/*
 * Resolves one damage hit in a fixed order: reflected damage and vampire healing for the attacker,
 * cover damage split off to living teammates, the main hit on applyDamageToUnit, any bonus hits,
 * then the process trigger and a debug line. Reflect and bonus entries are queued beforehand
 * through AddReflectDamage and AddBonusDamage. Apply changes damageAmount and each reflect amount
 * in place, so the values left afterwards are the ones actually dealt.
 */
using System.Collections.Generic;
using UnityEngine;

public class BDealDamageCommand : BBaseCommand {
	public BSkillModel skill;
	public DamageType damageType;
	public int damageAmount;

	public bool isCrit;
	public bool highResistance;
	public bool isDodgeCounter;
	public bool isCounter;
	public bool isImmuneToDamage;

	public BUnitModel attacker;
	/// <summary>
	/// Heal requested for the attacker; Apply skips it when zero or below and otherwise overwrites
	/// it with what attacker.Heal returns.
	/// </summary>
	public int vampireHealToAttacker = 0;
	public List<BDealDamageReflect> reflectDamageToAttacker = new List<BDealDamageReflect>();
	public List<BDealDamageBonus> bonusDamage = new List<BDealDamageBonus>();
	
	/// <summary>
	/// Unit that actually takes the hit; when it is not the target passed to Apply, the hit is
	/// reported as guard damage.
	/// </summary>
	public BUnitModel applyDamageToUnit;
	
	public BDealDamageCommand() {
		
	}

	public void AddReflectDamage(int damageAmount, DamageType damageType) {
		BDealDamageReflect reflect = new BDealDamageReflect();
		reflect.damageAmount = damageAmount;
		reflect.damageType = damageType;

		reflectDamageToAttacker.Add(reflect);
	}
	
	public void AddBonusDamage(int damageAmount, DamageType damageType) {
		BDealDamageBonus bonus = new BDealDamageBonus();
		bonus.damageAmount = damageAmount;
		bonus.damageType = damageType;
		
		bonusDamage.Add(bonus);
	}

	public override void Apply(BUnitModel targetX) {
		//Deal reflect damage
		if (attacker != null) {
			// Reflect damage and vampire healing need an attacker; the cover, main and bonus steps
			// below run either way.
			foreach (BDealDamageReflect reflect in reflectDamageToAttacker) {
				// Each reflect entry is capped at the damaged unit's current hp and then raised to
				// at least 1, so 30 against 12 hp becomes 12 and 0 becomes 1.
				reflect.damageAmount = Mathf.Min(reflect.damageAmount, applyDamageToUnit.hp);
				
				if (reflect.damageAmount < 1) {
					reflect.damageAmount = 1;
				}
				
				// The attacker takes this damage with applyDamageToUnit as its source; an entry
				// whose type is the enum's zero value falls back to the command's damageType.
				attacker.ApplyDamage(applyDamageToUnit, skill, reflect.damageType == 0 ? damageType : reflect.damageType, reflect.damageAmount, BApplyDamageType.Reflect);
			}
			
			if (vampireHealToAttacker > 0) {
				vampireHealToAttacker = attacker.Heal(attacker, vampireHealToAttacker);
			}
		}
		
		//Deal cover damage
		foreach (BUnitModel covering in applyDamageToUnit.team.units) {
			if (covering.IsAlive() && covering != applyDamageToUnit && covering.stats.coverDamagePercent > 0) {
				// Each covering teammate takes its percentage of what earlier covers left, rounded
				// up: 100 damage with two covers at 0.3 gives 30, then ceil(21) = 21, leaving 49
				// for the main target.
				int coverAmount = Mathf.CeilToInt(damageAmount * covering.stats.coverDamagePercent);
				covering.ApplyDamage(attacker, skill, damageType, coverAmount, BApplyDamageType.Cover);
				
				damageAmount -= coverAmount;
				
				covering.TriggerCoverDamage(coverAmount, damageType);
			}
		}
		
		//Deal damage to main target 
		applyDamageToUnit.ApplyDamage(attacker, skill, damageType, damageAmount, BApplyDamageType.Main);
		// The guard trigger receives the amount left after cover, the same amount the main hit
		// used.
		if (applyDamageToUnit != targetX) {
			applyDamageToUnit.TriggerGuardDamage(damageAmount, damageType);
		}
		
		//Deal bonus damage
		foreach (BDealDamageBonus bonus in bonusDamage) {
			// Bonus hits are not reduced by cover and use the same zero-type fallback as reflect
			// entries.
			applyDamageToUnit.ApplyDamage(attacker, skill, bonus.damageType == 0 ? damageType : bonus.damageType, bonus.damageAmount, BApplyDamageType.Bonus);
		}
		
		//Trigger event
		applyDamageToUnit.TriggerProcessCommand(this);
		
		applyDamageToUnit.CombatModel.DebugCmdMessage(this, applyDamageToUnit, "Deal " + damageAmount + " " + damageType + " damage", true);
	}

	public override void UpdateDebugInfo() {
		debugInfo = "Deal " + damageAmount + " " + damageType + " damage";
	}
	
	/// <summary>
	/// Skill and units are mapped into the cloned combat and each reflect and bonus entry is
	/// cloned; a clone made after Apply carries the reduced damageAmount.
	/// </summary>
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		BDealDamageCommand cmd = new BDealDamageCommand();
		cmd.skill = cloneCombat.GetConvertSkill(skill);
		cmd.damageType = damageType;
		cmd.damageAmount = damageAmount;		
		cmd.isCrit = isCrit;		
		cmd.highResistance = highResistance;
		
		cmd.attacker = cloneCombat.GetConvertUnit(attacker);
		cmd.vampireHealToAttacker = vampireHealToAttacker;
		cmd.reflectDamageToAttacker = new List<BDealDamageReflect>();
		foreach (BDealDamageReflect damageReflect in reflectDamageToAttacker) {
			cmd.reflectDamageToAttacker.Add(damageReflect.Clone());
		}
		
		cmd.bonusDamage = new List<BDealDamageBonus>();
		foreach (BDealDamageBonus bonusDamage in bonusDamage) {
			cmd.bonusDamage.Add(bonusDamage.Clone());
		}
		
		cmd.isDodgeCounter = isDodgeCounter;
		cmd.isCounter = isCounter;
		cmd.isImmuneToDamage = isImmuneToDamage;
		
		cmd.applyDamageToUnit = cloneCombat.GetConvertUnit(applyDamageToUnit);
		return cmd;
	}
}
