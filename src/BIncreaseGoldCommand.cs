/*
 * Buff command that adds goldIncreasePercent to the target's team gold multiplier and fires the
 * process trigger.
 */
using UnityEngine;

public class BIncreaseGoldCommand : BBaseCommand
{
	public float goldIncreasePercent;

	public BIncreaseGoldCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseGoldCommand();
		undo.goldIncreasePercent = goldIncreasePercent;
		return undo;
	}

	public void Init(float goldIncreasePercent)
	{
		this.goldIncreasePercent = goldIncreasePercent;
	}

	public override void Apply(BUnitModel target)
	{
		// The change goes to the team, not the unit, and adds to whatever the multiplier already
		// holds; 0.25 is logged as 25%.
		target.team.goldMultiplier += goldIncreasePercent;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target,"Increase Gold Percent " +	goldIncreasePercent.ToString("0%"));
	}
}
