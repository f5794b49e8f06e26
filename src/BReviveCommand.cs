/*
 * Revives the target with the set number of hit points and then raises the process trigger.
 */
using UnityEngine;

public class BReviveCommand : BBaseCommand
{
	public int hp;
	
	public BReviveCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BReviveCommand c = new BReviveCommand();
		c.hp = hp;
		return c;
	}
	
	public void Init(int hp)
	{
		this.hp = hp;
	}
	
	public override void Apply(BUnitModel target)
	{
		target.Revive (hp);
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Revive " + hp, true);
	}
}
