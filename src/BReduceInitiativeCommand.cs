/*
 * Adds to a unit's reduceInitiative stat on Apply and removes the same amount on Undo, logging
 * with one decimal. It is listed as a time buff.
 */
using UnityEngine;

public class BReduceInitiativeCommand : BBaseCommand
{
    /// <summary>
    /// Stacks additively with other commands, so 0.5 and 1.0 give 1.5.
    /// </summary>
    public float reduceInitiative = 0;

    public BReduceInitiativeCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        return new BReduceInitiativeCommand
        {
            reduceInitiative = reduceInitiative
        };
    }

    public void Init(float reduceInitiative)
    {
        this.reduceInitiative = reduceInitiative;
    }

    public override void Apply(BUnitModel target)
    {
        float startValue = target.stats.reduceInitiative;
        // Unlike most reductions in these commands, this one adds to its stat rather than
        // subtracting from it.
        target.stats.reduceInitiative += reduceInitiative;
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "Start reduceInitiative " + startValue.ToString("0.0") + " => " + target.stats.reduceInitiative.ToString("0.0"), true);
    }

    public override void Undo(BUnitModel target)
    {
        //by default, just reverse the amount we added
        float startValue = target.stats.reduceInitiative;
        // Subtracts rather than resetting, so overlapping commands each remove only their own
        // share.
        target.stats.reduceInitiative -= reduceInitiative;
        target.TriggerUndoCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "End Inc reduceInitiative " + startValue.ToString("0.0") + " => " + target.stats.reduceInitiative.ToString("0.0"), false);
    }

    public override bool IsBuff
    {
        get
        {
            return true;
        }
    }

    public override CommandBuffType BuffType
    {
        get
        {
            return CommandBuffType.Time;
        }
    }

    #region override public void UpdateDebugInfo()

    public override void UpdateDebugInfo()
    {
        debugInfo = "reduce Initiative " + reduceInitiative.ToString("0.0");
    }

    #endregion override public void UpdateDebugInfo()
}
