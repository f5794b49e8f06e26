/*
 * Raises reduceDefenseEffectPercent on chosen active skills of the target;
 * BReduceDefenseCommand.Init uses that stat to shrink the defense loss its skill inflicts. Apply
 * and Undo walk the same skill-code list, adding and then subtracting the same amount per skill,
 * and fire the process and undo hooks once each. An empty list makes Apply only log a message and
 * Undo return at once, so the two stay balanced.
 */
using UnityEngine;
using System.Collections.Generic;

public class BReduceReduceDefenseCommand : BBaseCommand
{
    public float reduceDefenseEffect = 0;
    /// <summary>
    /// No initializer; Init supplies the list.
    /// </summary>
    public List<SkillCode> applyToSkills;
    public BSkillModel skill;

    public BReduceReduceDefenseCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        BReduceReduceDefenseCommand clone = new BReduceReduceDefenseCommand();
        clone.reduceDefenseEffect = reduceDefenseEffect;
        clone.applyToSkills = new List<SkillCode>();
        // Copied into a fresh list, so the clone's codes are independent of the original's.
        clone.applyToSkills.AddRange(applyToSkills);
        clone.skill = cloneCombat.GetConvertSkill(skill);
        return clone;
    }

    public void Init(BSkillModel skill, float decreaseEffect, List<SkillCode> applyToSkills)
    {
        this.skill = skill;
        this.reduceDefenseEffect = decreaseEffect;
        this.applyToSkills = applyToSkills;
    }

    public override void Apply(BUnitModel target)
    {
        if (applyToSkills.Count == 0)
        {
            Debug.Log("NYI: BReduceReduceDefenseCommand applyToSkills.Count == 0");
        }
        else
        {
            target.CombatModel.DebugCmdMessage(this, target, "Start reduce Dec defense " + reduceDefenseEffect.ToString("0"), true);
            foreach (var applyToSkill in applyToSkills)
            {
                // The local skill found by code hides the field of the same name inside this loop.
                BSkillModel skill = target.GetActiveSkill(applyToSkill);
                if (skill == null)
                {
                    target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + applyToSkill, true);
                    continue;
                }
                // Example: a stat of 0 plus 0.25 gives 0.25, so a later defense cut of 40 from
                // that skill becomes 30.
                skill.stats.reduceDefenseEffectPercent += reduceDefenseEffect;
                target.CombatModel.DebugCmdMessage(this, target, " reduce Dec " + applyToSkill + " " + skill.stats.reduceDefenseEffectPercent.ToString("0"), true);
            }
            target.TriggerProcessCommand(this);
        }
    }

    public override void Undo(BUnitModel target)
    {
        if (applyToSkills.Count == 0)
        {
            return;
        }
        else
        {
            target.CombatModel.DebugCmdMessage(this, target, "End dec defense " + reduceDefenseEffect.ToString("0%"), true);
            foreach (var applyToSkill in applyToSkills)
            {
                // Codes the target lacks are logged and skipped, just as in Apply.
                BSkillModel skill = target.GetActiveSkill(applyToSkill);
                if (skill == null)
                {
                    target.CombatModel.DebugCmdMessage(this, target, "Skill not found " + applyToSkill, true);
                    continue;
                }
                // Removes only this command's share, so other commands boosting the same skill
                // keep their effect.
                skill.stats.reduceDefenseEffectPercent -= reduceDefenseEffect;
                target.CombatModel.DebugCmdMessage(this, target, " Dec " + applyToSkill + " " + skill.stats.reduceDefenseEffectPercent.ToString("0%"), true);
            }
            target.TriggerUndoCommand(this);
        }
    }

    public override bool IsBuff
    {
        get
        {
            return true;
        }
    }

    public override string FormatBuff()
    {
        // Formatted with N0, so the value is rounded to a whole number.
        return Localization.Instance.GetFormatedText("Combat.Info.ReduceDefense", "Value", reduceDefenseEffect.ToString("N0"));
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
        debugInfo = "Increase defense by " + reduceDefenseEffect.ToString("0");
    }
}
