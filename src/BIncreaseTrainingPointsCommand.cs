/*
 * Buff command that adds tpIncreasePercent to the target's team training-point multiplier and
 * fires the process trigger.
 */
using UnityEngine;

public class BIncreaseTrainingPointsCommand : BBaseCommand
{
	public float tpIncreasePercent;

	public BIncreaseTrainingPointsCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseTrainingPointsCommand();
		undo.tpIncreasePercent = tpIncreasePercent;
		return undo;
	}

	public void Init(float tpIncreasePercent)
	{
		this.tpIncreasePercent = tpIncreasePercent;
	}

	public override void Apply(BUnitModel target)
	{
		// The change goes to the team rather than the unit, and adds to the current value; 0.1 is
		// logged as 10%.
		target.team.tpMultiplier += tpIncreasePercent;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Increase TP Percent " + tpIncreasePercent.ToString("0%"));
	}
}
