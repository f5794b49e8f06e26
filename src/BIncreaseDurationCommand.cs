/*
 * Buff command that lengthens the listed active skills by adding durationIncrease to each skill's
 * increaseDuration on Apply and subtracting it on Undo. Skills the unit lacks are logged and
 * skipped. Each call fires the matching trigger once, after the loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class BIncreaseDurationCommand : BBaseCommand
{
	/// <summary>
	/// The amount is in seconds, as the logs say, and is shown with one decimal.
	/// </summary>
	public float durationIncrease;
	/// <summary>
	/// Init never sets this list; callers fill it directly, and Clone copies it into a new list.
	/// </summary>
	public List<SkillCode> applyToSkills = new List<SkillCode>();

	public BIncreaseDurationCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseDurationCommand();
		undo.durationIncrease = durationIncrease;
		undo.applyToSkills = new List<SkillCode>();
		undo.applyToSkills.AddRange(applyToSkills);
		return undo;
	}

	public void Init(float durationIncrease)
	{
		this.durationIncrease = durationIncrease;
	}

	public override void Apply(BUnitModel target)
	{
		if (applyToSkills.Count == 0)
		{
			Debug.LogError("NYI");
		}
		foreach (var skillCode in applyToSkills)
		{
			var skill = target.GetActiveSkill(skillCode);
			if (skill == null)
			{
				target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")");
				continue;
			}
			// The value is additive: a skill at 2 with an increase of 1.5 ends at 3.5.
			skill.stats.increaseDuration += durationIncrease;
			target.CombatModel.DebugCmdMessage(this, target, "Inc duration " + skillCode + " " + durationIncrease + " seconds");

		}
		// The trigger fires even when no listed skill was found.
		target.TriggerProcessCommand(this);
	}

	public override void Undo(BUnitModel target)
	{
		if (applyToSkills.Count == 0)
		{
			Debug.LogError("NYI");
		}
		foreach (var skillCode in applyToSkills)
		{
			var skill = target.GetActiveSkill(skillCode);
			if (skill == null)
			{
				target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")");
				continue;
			}
			// Skills are looked up again, and only those still found are reduced by the same
			// amount.
			skill.stats.increaseDuration -= durationIncrease;
			target.CombatModel.DebugCmdMessage(this, target, "Dec duration " + skillCode + " " + durationIncrease + " seconds");
		}
		target.TriggerUndoCommand(this);
	}

	public override bool IsBuff { get	{ return true; } }
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.IncreaseSkillDuration", "Value", durationIncrease.ToString("0.0")); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Time; } }
	public override void UpdateDebugInfo()
	{
		debugInfo = ("Increase duration by " + durationIncrease.ToString("0.0") + " seconds");
	}
}
