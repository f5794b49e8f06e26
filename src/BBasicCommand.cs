/*
 * Carries a basic action type; when applied, it only hands itself to the target's command
 * processing and changes no stats.
 */
using UnityEngine;

public class BBasicCommand : BBaseCommand
{
	public BBasicActionType op;

	public BBasicCommand ()
	{
	}
	
	public void Init(BBasicActionType op)
	{
		this.op = op;
	}

	public override void Apply(BUnitModel target)
	{
		target.TriggerProcessCommand(this);
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BBasicCommand cmd = new BBasicCommand();
		cmd.op = op;
		return cmd;
	}
}
