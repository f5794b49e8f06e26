/*
 * Sets the unit's guardWhenNextAllyAttacked flag, fires the process trigger and logs; as a plain
 * flag, repeated applies leave it true rather than counting up.
 */
using UnityEngine;

public class BGuardWhenNextAllyAttackedCommand : BBaseCommand {	
	public BGuardWhenNextAllyAttackedCommand() {
		
	}
	
	public override void Apply(BUnitModel target) {		
		target.stats.guardWhenNextAllyAttacked = true;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start GuardTarget (" + target.stats.guardTargetCount + ")", true);
	}

	public override void UpdateDebugInfo() {
		debugInfo = "GuardWhenNextAllyAttacked";
	}	

	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		BGuardWhenNextAllyAttackedCommand cmd = new BGuardWhenNextAllyAttackedCommand();
		return cmd;
	}
}
