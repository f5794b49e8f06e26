/*
 * Buff command that raises the unit's penetration for one damage type by resIncrease. Apply adds
 * the amount through AddRes and Undo adds its negation, so the pair cancels. Each call fires the
 * matching trigger, then logs one line for each type that GetDamageTypes returns for resType.
 */
using UnityEngine;

public class BIncreasePenetrationCommand : BBaseCommand
{
	public float resIncrease;
	public DamageType resType;

	public BIncreasePenetrationCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreasePenetrationCommand();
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
		// The expanded types are used only for logging; AddRes receives the original resType.
		var types = DamageTypeUtil.GetDamageTypes(resType);
		target.stats.penetration.AddRes(resType, resIncrease);
		target.TriggerProcessCommand(this);
		foreach (var type in types)
		{
			target.CombatModel.DebugCmdMessage(this, target, "Start Inc penetration " + type + ": " + target.stats.resistance.GetRes(type).ToString("0%"));
		}
		
	}

	public override void Undo(BUnitModel target)
	{
		// Adding the negated amount reverses Apply without a separate remove call.
		target.stats.penetration.AddRes(resType, -resIncrease);
		var types = DamageTypeUtil.GetDamageTypes(resType);
		target.TriggerUndoCommand(this);
		foreach (var type in types)
		{
			target.CombatModel.DebugCmdMessage(this, target, "End Inc penetration " + type + ": " + target.stats.resistance.GetRes(type).ToString("0%"));
		}
	}

	public override bool IsBuff { get	{ return true; } }
	/// <summary>
	/// Two placeholders are filled in order: the percent amount and the formatted damage type.
	/// </summary>
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.IncreasePenetration", new string[]{"Value", "DamageType"}, new string[]{resIncrease.ToString("0%"), DamageTypeUtil.CombatFormat(resType)} ); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Defense; } }
	public override void UpdateDebugInfo()
	{
		debugInfo = ("Increase penetration by " + resIncrease.ToString("0%"));
	}
}
