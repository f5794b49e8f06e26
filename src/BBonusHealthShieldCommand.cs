/*
 * Gives the target a bonus HP shield of a set amount on Apply and logs it. With no Undo override,
 * undoing through the base class does nothing to the shield.
 */
using UnityEngine;

public class BBonusHealthShieldCommand : BBaseCommand
{
	public int hpAmount;
	
	public BBonusHealthShieldCommand ()
	{
	}
	
	public void Init(int hpAmount)
	{
		this.hpAmount = hpAmount;
	}
	
	public override void Apply (BUnitModel target)
	{
		target.BonusHealthSheild(hpAmount);
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Bonus Health (Shield) "+hpAmount +" hp", true);
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BBonusHealthShieldCommand cmd = new BBonusHealthShieldCommand();
		cmd.hpAmount = this.hpAmount;

		return cmd;
	}
}
