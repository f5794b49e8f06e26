/*
 * Buff command that adds increaseTrueDamageChance to the unit's trueDamageChance on Apply and
 * subtracts it on Undo. Each call fires the matching trigger after the change, then logs the
 * before and after values as percents.
 */
using UnityEngine;

public class BIncreaseTrueDamageChanceCommand : BBaseCommand
{
	public float increaseTrueDamageChance;

	public BIncreaseTrueDamageChanceCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseTrueDamageChanceCommand();
		undo.increaseTrueDamageChance = increaseTrueDamageChance;
		return undo;
	}

	public void Init(float increaseTrueDamageChance)
	{
		this.increaseTrueDamageChance = increaseTrueDamageChance;
	}

	public override void Apply(BUnitModel target)
	{
		var before = target.stats.trueDamageChance;
		// The chance is a fraction: 0.05 plus 0.1 gives 0.15, which is logged as 5% => 15%.
		target.stats.trueDamageChance += increaseTrueDamageChance;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target,"Start Inc True Damage Chance " + before.ToString("0%") + " => " + target.stats.trueDamageChance.ToString("0%"));
	}

	public override void Undo(BUnitModel target)
	{
		var before = target.stats.trueDamageChance;
		// The same stored amount is removed, so Undo restores the value Apply started from.
		target.stats.trueDamageChance -= increaseTrueDamageChance;
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target,"End Inc True Damage Chance " + before.ToString("0%") + " => " + target.stats.trueDamageChance.ToString("0%"), false);
	}

	public override bool IsBuff { get	{ return true; } }
	/// <summary>
	/// The tooltip shows the increase only, not the resulting chance, for example "10%".
	/// </summary>
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.IncreaseTrueDamageChance", "Value", increaseTrueDamageChance.ToString("0%")); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Attack; } }
	public override void UpdateDebugInfo()
	{
		debugInfo = ("Increase True Damage Chance by " + increaseTrueDamageChance.ToString("0%"));
	}

}
