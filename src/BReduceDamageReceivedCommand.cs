/*
 * Raises the fraction of incoming damage a unit ignores, adding it on Apply and subtracting it on
 * Undo. It is a defense buff with localized text, and every message uses a one-decimal percent
 * format.
 */
using UnityEngine;

public class BReduceDamageReceivedCommand : BBaseCommand
{
    public float reduceDamagePercent = 0;
    /// <summary>
    /// One decimal place, so 0.125 shows as 12.5%.
    /// </summary>
    private string format = "0.0%";

    public BReduceDamageReceivedCommand()
    {
    }

    public void Init(float reduceDamagePercent)
    {
        this.reduceDamagePercent = reduceDamagePercent;
    }

    public override void Apply(BUnitModel target)
    {
        float startValue = target.stats.reduceDamageReceivedPercent;
        // Added to any reduction already on the target, so 0.1 and 0.05 stack to 0.15.
        target.stats.reduceDamageReceivedPercent += reduceDamagePercent;
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "Start Dec Dmg Rec " + startValue.ToString(format) + " => " + target.stats.reduceDamageReceivedPercent.ToString(format), true);
    }

    public override void Undo(BUnitModel target)
    {
        //by default, just reverse the amount we added
        float startValue = target.stats.reduceDamageReceivedPercent;
        // Subtracts only this command's share, leaving the rest of any stacked reduction in place.
        target.stats.reduceDamageReceivedPercent -= reduceDamagePercent;
        target.TriggerUndoCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "End Dec Dmg Rec " + startValue.ToString(format) + " => " + target.stats.reduceDamageReceivedPercent.ToString(format), false);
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
        return Localization.Instance.GetFormatedText("Combat.Info.ReduceDamageReceived", "Value", reduceDamagePercent.ToString(format));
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
        debugInfo = "Reduce damage received " + reduceDamagePercent.ToString(format);
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        // format is not copied, but its initializer gives the clone the same value.
        return new BReduceDamageReceivedCommand
        {
            reduceDamagePercent = reduceDamagePercent
        };
    }
}
