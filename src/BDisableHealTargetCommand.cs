/*
 * Holds a unit in the disable-heal-target state through a stats counter: Apply increments it and
 * Undo decrements it, each firing the matching trigger and a debug line.
 */
using UnityEngine;

public class BDisableHealTargetCommand : BBaseCommand {	
	public BDisableHealTargetCommand() {
		
	}
	
	public override void Apply(BUnitModel target) {		
		// A counter lets overlapping commands end independently; two applies and one undo leave 1.
		target.stats.disableHealTargetCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start DisableHealTarget(" + target.stats.disableHealTargetCount + ")", true);
	}

	public override void Undo(BUnitModel target) {
		target.stats.disableHealTargetCount--;
		target.TriggerUndoCommand(this);
		
		target.CombatModel.DebugCmdMessage(this, target, "End DisableHealTarget(" + target.stats.disableHealTargetCount + ")", true);
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "DisableHealTarget";
	}
	
	public override bool IsBuff {
		get {
			return true;
		}
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.None;
		}
	}
	
	/// <summary>
	/// The command has no fields, so a fresh instance is a complete copy.
	/// </summary>
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		BDisableHealTargetCommand cmd = new BDisableHealTargetCommand();
		return cmd;
	}
}
