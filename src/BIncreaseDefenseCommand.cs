/*
 * Buff command that raises defense, either on the unit's stats or, per listed skill, on that
 * skill's increaseDefenseEffect. For the unit path, the amount is first enlarged by the source
 * skill's increaseDefenseEffect and stored back into defenseIncrease. Undo then subtracts that
 * stored, enlarged value. Apply and Undo each fire the matching unit trigger after the change.
 */
using UnityEngine;
using System.Collections.Generic;

public class BIncreaseDefenseCommand : BBaseCommand
{
	public float defenseIncrease;
	/// <summary>
	/// This field has no initializer, so Init or Clone must set it before Apply, which reads Count.
	/// </summary>
	public List<SkillCode> applyToSkills;
	/// <summary>
	/// Source skill whose increaseDefenseEffect scales the unit-wide increase; the per-skill path
	/// does not read it.
	/// </summary>
	public BSkillModel skill;
	public BIncreaseDefenseCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseDefenseCommand();
		undo.defenseIncrease = defenseIncrease;
		undo.applyToSkills = new List<SkillCode>();
		undo.applyToSkills.AddRange(applyToSkills);
		// The skill reference is passed through cloneCombat.GetConvertSkill rather than being
		// copied directly.
		undo.skill = cloneCombat.GetConvertSkill(skill);
		return undo;
	}

	public void Init(BSkillModel skill, float defenseIncrease, List<SkillCode> applyToSkills)
	{
		this.skill = skill;
		this.defenseIncrease = defenseIncrease;
		// The caller's list is kept as is, not copied.
		this.applyToSkills = applyToSkills;
	}

	public override void Apply(BUnitModel target)
	{
		if (applyToSkills.Count == 0)
		{
			var before = target.stats.defense;
			// Example: defenseIncrease 10 and increaseDefenseEffect 0.5 give inc 5, so
			// defenseIncrease becomes 15 and defense rises by 15.
			var inc = defenseIncrease*skill.stats.increaseDefenseEffect;
			defenseIncrease += inc;
			target.stats.defense += defenseIncrease;
			target.TriggerProcessCommand(this);
			target.CombatModel.DebugCmdMessage(this, target,"Start Inc defense " + before.ToString("0") + " => " + target.stats.defense.ToString("0"));
		}
		else
		{
			target.CombatModel.DebugCmdMessage(this, target, "Start Inc defense " + defenseIncrease.ToString("0%"));
			// Each found skill's increaseDefenseEffect gains the raw defenseIncrease, treated as a
			// fraction, as the percent logging shows.
			foreach (var code in applyToSkills)
			{
				var s = target.GetActiveSkill(code);
				if (s == null)
				{
					target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + code);
					continue;
				}
				s.stats.increaseDefenseEffect += defenseIncrease;
				target.CombatModel.DebugCmdMessage(this, target, " Inc " + code + " " + s.stats.increaseDefenseEffect.ToString("0%"));
			}
			target.TriggerProcessCommand(this);
		}
	}

	public override void Undo(BUnitModel target)
	{
		if (applyToSkills.Count == 0)
		{
			var before = target.stats.defense;
			
			// This subtracts the value stored by Apply, so it removes exactly what Apply added to
			// defense.
			target.stats.defense -= defenseIncrease;
			target.TriggerUndoCommand(this);
			target.CombatModel.DebugCmdMessage(this, target, "End Inc defense " + before.ToString("0") + " => " + target.stats.defense.ToString("0"), false);
		}
		else
		{
			target.CombatModel.DebugCmdMessage(this, target, "End Inc defense " + defenseIncrease.ToString("0%"));
			foreach (var code in applyToSkills)
			{
				var s = target.GetActiveSkill(code);
				if (s == null)
				{
					target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + code);
					continue;
				}
				s.stats.increaseDefenseEffect -= defenseIncrease;
				target.CombatModel.DebugCmdMessage(this, target, " Dec " + code + " " + s.stats.increaseDefenseEffect.ToString("0%"));
			}
			target.TriggerUndoCommand(this);
		}
	}

	public override bool IsBuff { get	{ return true; } }
	/// <summary>
	/// After Apply on the unit path, this shows the enlarged amount, for example 15 rather than 10.
	/// </summary>
	public override string FormatBuff() { return Localization.Instance.GetFormatedText("Combat.Info.IncreaseDefense", "Value", defenseIncrease.ToString("N0")); }
	public override CommandBuffType BuffType { get { return CommandBuffType.Defense; } }
	public override void UpdateDebugInfo()
	{
		debugInfo = ("Increase defense by " + defenseIncrease.ToString("0"));
	}
}
