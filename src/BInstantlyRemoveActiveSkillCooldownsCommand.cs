/*
 * Shortens or clears the cooldowns of a unit's active skills when applied. It skips the skill that
 * issued the command and, if a code filter is given, every skill outside that filter. Clone copies
 * the filter list and maps the source skill into the cloned combat. Apply then notifies the
 * target's command hooks and writes a debug entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class BInstantlyRemoveActiveSkillCooldownsCommand : BBaseCommand 
{
    private BSkillModel skill;
    private List<SkillCode> skillCodes = null;
    /// <summary>
    /// A value of 1 or more clears cooldowns outright; below 1 it advances each cooldown by that
    /// fraction of its duration.
    /// </summary>
    private float reducePercent = 1;

    public BInstantlyRemoveActiveSkillCooldownsCommand(BSkillModel skill, float reducePercent, List<SkillCode> skillCodes = null)
    {
        this.skill = skill;
        this.reducePercent = reducePercent;
        this.skillCodes = skillCodes;
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        List<SkillCode> newSkillCodes = null;
        if (skillCodes != null)
        {
            newSkillCodes = new List<SkillCode>();
            newSkillCodes.AddRange(skillCodes);
        }
        BInstantlyRemoveActiveSkillCooldownsCommand clone = new BInstantlyRemoveActiveSkillCooldownsCommand(cloneCombat.GetConvertSkill(skill), reducePercent, newSkillCodes);
        return clone;
    }

    public override void Apply(BUnitModel target)
    {
        foreach (var item in target.activeSkills)
        {
            // A null filter means every active skill is considered.
            if (skillCodes != null && !skillCodes.Contains(item.SkillCode))
            {
                continue;
            }
            // The issuing skill's own cooldown is left untouched even when the filter includes it.
            if (skill.SkillCode == item.SkillCode)
            {
                continue;
            }
            if (reducePercent >= 1)
            {
                // Setting time to 100 times the duration puts it far past the duration; for
                // example, duration 8 gives time 800.
                item.time = item.duration * 100;
            }
            else
            {
                // Example: duration 10, time 3 and reducePercent 0.5 give 8; from time 7 the
                // result would be 12, which the check below caps to 10.
                item.time += item.duration * reducePercent;
                if (item.time > item.duration)
                {
                    item.time = item.duration;
                }
            }
        }
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "InstantlyRemoveActiveSkillCooldowns", true);
    }
}
