/*
 * Deals damage over time. Each turn, OnTurnApply computes one hit from the skill's setting, runs
 * it through the attacker's and the target's damage formulas, applies it, then adds the attacker's
 * flat and per-type bonus damage spread over the repeat count. Each turn's main damage is appended
 * to a list that is read by index, and the current turn's bonus hits are kept as records. Clone
 * remaps the attacker and skill into a cloned combat.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Record of one bonus hit dealt during a DOT turn, pairing its damage type with the amount
/// applied.
/// </summary>
public class BDOTCommandBonusDamage
{
	public DamageType damageType;
	public int damageAmount;

	public BDOTCommandBonusDamage(DamageType damageType, int damageAmount)
	{
		this.damageType = damageType;
		this.damageAmount = damageAmount;
	}

	public BDOTCommandBonusDamage Clone()
	{
		BDOTCommandBonusDamage clone = new BDOTCommandBonusDamage(this.damageType, this.damageAmount);
		return clone;
	}
}

public class BDOTCommand : BRepeatTurnsCommand
{
	public DamageType damageType;
	public BUnitModel attacker;
	public BSkillModel skill;
	public bool start = true;
	/// <summary>
	/// Holds one entry per processed turn, including a zero for turns blocked by immunity.
	/// GetCurrentDamageAmount reads it at the base class's read index.
	/// </summary>
	public List<int> damage = new List<int>();
	public List<BDOTCommandBonusDamage> bonusDamageList = new List<BDOTCommandBonusDamage>();

	public BDOTCommand ()
	{
	}

	public void Init(BSkillModel skill, BUnitModel attacker, DamageType damageType)
	{
		this.skill = skill;
		this.attacker = attacker;
		this.damageType = damageType;
	}

	public int GetCurrentDamageAmount()
	{
		return damage[base.readIndex];
	}

	public override void OnTurnApply(BUnitModel target)
	{
		// Only the current turn's bonus hits are kept, so records from earlier turns are dropped
		// here.
		this.bonusDamageList.Clear();
		float dmg = CalcFieldValue(this.skill, effect.mainSkillSetting);

		// Notify Log.
		dmg = PvpSyncUtil.FixFloat(dmg);
		target.CombatModel.DebugCmdMessage(this, target, "DOT Start, dmg:"+dmg.ToString("N2"), true);

		dmg = PvpSyncUtil.FixFloat(dmg);
		target.CombatModel.DebugCmdMessage(this, target, "DOT CalcAttackerDamage(), dmg:"+dmg.ToString("N2"), true);

		dmg = attacker.stats.CalcAttackerDamage(this.skill, dmg, target, 1f);

		bool isCritical;
		// The resistance used here is the attacker's penetration for this damage type plus any
		// penetration parameter on the skill's effect.
		float targetResistance = this.attacker.stats.penetration.GetRes(this.damageType) + CalcFieldParamValue(this.skill, this.effect, EffectModelParamType.Penetration);
		dmg = target.CalcDamage(dmg, this.attacker.level, target.level, this.attacker.stats.attack, target.stats.defense, this.damageType, out isCritical, targetResistance);
		
		// Notify Log.
		dmg = PvpSyncUtil.FixFloat(dmg);
		target.CombatModel.DebugCmdMessage(this, target, "DOT CalcDamage(), dmg:"+dmg.ToString("N2"), true);
		
		//apply if target has receiveMoreDamagePercent
		if(target.stats.receiveMoreDamagePercent > 0)
		{
			// For example, 100 damage with receiveMoreDamagePercent 0.2 adds 20, giving 120.
			float reDamage = dmg * target.stats.receiveMoreDamagePercent;
			dmg += reDamage;
			
			// Notify Log.
			dmg = PvpSyncUtil.FixFloat(dmg);
			target.CombatModel.DebugCmdMessage(this, target, "DOT receiveMoreDamagePercent("+ target.stats.receiveMoreDamagePercent.ToString("0.0%") +"), dmg:"+dmg.ToString("N2"), true);
		}
		
		// Rounds up and never goes below 1 before the immunity check: 0.3 becomes 1, and 12.1
		// becomes 13.
		int damageAmounts = Mathf.Max(1, Mathf.CeilToInt(dmg));
		
		//damage is 0 if immune
		if((int)target.stats.immuneToDamageCount > 0)
		{
			target.stats.immuneToDamageCount--;
			
			damageAmounts = 0;
			this.damage.Add(damageAmounts);

			target.ApplyDamage(this.attacker, this.skill, damageType, damageAmounts, BApplyDamageType.DOT);
			target.TriggerProcessCommand(this);
			return;
		}
		
		this.damage.Add(damageAmounts);

		target.ApplyDamage(this.attacker, this.skill, this.damageType, damageAmounts, BApplyDamageType.DOT);

		// Bonus damage.
		int attacekrBonusDamage = Mathf.CeilToInt(attacker.stats.damageBonus/this.repeatCount);
		if(attacekrBonusDamage > 0)
		{
			target.CombatModel.DebugCmdMessage(this, target, "DOT statsBonusDamage:"+attacekrBonusDamage.ToString("N0"), true);

			this.bonusDamageList.Add(new BDOTCommandBonusDamage(this.damageType, attacekrBonusDamage));
			target.ApplyDamage(this.attacker, this.skill, this.damageType, attacekrBonusDamage, BApplyDamageType.Bonus);
		}

		// Bonus damage by type.
		foreach(BUnitModelStatsBonusDamage eachBonus in this.attacker.stats.bonusDamageList)
		{
			// Each typed bonus is also spread over the turns, then run through the target's damage
			// formula using only the attacker's penetration for that type. Results of 0 or less
			// are skipped.
			int eachBonusDamage = Mathf.CeilToInt(eachBonus.amount/this.repeatCount);
			bool eachIsCritical;
			float eachTargetResistance = this.attacker.stats.penetration.GetRes(eachBonus.damageType);
			eachBonusDamage = Mathf.CeilToInt(target.CalcDamage(eachBonusDamage, this.attacker.level, target.level, this.attacker.stats.attack, target.stats.defense, eachBonus.damageType, out eachIsCritical, eachTargetResistance));
			if(eachBonusDamage <= 0){
				continue;
			}

			target.CombatModel.DebugCmdMessage(this, target, "DOT bonusDmg:"+eachBonusDamage+" "+eachBonus.damageType, true);

			// Bonus damage list.
			this.bonusDamageList.Add(new BDOTCommandBonusDamage(eachBonus.damageType, eachBonusDamage));

			// Bonus damage.
			target.ApplyDamage(this.attacker, this.skill, eachBonus.damageType, eachBonusDamage, BApplyDamageType.Bonus);
		}

		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "DOT "+damageAmounts+" "+ this.damageType + " damage", true);
	}

	public override void Undo(BUnitModel target)
	{
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End DOT", false);
	}
	
	public override bool CanCure 
	{
		get{return true;}
	}

	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BDOTCommand cmd = new BDOTCommand();
		this.CloneInto(cmd, cloneCombat);
		cmd.start = this.start;
		cmd.damageType = this.damageType;
		cmd.damage = new List<int>();
		cmd.damage.AddRange(this.damage);
		// The attacker and skill are swapped for their counterparts in the cloned combat, so the
		// copy refers to that combat's units.
		cmd.attacker = cloneCombat.GetConvertUnit(this.attacker);
		cmd.bonusDamageList = new List<BDOTCommandBonusDamage>();
		cmd.skill = cloneCombat.GetConvertSkill(this.skill);
		foreach(BDOTCommandBonusDamage eachBonusRecord in this.bonusDamageList)
		{
			cmd.bonusDamageList.Add(eachBonusRecord.Clone());
		}
		return cmd;
	}
}
