/*
 * Reduces the cooldowns of the target's active skills, either by a fraction of each duration or by
 * a flat number of seconds, and can be limited to chosen skill codes. Apply changes both the
 * initial cooldown and the recovery duration of each matching skill and records, in order, the
 * value each bonus call returns. Undo walks the same skills with the same filter and negates those
 * recorded values. The recorded lists are read by position, so the target's active skills and
 * their order must match between Apply and Undo.
 */
using UnityEngine;
using System.Collections.Generic;

public class BReduceSkillCooldownsCommand : BBaseCommand
{
	/// <summary>
	/// A fraction when isPercent is true (0.2 means 20 percent shorter), otherwise seconds taken
	/// off each duration.
	/// </summary>
	public float cooldownDecreaseAmount = 0;
	public bool isPercent = false;
	/// <summary>
	/// One entry per affected skill, in activeSkills order, holding the return value of the bonus
	/// call; Undo reads these back by position.
	/// </summary>
	public List<float> initialCooldownDurationDeltas = new List<float>();
	public List<float> recoveryDurationDeltas = new List<float>();
    /// <summary>
    /// An empty list means every active skill is affected; otherwise only skills whose code is
    /// listed.
    /// </summary>
    public List<SkillCode> applyToSkills = new List<SkillCode>();

	public BReduceSkillCooldownsCommand ()
	{
	}
	
	/// <summary>
	/// The lists are copied into new lists, so the clone's later Apply calls append to its own
	/// deltas and not to this command's.
	/// </summary>
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BReduceSkillCooldownsCommand c = new BReduceSkillCooldownsCommand();
		c.cooldownDecreaseAmount = cooldownDecreaseAmount;
		c.isPercent = isPercent;
        c.initialCooldownDurationDeltas = new List<float>();
        c.initialCooldownDurationDeltas.AddRange(initialCooldownDurationDeltas);
        c.recoveryDurationDeltas = new List<float>();
        c.recoveryDurationDeltas.AddRange(recoveryDurationDeltas);
        c.applyToSkills = new List<SkillCode>();
        c.applyToSkills.AddRange(applyToSkills);
		return c;
	}
	
	/// <summary>
	/// Keeps the caller's list object for applyToSkills rather than copying it, so later changes to
	/// that list change which skills are filtered.
	/// </summary>
	public void Init(float cooldownDecreaseAmount, bool isPercent, List<SkillCode> applyToSkills)
	{
		this.cooldownDecreaseAmount = cooldownDecreaseAmount;
		this.isPercent = isPercent;
        this.applyToSkills = applyToSkills;
	}

	
	public override void Apply(BUnitModel target)
	{
		if (isPercent)
		{	
			target.CombatModel.DebugCmdMessage(this, target, "Start Reduce Cooldown " + cooldownDecreaseAmount.ToString("0%"), true);
						
			for (int i = 0; i < target.activeSkills.Count; i++)
			{
				BSkillModel skill = target.activeSkills[i];
                // The filter is repeated in both branches and in Undo; each copy must stay the
                // same or the recorded deltas stop lining up with the skills.
                if (applyToSkills.Count > 0)
                {
                    if (!applyToSkills.Contains(skill.SkillCode))
                    {
                        continue;
                    }
                }
                float prevInitialCooldownDuration = skill.initialCooldownDuration;
				// The reduction scales with the current duration, e.g. a 10 second cooldown and an
				// amount of 0.2 give a delta of 2, passed in as -2.
				float cooldownDelta = (skill.initialCooldownDuration * cooldownDecreaseAmount);
				cooldownDelta = skill.AddInitialCooldownDurationBonus(-cooldownDelta);
				// The stored value is the one returned by the bonus call, not the requested delta,
				// and Undo negates exactly this value.
				initialCooldownDurationDeltas.Add(cooldownDelta);

                float prevRecoveryDuration = skill.recoveryDuration;
				float recoveryDurationDelta = (skill.recoveryDuration * cooldownDecreaseAmount);
				recoveryDurationDelta = skill.AddRecoveryDurationBonus(-recoveryDurationDelta);
				recoveryDurationDeltas.Add(recoveryDurationDelta);
				
				target.CombatModel.DebugCmdMessage(this, target, "Start Reduce Cooldown " + skill.SkillCode + 
					" init:" + prevInitialCooldownDuration.ToString("0.0") + "=>" + skill.initialCooldownDuration.ToString("0.0") +  
					", recovery:" + prevRecoveryDuration.ToString("0.0") + "=>" + skill.recoveryDuration.ToString("0.0"), true);
				

				// The plain debug message is written only for a combat that is not a future
				// combat; the command message above is written in both cases.
				if(!skill.owner.CombatModel.isFutureCombat)
				{
					target.CombatModel.DebugMessage("Start Reduce Cooldown " + skill.SkillCode + 
						" init:" + prevInitialCooldownDuration.ToString("0.0") + "=>" + skill.initialCooldownDuration.ToString("0.0") + 
						", recovery:" + prevRecoveryDuration.ToString("0.0") + "=>" + skill.recoveryDuration.ToString("0.0"));
				}
				
			}
		}
		else
		{
			target.CombatModel.DebugCmdMessage(this, target, "Start Reduce Cooldown " + cooldownDecreaseAmount.ToString("0"), true);
			
			for (int i = 0; i < target.activeSkills.Count; i++)
			{
				BSkillModel skill = target.activeSkills[i];
                if (applyToSkills.Count > 0)
                {
                    if (!applyToSkills.Contains(skill.SkillCode))
                    {
                        continue;
                    }
                }
                float prevInitialCooldownDuration = skill.initialCooldownDuration;
				// In flat mode every matching skill loses the same number of seconds, whatever its
				// own duration.
				float cooldownDelta = cooldownDecreaseAmount;
				cooldownDelta = skill.AddInitialCooldownDurationBonus(-cooldownDelta);
				initialCooldownDurationDeltas.Add(cooldownDelta);
				
				// The skill's current timer is also moved forward by the same amount and clamped
				// at zero, e.g. a time of 1.5 with an amount of 3 becomes 0, not -1.5; Undo
				// reverses only the two duration bonuses.
				skill.time -= cooldownDecreaseAmount;
				if (skill.time < 0)
				{
					skill.time = 0;
				}

                float prevRecoveryDuration = skill.recoveryDuration;
				float recoveryDurationDelta = cooldownDecreaseAmount;
				recoveryDurationDelta = skill.AddRecoveryDurationBonus(-recoveryDurationDelta);
				recoveryDurationDeltas.Add(recoveryDurationDelta);
                
				target.CombatModel.DebugCmdMessage(this, target, "Start Reduce Cooldown " + skill.SkillCode + 
					" init:" + prevInitialCooldownDuration.ToString("0.0") + "=>" + skill.initialCooldownDuration.ToString("0.0") + 
					", recovery:" + prevRecoveryDuration.ToString("0.0") + "=>" + skill.recoveryDuration.ToString("0.0"), true);

			}
		}

        target.TriggerProcessCommand(this);
    }
	
	public override void Undo(BUnitModel target)
	{
		target.CombatModel.DebugCmdMessage(this, target, "End Reduce Cooldown", true);

		// Counts only the skills that pass the filter, which matches the order in which Apply
		// appended to the delta lists.
		int cooldownIndex = 0;
		for (int i = 0; i < target.activeSkills.Count; i++)
		{
			BSkillModel skill = target.activeSkills[i];
            if (applyToSkills.Count > 0)
            {
                if (!applyToSkills.Contains(skill.SkillCode))
                {
                    continue;
                }
            }

            float prevInitialCooldownDuration = skill.initialCooldownDuration;
            float prevRecoveryDuration = skill.recoveryDuration;

			// Passing the negated recorded value reverses the change Apply made to each duration.
			skill.AddInitialCooldownDurationBonus(-initialCooldownDurationDeltas[cooldownIndex]);
			skill.AddRecoveryDurationBonus(-recoveryDurationDeltas[cooldownIndex]);
			cooldownIndex++;
			
			target.CombatModel.DebugCmdMessage(this, target, "End Reduce Cooldown " + skill.SkillCode + 
				" init:" + prevInitialCooldownDuration.ToString("0.0") + "=>" + skill.initialCooldownDuration.ToString("0.0") +  
				", recovery:" + prevRecoveryDuration.ToString("0.0") + "=>" + skill.recoveryDuration.ToString("0.0"), true);
		
		}

		target.TriggerUndoCommand(this);
	}

	
	public override void UpdateDebugInfo()
	{
		debugInfo = "Reduce Cooldown";
	}
	
	public override bool IsBuff { get { return true; } }
	
	public override string FormatDebuff()
	{
		if (isPercent)
		{
			return "-" + cooldownDecreaseAmount.ToString("0%") + " COOLDOWN";
		}
		else
		{
			// N0 shows the seconds as a whole number with group separators.
			return "-" + cooldownDecreaseAmount.ToString("N0") + " COOLDOWN SECONDS";
		}
	}
	
	public override CommandBuffType BuffType { get { return CommandBuffType.Time; } }
}
