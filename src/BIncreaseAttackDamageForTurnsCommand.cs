/*
 * Buff command that registers itself with a unit's stats as an attack-damage increase tied to a
 * number of attacks, then fires the unit's process trigger. Init sets the attack count and percent
 * before Apply runs. Undo fires only the undo trigger and leaves the stats untouched.
 */
using UnityEngine;

public class BIncreaseAttackDamageForTurnsCommand : BBaseCommand
{
	public int numberOfAttacks;
	public float increaseDamagePercent;

	public BIncreaseAttackDamageForTurnsCommand()
	{

	}

	public void Init(int numberOfAttacks, float increaseDamagePercent)
	{
		this.numberOfAttacks = numberOfAttacks;
		this.increaseDamagePercent = increaseDamagePercent;
	}

	public override void Apply(BUnitModel target)
	{
		// The command object itself is handed to the stats, not copies of its two values.
		target.stats.AddIncreaseDamageForAttacks(this);
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start BIncreaseDamageForAttacksCommand (" + target.stats.immuneToCritsCount + ")");
	}

	public override void Undo(BUnitModel target)
	{
		target.TriggerUndoCommand(this);
	}

	public override void UpdateDebugInfo()
	{
		debugInfo = "BIncreaseDamageForAttacksCommand";
	}

	public override bool IsBuff { get { return true; } }
	public override CommandBuffType BuffType { get { return CommandBuffType.Attack; } }

	/// <summary>
	/// The clone copies only the two values and holds no reference to any unit or combat.
	/// </summary>
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		return new BIncreaseAttackDamageForTurnsCommand()
		{
			numberOfAttacks = numberOfAttacks,
			increaseDamagePercent = increaseDamagePercent
		};
	}

}
