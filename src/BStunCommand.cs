/*
 * Stuns the target by raising its stun counter on Apply and lowering it on Undo. A counter is used
 * so that overlapping stuns each add one, and ending one of them leaves the others counted.
 */
using UnityEngine;

public class BStunCommand : BBaseCommand
{
	public BStunType stunType;
	
	public BStunCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BStunCommand c = new BStunCommand();
		c.stunType = stunType;
		return c;
	}
	
	public void Init(BStunType stunType)
	{
		this.stunType = stunType;
	}
	
	public override void Apply(BUnitModel target)
	{
		target.stunCount++;
		target.TriggerProcessCommand(this);
		// The logged count is the value after the increment, e.g. 2 when a second stun overlaps.
		target.CombatModel.DebugCmdMessage(this, target, "Start Stun (" + target.stunCount + ")" + stunType, true);
	}
	
	public override void Undo(BUnitModel target)
	{
		target.stunCount--;
		target.TriggerUndoCommand (this);
		target.CombatModel.DebugCmdMessage(this, target, "End Stun (" + target.stunCount + ")" + stunType, true);
	}
	
	public override void UpdateDebugInfo()
	{
		debugInfo = "Stun";
	}
	
	public override bool IsDebuff { get { return true; } }
	public override CommandBuffType BuffType { get { return CommandBuffType.None; } }
}
