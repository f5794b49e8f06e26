using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lengthens the cooldowns of all the target's active skills, by a fraction of each duration or by
/// a flat number of seconds. Apply adds positive bonuses to the initial cooldown and recovery
/// durations and records, per skill in activeSkills order, the value each bonus call returns. Undo
/// negates those values by the same position, so the active skills and their order must not change
/// while the slow is active.
/// </summary>
public class BSlowCommand : BBaseCommand
{
	public float cooldownSlowAmount;
	public bool isPercent;
    BSkillModel skillTest;
    /// <summary>
    /// One entry per active skill for each Apply; Undo reads them by the skill's index.
    /// </summary>
    public List<float> initialCooldownDurationDeltas = new List<float>();
    public List<float> recoveryDurationDeltas = new List<float>();
    public BSlowCommand()
	{
	}
	
	/// <summary>
	/// Both delta lists are copied into new lists; skillTest is copied as the same reference.
	/// </summary>
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BSlowCommand c = new BSlowCommand();
		c.cooldownSlowAmount = cooldownSlowAmount;
		c.isPercent = isPercent;
		c.skillTest = skillTest;
        c.initialCooldownDurationDeltas = new List<float>();
        c.initialCooldownDurationDeltas.AddRange(initialCooldownDurationDeltas);
        c.recoveryDurationDeltas = new List<float>();
        c.recoveryDurationDeltas.AddRange(recoveryDurationDeltas);
		return c;
	}
	
	public void Init(float cooldownSlowAmount, bool isPercent, BSkillModel skillTest)
	{
        this.skillTest = skillTest;
        this.cooldownSlowAmount = cooldownSlowAmount;
		this.isPercent = isPercent;
	}

	public override void Apply(BUnitModel target)
    {
        var skillCode = skillTest.SkillCode;
		if (isPercent)
		{
            
            for (int i = 0; i < target.activeSkills.Count; i++)
			{
				BSkillModel skill = target.activeSkills[i];

				// Scales with the skill's own duration, e.g. a recovery of 4 seconds with an
				// amount of 0.5 adds 2 seconds.
				float cooldownDelta = skill.initialCooldownDuration * cooldownSlowAmount;
				cooldownDelta = skill.AddInitialCooldownDurationBonus(cooldownDelta);
				initialCooldownDurationDeltas.Add(cooldownDelta);

				float recoveryDurationDelta = skill.recoveryDuration * cooldownSlowAmount;
				recoveryDurationDelta = skill.AddRecoveryDurationBonus(recoveryDurationDelta);
                recoveryDurationDeltas.Add(recoveryDurationDelta);
            }

            target.CombatModel.DebugCmdMessage(this, target, "Start Slow " + cooldownSlowAmount.ToString("0%"), true);
        }
        else
		{
            for (int i = 0; i < target.activeSkills.Count; i++)
			{
				BSkillModel skill = target.activeSkills[i];

				// In flat mode every active skill gets the same number of added seconds, whatever
				// its duration.
				float cooldownDelta = cooldownSlowAmount;
				cooldownDelta = skill.AddInitialCooldownDurationBonus(cooldownDelta);
				initialCooldownDurationDeltas.Add(cooldownDelta);
				
				float recoveryDurationDelta = cooldownSlowAmount;
				recoveryDurationDelta = skill.AddRecoveryDurationBonus(recoveryDurationDelta);
                recoveryDurationDeltas.Add(recoveryDurationDelta);
			}

            target.CombatModel.DebugCmdMessage(this, target, "Start Slow " + cooldownSlowAmount.ToString("0"), true);
		}

        target.TriggerProcessCommand(this);
    }
	
	public override void Undo(BUnitModel target)
	{
		for (int i = 0; i < target.activeSkills.Count; i++)
		{
			BSkillModel skill = target.activeSkills[i];
            // The index into the delta lists is the skill's position in activeSkills, so it only
            // lines up if that list is the same as when Apply ran.
            skill.AddInitialCooldownDurationBonus(-initialCooldownDurationDeltas[i]);
            skill.AddRecoveryDurationBonus(-recoveryDurationDeltas[i]);
        }
		
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End Slow", true);
    }


    public override void UpdateDebugInfo()
	{
		debugInfo = "Slow";
	}
		
	public override bool IsDebuff { get { return true; } }
	public override CommandBuffType BuffType { get { return CommandBuffType.Attack; } }
}
