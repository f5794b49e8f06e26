/*
 * Buff command that raises healing received, either as a fraction or as flat HP, depending on
 * isPercent. Apply adds extraHealHP to the matching stat and Undo subtracts it from the same stat.
 * Each call fires its trigger before logging the before and after values.
 */
using UnityEngine;

public class BIncreaseHealEffectCommand : BBaseCommand
{
	/// <summary>
	/// Despite the name, this holds a fraction (0.2 = 20%) when isPercent is true and flat HP
	/// otherwise.
	/// </summary>
	public float extraHealHP;
	public bool isPercent;

	public BIncreaseHealEffectCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseHealEffectCommand();
		undo.extraHealHP = extraHealHP;
		undo.isPercent = isPercent;
		return undo;
	}

	public void Init(float extraHealHP, bool isPercent)
	{
		this.extraHealHP = extraHealHP;
		this.isPercent = isPercent;
	}

	public override void Apply(BUnitModel target)
	{
		// isPercent picks the stat; Undo picks the same one, so it must not change between the two
		// calls.
		if (isPercent)
		{
			var before = target.stats.extraHealPercent;
			// Example: 0.1 plus 0.2 gives 0.3, which is logged as 10% => 30%.
			target.stats.extraHealPercent += extraHealHP;
			target.TriggerProcessCommand(this);
			target.CombatModel.DebugCmdMessage(this, target, "Start Inc extraHealHP " + before.ToString("0%") + " => " + target.stats.extraHealPercent.ToString("0%"));
		}
		else
		{
			var before = target.stats.extraHealHP;
			// The flat path adds whole HP, for example 5 => 20 for an extraHealHP of 15.
			target.stats.extraHealHP += extraHealHP;
			target.TriggerProcessCommand(this);
			target.CombatModel.DebugCmdMessage(this, target, "Start Inc extraHealHP " + before.ToString("0") + " => " + target.stats.extraHealHP.ToString("0"));
		}
	}

	public override void Undo(BUnitModel target)
	{
		if (isPercent)
		{
			var before = target.stats.extraHealPercent;
			// This removes exactly what the percent branch of Apply added.
			target.stats.extraHealPercent -= extraHealHP;
			target.TriggerUndoCommand(this);
			target.CombatModel.DebugCmdMessage(this, target, "End Inc extraHealHP" + before.ToString("0%") + " => " + target.stats.extraHealPercent.ToString("0%"), false);
		}
		else
		{
			var before = target.stats.extraHealHP;
			// This removes exactly what the flat branch of Apply added.
			target.stats.extraHealHP -= extraHealHP;
			target.TriggerUndoCommand(this);
			target.CombatModel.DebugCmdMessage(this, target, "End Inc extraHealHP" + before.ToString("0") + " => " + target.stats.extraHealHP.ToString("0"), false);
			
		}
	}

	public override bool IsBuff { get	{ return true; } }
	/// <summary>
	/// The format follows isPercent: 0.2 -&gt; "20%", 150 -&gt; "150".
	/// </summary>
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.ExtraHealHP", "Value", extraHealHP.ToString(isPercent ? "0%" : "N0")); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Health; } }
	public override void UpdateDebugInfo()
	{
		if (isPercent)
		{
			debugInfo = ("Increase heal effects +" + extraHealHP.ToString("0%") + " hp");
		}
		else
		{
			debugInfo = ("Increase heal effects +" + extraHealHP.ToString("0") + " hp");
		}
		
	}
}
