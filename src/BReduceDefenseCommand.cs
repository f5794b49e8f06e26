/*
 * Lowers a unit's defense by an amount fixed at Init, where the source skill's
 * reduceDefenseEffectPercent can shrink it. Apply subtracts that amount and Undo adds it back.
 * BReduceReduceDefenseCommand raises that skill stat, so such a command only affects reductions
 * initialized after it was applied.
 */
using UnityEngine;

public class BReduceDefenseCommand : BBaseCommand
{
    public float defenseDec = 0;
    public BSkillModel skill;

    public BReduceDefenseCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        // Copies the already scaled amount and does not recompute it from the cloned skill.
        return new BReduceDefenseCommand
        {
            skill = cloneCombat.GetConvertSkill(skill),
            defenseDec = defenseDec,
        };
    }

    public void Init(BSkillModel skill, float defenseDec)
    {
        this.skill = skill;
        // Example: 40 with a stat of 0.25 gives 30; with a stat of 1.5 it gives -20, which the
        // check below clamps to 0.
        this.defenseDec = defenseDec - (defenseDec * skill.stats.reduceDefenseEffectPercent);
        if (this.defenseDec < 0)
        {
            this.defenseDec = 0f;
        }
    }

    public override void Apply(BUnitModel target)
    {
        float startValue = target.stats.defense;
        // Uses the amount fixed at Init, so later changes to the skill stat do not alter this
        // command.
        target.stats.defense -= defenseDec;
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "Start Dec defense " + startValue.ToString("0") + " => " + target.stats.defense.ToString("0"), true);
    }

    public override void Undo(BUnitModel target)
    {
        //by default, just reverse the amount we added
        float startValue = target.stats.defense;
        target.stats.defense += defenseDec;
        target.TriggerUndoCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "End Dec defense " + startValue.ToString("0") + " => " + target.stats.defense.ToString("0"), false);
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
        // N0 rounds to a whole number, so 29.6 shows as -30 DEF.
        return "-" + defenseDec.ToString("N0")+ " DEF";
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
        debugInfo = "Increase defense by " + defenseDec.ToString("0");
    }
}
