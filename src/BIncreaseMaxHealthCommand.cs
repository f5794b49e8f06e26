/*
 * Buff command that raises a unit's max HP and current HP by the same whole number, then fires the
 * process trigger.
 */
using UnityEngine;

public class BIncreaseMaxHealthCommand : BBaseCommand
{
	public int extraHealth;

	public BIncreaseMaxHealthCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseMaxHealthCommand();
		undo.extraHealth = extraHealth;
		return undo;
	}

	public void Init(int extraHealth)
	{
		this.extraHealth = extraHealth;
	}

	public override void Apply(BUnitModel target)
	{
		target.stats.maxHP += extraHealth;
		// Current HP rises by the same amount, so the missing health is unchanged: 80/100 plus 20
		// gives 100/120.
		target.hp += extraHealth;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Increase max hp +" + extraHealth + " hp");
	}
}
