/*
 * Makes a unit take more damage. When given a list of skill codes, it instead raises the
 * receiveMoreDamagePercent stat on those active skills of the target. A skill's stat set this way
 * is read back in the global branch, where it scales how much extra a later command linked to that
 * skill adds. Apply and Undo take the same branch for the same list, so each undo reverses its own
 * apply, and both log before and after values.
 */
using UnityEngine;
using System.Collections.Generic;

public class BReceiveMoreDamagePercentCommand : BBaseCommand
{
    public float receiveMoreDamagePercent = 0;
    /// <summary>
    /// Source skill whose stats scale the global effect; the global branch reads it, so it must be
    /// set there.
    /// </summary>
    public BSkillModel activeSkill = null;
    /// <summary>
    /// An empty list selects the global branch; Init replaces this list with the one passed in.
    /// </summary>
    public List<SkillCode> applyToSkills = new List<SkillCode>();

    public BReceiveMoreDamagePercentCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        BReceiveMoreDamagePercentCommand clone = new BReceiveMoreDamagePercentCommand();
        clone.receiveMoreDamagePercent = receiveMoreDamagePercent;
        // A fresh list, so later edits to either command's list do not reach the other.
        clone.applyToSkills = new List<SkillCode>();
        clone.applyToSkills.AddRange(applyToSkills);
        // Mapped into the cloned combat so the scaling reads the cloned skill's stats.
        clone.activeSkill = cloneCombat.GetConvertSkill(activeSkill);
        return clone;
    }

    public void Init(BSkillModel activeSkill, float receiveMoreDamagePercent, List<SkillCode> applyToSkill)
    {
        this.receiveMoreDamagePercent = receiveMoreDamagePercent;
        this.applyToSkills = applyToSkill;
        this.activeSkill = activeSkill;
    }

    public override void Apply(BUnitModel target)
    {
        if (applyToSkills.Count == 0)
        {
            float startValue = target.stats.receiveMoreDamagePercent;
            // Example: a base of 0.2 with a skill stat of 0.5 gives an increment of 0.1, so the
            // target gains 0.3.
            float receiveMoreDamagePercentInc = receiveMoreDamagePercent * activeSkill.stats.receiveMoreDamagePercent;
            // The boosted value is stored back in the field, so Undo subtracts the same 0.3 and
            // the debuff text shows it.
            receiveMoreDamagePercent += receiveMoreDamagePercentInc;
            target.stats.receiveMoreDamagePercent += receiveMoreDamagePercent;
            target.TriggerProcessCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "Start receiveMoreDamage " + startValue.ToString("0%") + " => " + target.stats.receiveMoreDamagePercent.ToString("0%"), true);
        }
        else
        {
            foreach (var skillCode in applyToSkills)
            {
                // Codes the target does not have are logged and skipped; the process hook still
                // fires once after the loop.
                BSkillModel skill = target.GetActiveSkill(skillCode);
                if (skill == null)
                {
                    target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")", true);
                    continue;
                }
                float startValue = skill.stats.receiveMoreDamagePercent;
                // In this branch the unscaled percentage is added to each listed skill's stat.
                skill.stats.receiveMoreDamagePercent += receiveMoreDamagePercent;
                target.CombatModel.DebugCmdMessage(this, target, "Start receiveMoreDamagePercent effect (" + skillCode + ") " + startValue.ToString("0%") + " => " + skill.stats.receiveMoreDamagePercent.ToString("0%"), true);
            }
            target.TriggerProcessCommand(this);            
        }
    }

    public override void Undo(BUnitModel target)
    {
        if (applyToSkills.Count == 0)
        {
            float startValue = target.stats.receiveMoreDamagePercent;
            // Subtracts the amount stored by Apply, including any skill-based increase, rather
            // than restoring startValue.
            target.stats.receiveMoreDamagePercent -= receiveMoreDamagePercent;
            target.TriggerUndoCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "End receiveMoreDamage " + startValue.ToString("0%") + " => " + target.stats.receiveMoreDamagePercent.ToString("0%"), false);
        }
        else
        {
            foreach (var skillCode in applyToSkills)
            {
                // Looks the skills up again by code, so each one found gets back exactly what
                // Apply added to it.
                BSkillModel skill = target.GetActiveSkill(skillCode);
                if (skill == null)
                {
                    target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")", true);
                    continue;
                }
                float startValue = skill.stats.receiveMoreDamagePercent;
                skill.stats.receiveMoreDamagePercent -= receiveMoreDamagePercent;
                target.CombatModel.DebugCmdMessage(this, target, "End receiveMoreDamagePercent effect (" + skillCode + ") " + startValue.ToString("0%") + " => " + skill.stats.receiveMoreDamagePercent.ToString("0%"), true);
            }            
            target.TriggerUndoCommand(this);
        }
    }

    public override bool IsDebuff
    {
        get
        {
            return true;
        }
    }

    public override string FormatDebuff()
    {
        return "+" + receiveMoreDamagePercent.ToString("0%") + " RECEIVE MORE DAMAGE";
    }

    public override CommandBuffType BuffType
    {
        get
        {
            return CommandBuffType.Defense;
        }
    }

    public override void UpdateDebugInfo()
    {
        debugInfo = "Increase receiveMoreDamage" + receiveMoreDamagePercent.ToString("0%");
    }
}
