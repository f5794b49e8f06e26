/*
 * Buff command that raises damage by a flat or fractional amount, either on the unit's own stats
 * or on a chosen set of its active skills. Apply adds damageIncrease and Undo subtracts the same
 * amount along the same branch, so a pair of calls restores the stats. The two calls must see the
 * same isPercent, damageIncrease and skill list, or the stats drift. Every change is logged
 * through the combat model. Each call fires the matching trigger once, after the stats change.
 */
using UnityEngine;
using System.Collections.Generic;

public class BIncreaseDamageCommand : BBaseCommand
{
	/// <summary>
	/// Selects the stat that is changed: the multiplier when true, the flat bonus or the skill's
	/// increaseDamage when false.
	/// </summary>
	public bool isPercent;
	public float damageIncrease;
	/// <summary>
	/// An empty list targets the unit's stats; a non-empty list targets only those skills and
	/// leaves the unit stats alone.
	/// </summary>
	public List<SkillCode> applyToSkills = new List<SkillCode>();

	public BIncreaseDamageCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseDamageCommand();
		undo.isPercent = isPercent;
		undo.damageIncrease = damageIncrease;
		// The list is copied into a new one, so later edits to either command's list do not reach
		// the other.
		undo.applyToSkills = new List<SkillCode>();
		undo.applyToSkills.AddRange(applyToSkills);
		return undo;
	}

	/// <summary>
	/// Init leaves applyToSkills alone; callers fill that list directly.
	/// </summary>
	public void Init(float damageIncrease, bool isPercent)
	{
		this.damageIncrease = damageIncrease;
		this.isPercent = isPercent;
	}

	public override void Apply(BUnitModel target)
	{
		float before;
		if (applyToSkills.Count == 0)
		{
			// The fraction is added to the multiplier, not multiplied into it: 0.2 added to 1.0
			// gives 1.2, which is logged as 100% => 120%.
			if (isPercent)
			{
				before = target.stats.damageMultiplier;
				target.stats.damageMultiplier += damageIncrease;
				target.TriggerProcessCommand(this);
				target.CombatModel.DebugCmdMessage(this, target, "Start Inc Damage " + before.ToString("0%") + " => " + target.stats.damageMultiplier.ToString("0%"));
			}
			else
			{
				before = target.stats.damageBonus;
				// The flat path adds raw points, logged with no decimals, for example 10 => 25 for
				// an increase of 15.
				target.stats.damageBonus += damageIncrease;
				target.TriggerProcessCommand(this);
				target.CombatModel.DebugCmdMessage(this, target, "Start Inc Damage " + before.ToString("0") + " => " + target.stats.damageBonus.ToString("0"));
			}
		}
		else
		{
			if (isPercent)
			{
				foreach (var skillCode in applyToSkills)
				{
					// A skill the unit does not have is logged and skipped, and the rest of the
					// list is still processed.
					var skill = target.GetActiveSkill(skillCode);
					if (skill == null)
					{
						target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")");
						continue;
					}

					before = skill.stats.damageMultiplier;
					skill.stats.damageMultiplier += damageIncrease;
					target.CombatModel.DebugCmdMessage(this, target, "Start Inc Damage (" + skillCode + ") " + before.ToString("0%") + " => " + skill.stats.damageMultiplier.ToString("0%"));
				}
				// The trigger fires once after the loop, even when no listed skill was found.
				target.TriggerProcessCommand(this);
			}
			else
			{
				foreach (var skillCode in applyToSkills)
				{
					var skill = target.GetActiveSkill(skillCode);
					if (skill == null)
					{
						target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")");
						continue;
					}

					before = skill.stats.increaseDamage;
					skill.stats.increaseDamage += damageIncrease;
					target.CombatModel.DebugCmdMessage(this, target, "Start Inc Damage (" + skillCode + ") " + before.ToString("0") + " => " + skill.stats.increaseDamage.ToString("0"));
				}
				target.TriggerProcessCommand(this);
			}
		}
	}

	/// <summary>
	/// Each branch mirrors Apply by subtracting the same amount from the same stat.
	/// </summary>
	public override void Undo(BUnitModel target)
	{
		float before;
		if (applyToSkills.Count == 0)
		{
			if (isPercent)
			{
				before = target.stats.damageMultiplier;
				target.stats.damageMultiplier -= damageIncrease;
				target.TriggerUndoCommand(this);
				target.CombatModel.DebugCmdMessage(this, target, "End Inc Damage " + before.ToString("0%") + " => " + target.stats.damageMultiplier.ToString("0%"), false);
			}
			else
			{
				before = target.stats.damageBonus;
				target.stats.damageBonus -= damageIncrease;
				target.TriggerUndoCommand(this);
				target.CombatModel.DebugCmdMessage(this, target, "End Inc Damage " + before.ToString("0") + " => " + target.stats.damageBonus.ToString("0"), false);
			}
		}
		else
		{
			if (isPercent)
			{
				foreach (var skillCode in applyToSkills)
				{
					var skill = target.GetActiveSkill(skillCode);
					if (skill == null)
					{
						target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")");
						continue;
					}

					before = skill.stats.damageMultiplier;
					skill.stats.damageMultiplier -= damageIncrease;
					target.CombatModel.DebugCmdMessage(this, target, "End Inc Damage (" + skillCode + ") " + before.ToString("0%") + " => " + skill.stats.damageMultiplier.ToString("0%"));
				}
				target.TriggerUndoCommand(this);
			}
			else
			{
				foreach (var skillCode in applyToSkills)
				{
					var skill = target.GetActiveSkill(skillCode);
					if (skill == null)
					{
						target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")");
						continue;
					}

					before = skill.stats.increaseDamage;
					skill.stats.increaseDamage -= damageIncrease;
					target.CombatModel.DebugCmdMessage(this, target, "End Inc Damage (" + skillCode + ") " + before.ToString("0") + " => " + skill.stats.increaseDamage.ToString("0"));
				}
				target.TriggerUndoCommand(this);
			}
		}
	}

	public override bool IsBuff { get	{ return true; } }
	/// <summary>
	/// Percent values render as, for example, 0.25 -&gt; "25%"; flat values use N0, so 1500 -&gt;
	/// "1,500" under an English culture.
	/// </summary>
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.IncreaseDamage", "Value", damageIncrease.ToString(isPercent ? "0%" : "N0")); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Attack; } }
	public override void UpdateDebugInfo()
	{
		if (isPercent)
		{
			debugInfo = ("Increase damage by " + damageIncrease.ToString("0%"));
		}
		else
		{
			debugInfo = ("Increase damage by " + damageIncrease.ToString("0"));
		}
	}
}
