/*
 * Counts soul-skill disables on the unit itself rather than in its stats: Apply increments
 * disableSoulSkillCount and Undo decrements it, so overlapping commands end independently, and
 * each call fires the matching trigger and logs.
 */
using UnityEngine;

public class BDisableSoulSkillCommand : BBaseCommand {
	public BDisableSoulSkillCommand() {
		
	}
	
	public override void Apply(BUnitModel target) {		
		target.disableSoulSkillCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start disableHealTargetCount (" + target.disableSoulSkillCount + ")", true);
	}

	public override void Undo(BUnitModel target) {
		target.disableSoulSkillCount--;
		target.TriggerUndoCommand(this);
		
		target.CombatModel.DebugCmdMessage(this, target, "End disableHealTargetCount (" + target.disableSoulSkillCount + ")", true);
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "disableHealTargetCount";
	}
	
	/// <summary>
	/// Reported as not a buff, unlike the guard and immunity counters, which return true.
	/// </summary>
	public override bool IsBuff {
		get {
			return false;
		}
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.None;
		}
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		BDisableSoulSkillCommand cmd = new BDisableSoulSkillCommand();
		return cmd;
	}
}
