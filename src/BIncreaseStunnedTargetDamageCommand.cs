/*
 * Buff command that adds stunDamageMultiplier to the unit's stat of the same name on Apply and
 * subtracts it on Undo. Each call fires the matching trigger after the change and logs the before
 * and after values as percents.
 */
using UnityEngine;

public class BIncreaseStunnedTargetDamageCommand : BBaseCommand
{
	public float stunDamageMultiplier;

	public BIncreaseStunnedTargetDamageCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseStunnedTargetDamageCommand();
		undo.stunDamageMultiplier = stunDamageMultiplier;
		return undo;
	}

	public void Init(float stunDamageMultiplier)
	{
		this.stunDamageMultiplier = stunDamageMultiplier;
	}

	public override void Apply(BUnitModel target)
	{
		var before = target.stats.stunDamageMultiplier;
		// This is additive: 0.5 plus 0.25 gives 0.75, which is logged as 50% => 75%.
		target.stats.stunDamageMultiplier += stunDamageMultiplier;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start Inc stunDamageMultiplier " + before.ToString("0%") + " => " + target.stats.stunDamageMultiplier.ToString("0%"));

	}

	public override void Undo(BUnitModel target)
	{
		var before = target.stats.stunDamageMultiplier;
		// Subtracting the same field value restores the stat, provided it was not changed between
		// Apply and Undo.
		target.stats.stunDamageMultiplier -= stunDamageMultiplier;
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End Inc stunDamageMultiplier " + before.ToString("0%") + " => " + target.stats.stunDamageMultiplier.ToString("0%"), false);
	}

	public override bool IsBuff { get	{ return true; } }
	/// <summary>
	/// The tooltip value renders as a percent, for example 0.25 -&gt; "25%".
	/// </summary>
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.IncreaseStunDamage", "Value", stunDamageMultiplier.ToString("0%")); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Attack; } }
	public override void UpdateDebugInfo()
	{
		debugInfo = ("Increase stunDamageMultiplier " + stunDamageMultiplier.ToString("0%"));
	}

}
