/*
 * Makes a unit immune to stuns through a stats counter: Apply increments immuneToStunnedCount and
 * Undo decrements it, each firing the matching trigger and logging the count.
 */
using UnityEngine;

public class BImmuneToStunnedCommand : BBaseCommand {	
	public BImmuneToStunnedCommand() {
		
	}
	
	public override void Apply(BUnitModel target) {		
		// A counter lets overlapping immunities end independently; two applies and one undo leave
		// 1.
		target.stats.immuneToStunnedCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start ImmuneToStunned (" + target.stats.immuneToStunnedCount + ")", true);
	}

	public override void Undo(BUnitModel target) {
		target.stats.immuneToStunnedCount--;
		target.TriggerUndoCommand(this);
		
		target.CombatModel.DebugCmdMessage(this, target, "End ImmuneToStunned(" + target.stats.immuneToStunnedCount + ")", true);
	}

	public override void UpdateDebugInfo() {
		debugInfo = "ImmuneToStunned";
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
	
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		BImmuneToStunnedCommand cmd = new BImmuneToStunnedCommand();
		return cmd;
	}
}
