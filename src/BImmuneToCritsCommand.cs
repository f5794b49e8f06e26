/*
 * Makes a unit immune to critical hits through a stats counter: Apply increments
 * immuneToCritsCount and Undo decrements it, each firing the matching trigger and logging the
 * count.
 */
using UnityEngine;

public class BImmuneToCritsCommand : BBaseCommand {	
	public BImmuneToCritsCommand() {
		
	}
	
	public override void Apply(BUnitModel target) {		
		// A counter lets overlapping immunities end independently; two applies and one undo leave
		// 1.
		target.stats.immuneToCritsCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start ImmuneToCrits (" + target.stats.immuneToCritsCount + ")", true);
	}

	public override void Undo(BUnitModel target) {
		target.stats.immuneToCritsCount--;
		target.TriggerUndoCommand(this);
		
		target.CombatModel.DebugCmdMessage(this, target, "End ImmuneToCrits(" + target.stats.immuneToCritsCount + ")", true);
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "ImmuneToCrits";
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
		BImmuneToCritsCommand cmd = new BImmuneToCritsCommand();
		return cmd;
	}
}
