/*
 * Holds a unit in the guard-target state through a stats counter: Apply increments
 * guardTargetCount and Undo decrements it, each firing the matching trigger and logging the count.
 */
using UnityEngine;

public class BGuardTargetCommand : BBaseCommand {	
	public BGuardTargetCommand() {
		
	}
	
	public override void Apply(BUnitModel target) {		
		// Counting lets overlapping guards end independently; two applies and one undo leave 1.
		target.stats.guardTargetCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start GuardTarget (" + target.stats.guardTargetCount + ")", true);
	}

	public override void Undo(BUnitModel target) {
		target.stats.guardTargetCount--;
		target.TriggerUndoCommand(this);
		
		target.CombatModel.DebugCmdMessage(this, target, "End GuardTarget (" + target.stats.guardTargetCount + ")", true);
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "GuardTarget ";
	}
	
	public override bool IsBuff {
		get {
			return true;
		}
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.Defense;
		}
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		BGuardTargetCommand cmd = new BGuardTargetCommand();
		return cmd;
	}
}
