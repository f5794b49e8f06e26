/*
 * Raises attack in one of two modes chosen by whether applyToSkills is empty. With no codes, Apply
 * adds attackIncrease, boosted by the skill's increaseAttackEffect, to the unit's flat attack.
 * Otherwise it adds attackIncrease to increaseAttackEffect on each listed active skill of the
 * target. Undo takes the same branch and subtracts the same amount, skipping codes for which
 * GetActiveSkill returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BIncreaseAttackCommand : BBaseCommand {
	public float attackIncrease;
	/// <summary>
	/// An empty list selects the flat-attack mode; Init keeps the caller's list, while Clone copies
	/// it.
	/// </summary>
	public List<SkillCode> applyToSkills;

	public BSkillModel skill;

	public BIncreaseAttackCommand() {

	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		BIncreaseAttackCommand cmd = new BIncreaseAttackCommand();
		cmd.attackIncrease = attackIncrease;
		cmd.applyToSkills = new List<SkillCode>();
		cmd.applyToSkills.AddRange(applyToSkills);
		cmd.skill = cloneCombat.GetConvertSkill(skill);
		return cmd;
	}

	public void Init(BSkillModel skill, float attackIncrease, List<SkillCode> applyToSkills) {
        this.skill = skill;
        this.attackIncrease = attackIncrease;
		this.applyToSkills = applyToSkills;
	}

	public override void Apply(BUnitModel target) {
		if (applyToSkills.Count == 0) {
			float preValue = target.stats.attack;

			// For example attackIncrease 100 with increaseAttackEffect 0.2 gives 20 extra.
			float skillExtraDamage = attackIncrease * skill.stats.increaseAttackEffect;
			if (skillExtraDamage > 0) {
				Debug.Log("Apply attack inc: " + attackIncrease + "+" + skillExtraDamage);
			}
			// The boosted value is written back into the field, so attack grows by 120 and Undo
			// later subtracts that same 120.
			attackIncrease += skillExtraDamage;

            target.stats.attack += attackIncrease;

            target.TriggerProcessCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "Start Inc attack " + preValue.ToString("0") 
                + " => " + target.stats.attack.ToString("0"), true);
        } else {
            target.CombatModel.DebugCmdMessage(this, target, "Start Inc attack " + attackIncrease.ToString("0%"), true);

			// In this mode attackIncrease is a fraction added to each skill's
			// increaseAttackEffect, the multiplier the flat mode reads above.
			foreach (SkillCode skillCode in applyToSkills) {
                BSkillModel skill = target.GetActiveSkill(skillCode);
                // A code with no active skill on the target is logged and skipped, while the
                // remaining codes still change.
                if (skill == null) {
                    target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + skillCode, true);
                    continue;
                }
				skill.stats.increaseAttackEffect += attackIncrease;
                target.CombatModel.DebugCmdMessage(this, target, " Inc " + skillCode 
                    + " " + skill.stats.increaseAttackEffect.ToString("0%"), true);
            }

            target.TriggerProcessCommand(this);
        }		
	}

	public override void Undo(BUnitModel target) {
		if (applyToSkills.Count == 0) {
			float preValue = target.stats.attack;

			// Subtracts the field as Apply left it, including any skill bonus added there.
			target.stats.attack -= attackIncrease;

			target.TriggerUndoCommand(this);

	        target.CombatModel.DebugCmdMessage(this, target, "End Inc attack " + preValue.ToString("0") 
				+ " => " + target.stats.attack.ToString("0"), false);
		} else {
            target.CombatModel.DebugCmdMessage(this, target, "End Inc attack " + attackIncrease.ToString("0%"), true);

			foreach (SkillCode skillCode in applyToSkills) {
				BSkillModel skill = target.GetActiveSkill(skillCode);
				if (skill == null) {
					target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + skillCode, true);
					continue;
				}
				// Removes exactly what Apply added to each skill still found.
				skill.stats.increaseAttackEffect -= attackIncrease;
				target.CombatModel.DebugCmdMessage(this, target, " Dec " + skillCode 
					+ " " + skill.stats.increaseAttackEffect.ToString("0%"), true);
			}

			target.TriggerUndoCommand(this);
		}
	}

	public override bool IsBuff {
		get {
			return true;
		}
	}

	public override string FormatBuff() {
		// Shows the value with digit grouping and no decimals.
		return Localization.Instance.GetFormatedText("Combat.Info.IncreaseAttack", "Value", attackIncrease.ToString("N0"));
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.Attack;
		}
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "Increase attack by " + attackIncrease.ToString("0");
	}
}
