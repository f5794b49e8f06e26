/*
 * Lowers a unit's attack. When given skill codes, it instead raises reduceAttackPercent on the
 * target's matching active skills. The skill stat set by the second branch scales later global
 * reductions made by commands tied to that skill, so the two branches work together across command
 * instances. Apply and Undo choose the branch from the same list, and Undo restores the amount
 * stored after Apply.
 */
using UnityEngine;
using System.Collections.Generic;

public class BReduceAttackCommand : BBaseCommand
{
    /// <summary>
    /// Flat attack points in the global branch; added as a fraction to a skill's stat in the list
    /// branch.
    /// </summary>
    public float reduceAttackAmount = 0;
    public BSkillModel activeSkill = null;
    /// <summary>
    /// An empty list selects the global branch; Init replaces it with the list passed in.
    /// </summary>
    public List<SkillCode> applyToSkills = new List<SkillCode>();

    public BReduceAttackCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        BReduceAttackCommand clone = new BReduceAttackCommand();
        clone.reduceAttackAmount = reduceAttackAmount;
        clone.applyToSkills = new List<SkillCode>();
        clone.applyToSkills.AddRange(applyToSkills);
        // Mapped into the cloned combat so the scaling reads the cloned skill's stats.
        clone.activeSkill = cloneCombat.GetConvertSkill(activeSkill);
        return clone;
    }

    public void Init(BSkillModel activeSkill, float attackDelta, List<SkillCode> applyToSkill)
    {
        this.reduceAttackAmount = attackDelta;
        this.applyToSkills = applyToSkill;
        this.activeSkill = activeSkill;
    }

    public override void Apply(BUnitModel target)
    {
        if (applyToSkills.Count == 0)
        {
            float startValue = target.stats.attack;
            // Example: an amount of 20 with the skill's stat at 0.5 gives an increment of 10, so
            // attack drops by 30.
            float reduceAttackInc = reduceAttackAmount * activeSkill.stats.reduceAttackPercent;
            if (reduceAttackInc > 0)
            {
                Debug.Log("Apply defense inc: " + reduceAttackAmount + "+" + reduceAttackInc);
            }
            // Stored back in the field, so Undo adds back 30 and the localized debuff text reports
            // 30.
            reduceAttackAmount += reduceAttackInc;
            target.stats.attack -= reduceAttackAmount;
            target.TriggerProcessCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "Start Dec Attack " + startValue.ToString("0") + " => " + target.stats.attack.ToString("0"), true);
        }
        else
        {
            foreach (var skillCode in applyToSkills)
            {
                // Missing codes are logged and skipped; the process hook runs once after all
                // codes.
                BSkillModel skill = target.GetActiveSkill(skillCode);
                if (skill == null)
                {
                    target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")", true);
                    continue;
                }
                float startValue = skill.stats.reduceAttackPercent;
                // The unscaled amount goes onto the skill's stat, which later global reductions
                // from that skill multiply by.
                skill.stats.reduceAttackPercent += reduceAttackAmount;
                target.CombatModel.DebugCmdMessage(this, target, "Start reduceAttackPercent effect (" + skillCode + ") " + startValue.ToString("0%") + " => " + skill.stats.reduceAttackPercent.ToString("0%"), true);
            }
            target.TriggerProcessCommand(this);            
        }
    }

    public override void Undo(BUnitModel target)
    {
        //by default, just reverse the amount we added
        if (applyToSkills.Count == 0)
        {
            float startValue = target.stats.attack;
            // Adds back the stored amount instead of restoring startValue, keeping other attack
            // changes made meanwhile.
            target.stats.attack += reduceAttackAmount;
            target.TriggerUndoCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "End Dec Attack " + startValue.ToString("0") + " => " + target.stats.attack.ToString("0"), false);
        }
        else
        {
            foreach (var skillCode in applyToSkills)
            {
                BSkillModel skill = target.GetActiveSkill(skillCode);
                if (skill == null)
                {
                    target.CombatModel.DebugCmdMessage(this, target, "Skill not found (" + skillCode + ")", true);
                    continue;
                }
                float startValue = skill.stats.reduceAttackPercent;
                skill.stats.reduceAttackPercent -= reduceAttackAmount;
                target.CombatModel.DebugCmdMessage(this, target, "End reduceAttackPercent effect (" + skillCode + ") " + startValue.ToString("0%") + " => " + skill.stats.reduceAttackPercent.ToString("0%"), true);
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
        return Localization.Instance.GetFormatedText("Combat.Info.ReduceAttack", "Value", reduceAttackAmount.ToString("N0"));
    }

    public override CommandBuffType BuffType
    {
        get
        {
            return CommandBuffType.Attack;
        }
    }

    public override void UpdateDebugInfo()
    {
        // Only the global branch sets debug text; the list branch leaves debugInfo as it was.
        if (applyToSkills.Count == 0)
        {
            debugInfo = "Decrease attack by " + reduceAttackAmount.ToString("0");
        }
    }
}
