/*
 * Buff command that raises dodge chance, either on the unit's stats or on the increaseDodgeChance
 * of each listed active skill. Apply adds dodgeChanceIncrease and Undo subtracts it along the same
 * branch. Each call fires the matching trigger once, after its stat changes, and logs before and
 * after values as percents.
 */
using UnityEngine;
using System.Collections.Generic;

public class BIncreaseDodgeChanceCommand : BBaseCommand
{
	public float dodgeChanceIncrease;
	/// <summary>
	/// An empty list selects the unit-wide path; Init replaces this default list with the caller's
	/// own list.
	/// </summary>
	public List<SkillCode> skills = new List<SkillCode>();

	public BIncreaseDodgeChanceCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseDodgeChanceCommand();
		undo.dodgeChanceIncrease = dodgeChanceIncrease;
		undo.skills = new List<SkillCode>();
		undo.skills.AddRange(skills);
		return undo;
	}

	public void Init(float dodgeChanceIncrease, List<SkillCode> skills)
	{
		this.dodgeChanceIncrease = dodgeChanceIncrease;
		this.skills = skills;
	}

	public override void Apply(BUnitModel target)
	{
		float before = 0;
		if (skills.Count == 0)
		{ 
			before = target.stats.dodgeChance;
			// Example: 0.10 plus 0.05 gives 0.15, which is logged as 10% => 15%.
			target.stats.dodgeChance += dodgeChanceIncrease;
			target.TriggerProcessCommand(this);
			target.CombatModel.DebugCmdMessage(this, target, "Start Inc dodge Chance " + before.ToString("0%") + " => " + target.stats.dodgeChance.ToString("0%"));
		}
		else
		{
			// This logs the unit's dodge chance, which this branch does not change.
			target.CombatModel.DebugCmdMessage(this, target, "Start Inc dodge Chance " + target.stats.dodgeChance.ToString("0%"));
			foreach (var code in skills)
			{
				// Codes the unit has no active skill for are logged and skipped.
				var skill = target.GetActiveSkill(code);
				if (skill == null)
				{
					target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + code);
					continue;
				}
				before = skill.stats.increaseDodgeChance;
				skill.stats.increaseDodgeChance += dodgeChanceIncrease;
				target.CombatModel.DebugCmdMessage(this, target, "Start Inc dodge Chance " + code + " " + before.ToString("0%") + " => " + skill.stats.increaseDodgeChance.ToString("0%"));

			}
			// The trigger fires once after all listed skills are processed, including when none
			// were found.
			target.TriggerProcessCommand(this);
		}
	}

	public override void Undo(BUnitModel target)
	{
		float before = 0;
		if (skills.Count == 0)
		{
			// The unit value is restored by subtracting the same amount Apply added.
			before = target.stats.dodgeChance;
			target.stats.dodgeChance -= dodgeChanceIncrease;
			target.TriggerUndoCommand(this);
			target.CombatModel.DebugCmdMessage(this, target,"End Inc dodge Chance " + before.ToString("0%") + " => " + target.stats.dodgeChance.ToString("0%"));	
		}
		else
		{
			target.CombatModel.DebugCmdMessage(this, target, "End Inc dodge Chance " + target.stats.dodgeChance.ToString("0%"));
			foreach (var code in skills)
			{
				var skill = target.GetActiveSkill(code);
				if (skill == null)
				{
					target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + code);
					continue;
				}
				// Skills are looked up again here, so only skills found at Undo time are reduced.
				before = skill.stats.increaseDodgeChance;
				skill.stats.increaseDodgeChance -= dodgeChanceIncrease;
				target.CombatModel.DebugCmdMessage(this, target, "End Inc dodge Chance " + code + " " + before.ToString("0%") + " => " + skill.stats.increaseDodgeChance.ToString("0%"));
			}
			target.TriggerUndoCommand(this);
		}

	}

	public override bool IsBuff { get	{ return true; } }
	/// <summary>
	/// The fraction is shown as a percent, for example 0.05 -&gt; "5%".
	/// </summary>
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.IncreaseDodgeChance", "Value", dodgeChanceIncrease.ToString("0%")); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Defense; } }
	public override void UpdateDebugInfo()
	{
		debugInfo = ("Increase dodge Chance by " + dodgeChanceIncrease.ToString("0%"));
	}
}
