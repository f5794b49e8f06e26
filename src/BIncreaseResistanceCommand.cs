/*
 * Buff command that raises the unit's resistance for one damage type by resIncrease. Apply adds
 * the amount through AddRes and Undo adds its negation. Each call fires the matching trigger, then
 * logs the resulting resistance for every type that GetDamageTypes returns for resType.
 */
using UnityEngine;

public class BIncreaseResistanceCommand : BBaseCommand
{
	public float resIncrease;
	public DamageType resType;

	public BIncreaseResistanceCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseResistanceCommand();
		undo.resIncrease = resIncrease;
		undo.resType = resType;
		return undo;
	}

	public void Init(DamageType resType, float resIncrease)
	{
		this.resType = resType;
		this.resIncrease = resIncrease;
	}

	public override void Apply(BUnitModel target)
	{
		var types = DamageTypeUtil.GetDamageTypes(resType);
		// AddRes receives resType as given; the expanded list only drives the log lines.
		target.stats.resistance.AddRes(resType, resIncrease);
		target.TriggerProcessCommand(this);
		foreach (var type in types)
		{
			// The logged value is the total resistance after the change, for example 35% after
			// adding 0.1 to 0.25.
			target.CombatModel.DebugCmdMessage(this, target, "Start Inc Res " + type + ": " + target.stats.resistance.GetRes(type).ToString("0%"));			
		}
		
	}

	public override void Undo(BUnitModel target)
	{
		// The negated amount undoes Apply's AddRes on the same resType.
		target.stats.resistance.AddRes(resType, -resIncrease);
		var types = DamageTypeUtil.GetDamageTypes(resType);
		target.TriggerUndoCommand(this);
		foreach (var type in types)
		{
			target.CombatModel.DebugCmdMessage(this, target, "End Inc Res " + type + ": " + target.stats.resistance.GetRes(type).ToString("0%"));			
		}
	}

	public override bool IsBuff { get	{ return true; } }
	/// <summary>
	/// Two placeholders are filled in order: the percent amount and the formatted damage type.
	/// </summary>
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.IncreaseResistance", new string[]{"Value", "DamageType"}, new string[]{resIncrease.ToString("0%"), DamageTypeUtil.CombatFormat(resType)} ); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Defense; } }
	public override void UpdateDebugInfo()
	{
		debugInfo = ("Increase armor by " + resIncrease.ToString("0%"));
	}
}
