/*
 * Raises the bonus-health percentage of selected active skills on a unit: Apply adds
 * increaseBonusHealthPercent to each listed skill's stats and Undo subtracts it, skipping codes
 * for which GetActiveSkill returns null. With an empty list Apply only logs an error and Undo does
 * nothing, so the pair still leaves every stat unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class BIncreaseBonusHealthPercentCommand : BBaseCommand {
    public float increaseBonusHealthPercent;
    /// <summary>
    /// Codes of the skills to change; Init keeps the caller's list, while Clone copies it.
    /// </summary>
    public List<SkillCode> skills = new List<SkillCode>();

    public BIncreaseBonusHealthPercentCommand() {
	}

    public override BBaseCommand Clone (BCombatModel cloneCombat) {
		BIncreaseBonusHealthPercentCommand cmd = new BIncreaseBonusHealthPercentCommand();
		cmd.increaseBonusHealthPercent = increaseBonusHealthPercent;
		cmd.skills = new List<SkillCode>();
		cmd.skills.AddRange(skills);
		return cmd;
	}

	/// <summary>
	/// The list is stored by reference, so later changes by the caller alter what Apply and Undo
	/// walk.
	/// </summary>
	public void Init(float increaseBonusHealthPercent, List<SkillCode> skills) {
		this.increaseBonusHealthPercent = increaseBonusHealthPercent;
		this.skills = skills;
	}

	public override void Apply(BUnitModel target) {
		float preValue = 0f;
		// The empty-list case changes no stats and fires no trigger.
		if (skills.Count == 0) {
			Debug.LogError("NYI");
		} else {
			target.CombatModel.DebugCmdMessage(this, target, "Start Inc bonus health " + increaseBonusHealthPercent.ToString("0%"), true);
			foreach (SkillCode skillCode in skills) {
				BSkillModel skill = target.GetActiveSkill(skillCode);
				if (skill == null) {
					target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + skillCode, true);
					continue;
				}
				// Read before the change for the log, e.g. 0.1 with an increase of 0.15 logs 10%
				// => 25%.
				preValue = skill.stats.increaseBonusHealthPercent;
				skill.stats.increaseBonusHealthPercent += increaseBonusHealthPercent;
				target.CombatModel.DebugCmdMessage(this, target, "Start Inc bonus health " + skillCode + " " + preValue.ToString("0%") + " => " + skill.stats.increaseBonusHealthPercent.ToString("0%"), true);
			}
			// The trigger fires once for the whole list, even when every code was skipped.
			target.TriggerProcessCommand(this);
		}
	}
	
	public override void Undo (BUnitModel target) {
		float preValue = 0f;
		if (skills.Count == 0) {
		} else {
            target.CombatModel.DebugCmdMessage(this, target, "End Inc bonus health ", true);
			foreach (SkillCode skillCode in skills) {
				BSkillModel skill = target.GetActiveSkill(skillCode);
				if (skill == null) {
					target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + skillCode, true);
					continue;
				}
                preValue = skill.stats.increaseBonusHealthPercent;
                // Takes each found skill back by the same amount, e.g. 25% to 10%.
                skill.stats.increaseBonusHealthPercent -= increaseBonusHealthPercent;
				target.CombatModel.DebugCmdMessage(this, target, "End Inc dodge Chance " + skillCode + " " + preValue.ToString("0%") + " => " + skill.stats.increaseBonusHealthPercent.ToString("0%"), true);
			}			
			// Like Apply, the undo trigger fires once for the whole list.
			target.TriggerUndoCommand(this);
		}
	}
	
	public override bool IsBuff {
		get {
			return true;
		}
	}

	public override string FormatBuff() {
		return Localization.Instance.GetFormatedText("Combat.Info.BonusHealth", "Value", increaseBonusHealthPercent.ToString("0%"));
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.Health;
		}
	}
	
	public override void UpdateDebugInfo() {
        debugInfo = "Increase bonus health " + increaseBonusHealthPercent.ToString("0%");
	}
}
