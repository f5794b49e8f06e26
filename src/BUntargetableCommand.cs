/*
 * Makes the target untargetable through a counter in its stats, raised on Apply and lowered on
 * Undo, so overlapping commands each add one and ending one leaves the others in place.
 */
using UnityEngine;

public class BUntargetableCommand : BBaseCommand
{
	public BUntargetableCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BUntargetableCommand c = new BUntargetableCommand();
		return c;
	}
	
	public override void Apply(BUnitModel target)
	{
		target.stats.untargetableCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start Untargetable", true);
	}
	
	public override void Undo(BUnitModel target)
	{		
		// Removes only this command's count, so another active untargetable command still keeps
		// the counter above zero.
		target.stats.untargetableCount--;
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End Inc Armor Untargetable", false);
	}

	public override bool IsBuff { get { return true; } }
	public override CommandBuffType BuffType { get { return CommandBuffType.Defense; } }

	public override void UpdateDebugInfo()
	{
		debugInfo = "Untargetable";
	}
}
